/*
 * One unit's id, title and the device messages listed for it.
 */
namespace Scout.Plugins.Core.CoreReports.Rdm
{
    public class RdmReportUnit
    {
        public string UnitTitle { get; set; }
        public int UnitId { get; set; }

        public RdmReportUnitDeviceMessage[] Messages { get; set; }
    }
}
