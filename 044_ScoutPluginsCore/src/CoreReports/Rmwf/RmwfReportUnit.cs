/*
 * Holds one unit's report data: title, sensors text, id, day entries and a summary.
 */
namespace Scout.Plugins.Core.CoreReports.Rmwf
{
	public class RmwfReportUnit
	{
		public string UnitTitle { get; set; }
		public string UnitSensors { get; set; }
		public int UnitId { get; set; }

		public RmwfReportUnitDay[] DayReports { get; set; }

		public RmwfReportUnitSummary Summary { get; set; }
	}
}
