/*
 * Identifies one unit in a recalculation request by its id.
 */
namespace Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Contracts
{
    public class RecalculationUnitModel
    {
        public int UnitId { get; set; }
    }
}
