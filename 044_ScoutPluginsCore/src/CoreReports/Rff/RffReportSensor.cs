/*
 * Per-sensor fuel figures held as strings: a title, volume and weight totals, and move, idle and
 * work rates.
 */
namespace Scout.Plugins.Core.CoreReports.Rff
{
	public class RffReportSensor
	{
		public string Title { get; set; }

		public string TotalVolume { get; set; }

		public string TotalWeight { get; set; }
		
		public string MoveRate { get; set; }
		
		public string IdleRate { get; set; }
		
		public string WorkRate { get; set; }
	}
}
