/*
 * Flat per-unit totals: an integer id, a title, volume and weight rates, and mileage, idle and
 * work times, all held as strings except the id.
 */
namespace Scout.Plugins.Core.CoreReports.Rff
{
	public class RffReportUnitSummary
	{
		public int UnitId { get; set; }
		public string Title { get; set; }
		public string RateVolume { get; set; }
		public string RateWeight { get; set; }
		public string Mileаge { get; set; }
		public string IdleTime { get; set; }
		public string WorkTime { get; set; }
	}
}
