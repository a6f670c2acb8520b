/*
 * Asks for the profile of one unit, identified by its Int32 unit id.
 */
namespace Scout.Plugins.Core.UnitProfiles.V1
{
    public sealed class UnitProfileGetRequestV1
    {
        public readonly int UnitId;

        public UnitProfileGetRequestV1(int unitId)
        {
            this.UnitId = unitId;
        }
    }
}
