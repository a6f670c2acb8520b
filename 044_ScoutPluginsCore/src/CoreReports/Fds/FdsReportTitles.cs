/*
 * Carries the caption strings for an FDS report as settable properties. They are grouped by prefix
 * into period and user labels, captions for the unit summary table and captions for the per-day
 * tables. Nothing in this class fills them; whatever builds the report data source assigns each
 * text before rendering.
 */
namespace Scout.Plugins.Core.CoreReports.Fds
{
	public class FdsReportTitles
	{
		/// <summary>
		/// Labels for the report period bounds, the period heading and the user line in the header.
		/// </summary>
		public string UnitReportData_Period_From { get; set; }
		public string UnitReportData_Period_To { get; set; }
		public string UnitReportData_ReportPeriod { get; set; }
		public string UnitReportData_User { get; set; }
		/// <summary>
		/// Captions for the unit summary table. They run from its title through volume, fuelings,
		/// defuelings, drivers, mileage, motor hours, consumption in fact and by norm, and the
		/// in-move, idling and in-break split.
		/// </summary>
		public string UnitReportSummary_Title { get; set; }
		public string UnitReportSummary_BeginVolume { get; set; }
		public string UnitReportSummary_Count { get; set; }
		public string UnitReportSummary_Defuelings { get; set; }
		public string UnitReportSummary_Description { get; set; }
		public string UnitReportSummary_Difference { get; set; }
		public string UnitReportSummary_Drivers { get; set; }
		public string UnitReportSummary_EndVolume { get; set; }
		public string UnitReportSummary_Fuelings { get; set; }
		public string UnitReportSummary_FuelVolume { get; set; }
		public string UnitReportSummary_Hours { get; set; }
		public string UnitReportSummary_Idling { get; set; }
		public string UnitReportSummary_InBreak { get; set; }
		public string UnitReportSummary_InFact { get; set; }
		public string UnitReportSummary_InMove { get; set; }
		public string UnitReportSummary_InTotal { get; set; }
		public string UnitReportSummary_Km { get; set; }
		public string UnitReportSummary_Liters { get; set; }
		public string UnitReportSummary_LitersPer100Km { get; set; }
		public string UnitReportSummary_LitersPerHour { get; set; }
		public string UnitReportSummary_MileageMotorhoursConsumption { get; set; }
		public string UnitReportSummary_Norm { get; set; }
		public string UnitReportSummary_Unit { get; set; }
		public string UnitReportSummary_VolumeLiters { get; set; }
		/// <summary>
		/// The per-day captions mirror the summary set name for name, with EngineInWork as the one
		/// extra entry. A caption added to one set therefore has no counterpart in the other unless
		/// it is added there too.
		/// </summary>
		public string UnitDayPeriod_Title { get; set; }
		public string UnitDayPeriod_BeginVolume { get; set; }
		public string UnitDayPeriod_Count { get; set; }
		public string UnitDayPeriod_Defuelings { get; set; }
		public string UnitDayPeriod_Description { get; set; }
		public string UnitDayPeriod_Difference { get; set; }
		public string UnitDayPeriod_Drivers { get; set; }
		public string UnitDayPeriod_EndVolume { get; set; }
		public string UnitDayPeriod_EngineInWork { get; set; }
		public string UnitDayPeriod_Fuelings { get; set; }
		public string UnitDayPeriod_FuelVolume { get; set; }
		public string UnitDayPeriod_Hours { get; set; }
		public string UnitDayPeriod_Idling { get; set; }
		public string UnitDayPeriod_InBreak { get; set; }
		public string UnitDayPeriod_InFact { get; set; }
		public string UnitDayPeriod_InMove { get; set; }
		public string UnitDayPeriod_InTotal { get; set; }
		public string UnitDayPeriod_Km { get; set; }
		public string UnitDayPeriod_Liters { get; set; }
		public string UnitDayPeriod_LitersPer100Km { get; set; }
		public string UnitDayPeriod_LitersPerHour { get; set; }
		public string UnitDayPeriod_MileageMotorhoursConsumption { get; set; }
		public string UnitDayPeriod_Norm { get; set; }
		public string UnitDayPeriod_Unit { get; set; }
		public string UnitDayPeriod_VolumeLiters { get; set; }
	}
}
