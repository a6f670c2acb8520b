/*
 * Pairs a unit id with its events; RfdReport.Units holds these.
 */
namespace Scout.Plugins.Core.CoreReports.Rfd
{
    public class RfdUnit
    {
        public int UnitId { get; set; }
        public RfdFuelEvent[] FuelEvents { get; set; }
    }
}
