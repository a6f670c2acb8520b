using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
	/// <summary>
	/// Main data of the per-target safety report: page header, columns, rows for each driver or
	/// unit, and the switches for which violation kinds are detailed.
	/// </summary>
	public class RmsdReportDataSource : IReportDataSource
	{
		/// <summary>
		/// The NeedDetailed flags are not taken here and start as false, so callers must copy them
		/// from settings after construction.
		/// </summary>
		public RmsdReportDataSource(ScoutReportHeader header, ReportColumnCollection columns, RmsdReportTarget[] speedReports, string targetTitleColumnHeader, bool showSpeedBarCharts, RmsdReportTitles titles)
		{
			Header = header;
			ReportColumns = columns;
			DriverUnitReports = speedReports;
			TargetTitleColumnHeader = targetTitleColumnHeader;
			ShowSpeedBarCharts = showSpeedBarCharts;
			Titles = titles;
		}

		#region Public properties

		/// <summary>
		/// Report titles
		/// </summary>
		public RmsdReportTitles Titles { get; set; }

		/// <summary>
		/// Header on each report page
		/// </summary>
		public ScoutReportHeader Header { set; get; }

		/// <summary>
		/// Columns
		/// </summary>
		public ReportColumnCollection ReportColumns { set; get; }

		/// <summary>
		/// Name on Unit/Driver column
		/// </summary>
		public string TargetTitleColumnHeader { get; set; }

		/// <summary>
		/// Show speed bar charts
		/// </summary>
		public bool ShowSpeedBarCharts { get; set; }

		/// <summary>
		/// Report about every driver/unit
		/// </summary>
		public RmsdReportTarget[] DriverUnitReports { get; set; }

		/// <summary>
		/// Need to include defiances about allowed speed overdraft. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedAllowedSpeedOverdrafts { get; set; }

		/// <summary>
		/// Need to include defiances about critical speed overdraft. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedCriticalSpeedOverdrafts { get; set; }

		/// <summary>
		/// Need to include defiances about acceleration. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedAccelerations { get; set; }

		/// <summary>
		/// Need to include defiances about braking. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedBrakings { get; set; }

		/// <summary>
		/// Need to include defiances about high engine speed. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedCriticalEngineSpeed { get; set; }

		/// <summary>
		/// Need to include defiances about moving without seat belt. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedMovingWithoutSeatBelt { get; set; }

		/// <summary>
		/// Need to include defiances about moving without beams. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedMovingWithoutBeams { get; set; }

		/// <summary>
		/// Need to include defiances about rotations left. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedRotationsLeft { get; set; }

		/// <summary>
		/// Need to include defiances about rotations right. Control of this defiance is turning off/turning on.
		/// </summary>
		public bool NeedDetailedRotationsRight { get; set; }
		#endregion
	}
}
