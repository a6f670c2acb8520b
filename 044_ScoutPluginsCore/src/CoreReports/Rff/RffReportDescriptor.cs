/*
 * Describes a fuel-rate report type to the report framework. The type id comes from the
 * constructor and is reused in both the description and the default template. The report targets
 * many units, allows quick build and scheduling, and accepts raw or computed data. Its default
 * template shows five columns: fuel spent in litres, in kilograms, on move, on idle and on work.
 */
using System;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreReports.Rff
{
	public class RffReportDescriptor : IReportDescriptor
	{
		private readonly Guid _reportTypeId;

		public RffReportDescriptor(Guid reportTypeId)
		{
			this._reportTypeId = reportTypeId;
		}

		public ReportTargetInfoCollection GetReportTargetInfo()
		{
			return new ReportTargetInfoCollection(new ReportTargetInfo[]
			{
				new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many),
			});
		}

		public ReportSettingsTemplate GetReportDefaultTemplate()
		{
			// The template id is fixed, while ReportTypeId follows the constructor argument, so
			// descriptors built with different type ids still share one template id.
			return new ReportSettingsTemplate
			{
				Id = new Guid("951BAB40-F04B-4DB2-9119-BDEF7A3CA2E6"),
				ReportTypeId = this._reportTypeId,
				Name = Properties.Resources.ReportTemplate_DefaultTitle,
				ReportSettings = new RffReportSettings(),
				ReportColumns = new ReportColumnCollection(GetDefaultColumns())
			};
		}

		public bool IsAvailalbleForQuickBuild()
		{
			return true;
		}

		public ReportDescription GetReportDescription()
		{
			return new ReportDescription(
				this._reportTypeId,
				Properties.Resources.ReportFuelRate_Name,
				Properties.Resources.ReportFuelRate_Description);
		}

		/// <summary>
		/// Each call builds new column objects, and all five pass true as the third argument.
		/// </summary>
		private static ReportColumn[] GetDefaultColumns()
		{
			return new[]
			{
				new ReportColumn("FuelSpentL", Properties.Resources.Reports_FuelRateSensorReport_FuelSpentLColumnHeader, true),
				new ReportColumn("FuelSpentKg", Properties.Resources.Reports_FuelRateSensorReport_FuelSpentKgColumnHeader, true),
				new ReportColumn("FuelSpentOnMove", Properties.Resources.Reports_FuelRateSensorReport_FuelSpentOnMoveColumnHeader, true),
				new ReportColumn("FuelSpentOnIdle", Properties.Resources.Reports_FuelRateSensorReport_FuelSpentOnIdleColumnHeader, true),
				new ReportColumn("FuelSpentOnWork", Properties.Resources.Reports_FuelRateSensorReport_FuelSpentOnWorkColumnHeader, true)
			};
		}

		public bool IsAvailalbleForScheduling()
		{
			return true;
		}

		public System.Collections.Generic.IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
		{
			return new ReadOnlyList<ReportDataSourceType>(new[] { ReportDataSourceType.RawData, ReportDataSourceType.ComputedData });
		}
	}
}
