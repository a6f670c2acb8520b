/*
 * Holds one unit's report for a single day: a weekend flag, a day label, a time span and chart
 * images. It also defines the summary shape used for both days and whole-unit totals, with
 * mileage, idle and work times as strings plus per-sensor figures.
 */
using System;

namespace Scout.Plugins.Core.CoreReports.Rff
{
	public class RffReportUnitDay
	{
		public bool IsWeekEnd { get; set; }
		public string Day { get; set; }
		public RffReportUnitDaySummary DailyInfo { get; set; }
		public DateTime BeginDateTime { get; set; }
		public DateTime EndDateTime { get; set; }
		public RffReportImage[] UnitDailyCharts { get; set; }
	}

	public class RffReportUnitDaySummary
	{
		public string Mileage { get; set; }
		public string IdleTime { get; set; }
		public string WorkTime { get; set; }
		public RffReportSensor[] UnitSensorsInfo { get; set; } 
	}
}
