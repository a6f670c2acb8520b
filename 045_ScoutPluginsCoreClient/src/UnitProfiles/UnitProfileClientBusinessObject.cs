/*
 * Immutable holder that pairs a unit ID with its logic rule profile and data strings, all fixed at
 * construction in readonly fields.
 */
namespace Scout.Plugins.Core.Client.UnitProfiles
{
    public sealed class UnitProfileClientBusinessObject
    {
        public readonly int UnitId;

        public readonly string LogicRuleProfile;
        public readonly string Data;

        public UnitProfileClientBusinessObject(int unitId, string logicRuleProfile, string data)
        {
            UnitId = unitId;
            LogicRuleProfile = logicRuleProfile;
            Data = data;
        }
    }
}
