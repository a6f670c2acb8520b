/*
 * Describes the Raps report type to the report framework. It targets many units, can be
 * quick-built and scheduled from raw or computed data, and supplies a default settings template.
 * The template pairs a fresh RapsReportSettings with a 21-column layout whose keys match
 * RapsReportUnit properties. The report type id comes from the caller and is stamped on both the
 * description and the template.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreReports.Raps
{
	public class RapsReportDescriptor : IReportDescriptor
	{
		/// <summary>
		/// Holds one target entry, units with many cardinality; every GetReportTargetInfo call
		/// returns this same collection instance.
		/// </summary>
		private readonly ReportTargetInfoCollection _reportTargetInfos = new ReportTargetInfoCollection(
			new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many)
			);

		/// <summary>
		/// Supplied by the constructor and shared by GetReportDefaultTemplate and
		/// GetReportDescription, so both carry the same type id.
		/// </summary>
		private readonly Guid _reportTypeId;

		public RapsReportDescriptor(Guid reportTypeId)
		{
			this._reportTypeId = reportTypeId;
		}

		public ReportTargetInfoCollection GetReportTargetInfo()
		{
			return this._reportTargetInfos;
		}

		public ReportSettingsTemplate GetReportDefaultTemplate()
		{
			// The template is built anew on each call, so callers can change it without affecting
			// later results. Only its Id is fixed, so every default template carries the same Id.
			// Settings start at the RapsReportSettings defaults, 07:00 to 20:00.
			return new ReportSettingsTemplate
				{
					Id = new Guid("7945D79F-3B8E-4E41-8651-2331B62949D6"),
					ReportTypeId = this._reportTypeId,
					Name = Resources.ReportTemplate_DefaultTitle,
					ReportSettings = new RapsReportSettings(),
					ReportColumns = new ReportColumnCollection(GetDefaultColumns()),
				};
		}

		public ReportDescription GetReportDescription()
		{
			return new ReportDescription(this._reportTypeId, Resources.Report_AutoparkSummary_Name, Resources.Report_AutoparkSummary_Description);
		}

		/// <summary>
		/// Returns twenty-one columns in display order, and each key equals the name of a
		/// RapsReportUnit string property. The Saturday and Sunday mileage columns at the end pass
		/// false where all the others pass true.
		/// </summary>
		private static ReportColumn[] GetDefaultColumns()
		{
			return new[]
				{
					new ReportColumn("Region", Resources.Report_AutoparkSummaryColumnHeader_Region, true),
					new ReportColumn("BasingCity", Resources.Report_AutoparkSummaryColumnHeader_BasingCity, true),
					new ReportColumn("Department", Resources.Report_AutoparkSummaryColumnHeader_Department, true),
					new ReportColumn("UnitsCount", Resources.Report_AutoparkSummaryColumnHeader_UnitsCount, true),
					new ReportColumn("UnitsWithoutMonitoring", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithoutMonitoring, true),
					new ReportColumn("UnitsWithDowntime10Days", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithDowntime10Days, true),
					new ReportColumn("UnitsWithoutMileage", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithoutMileage, true),
					new ReportColumn("AverageMileageActive", Resources.Report_AutoparkSummaryColumnHeader_AverageMileageActive, true),
					new ReportColumn("AverageMileageWorking", Resources.Report_AutoparkSummaryColumnHeader_AverageMileageWorking, true),
					new ReportColumn("AverageWorkingHoursUsagePercentage", Resources.Report_AutoparkSummaryColumnHeader_AverageWorkingHoursUsagePercentage, true),
					new ReportColumn("UnitsWithMileage500", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithMileage500, true),
					new ReportColumn("UnitsWithMileage300Working", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithMileage300Working, true),
					new ReportColumn("UnitsWithUsagePercentage10Working", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithUsagePercentage10Working, true),
					new ReportColumn("UnitsWithUsagePercentage20Working", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithUsagePercentage20Working, true),
					new ReportColumn("UnitsWithoutMileage10Days", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithoutMileage10Days, true),
					new ReportColumn("UnitsWithoutMileage10DaysWorkingTime", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithoutMileage10DaysWorkingTime, true),
					new ReportColumn("AverageWeekendMileage", Resources.Report_AutoparkSummaryColumnHeader_AverageWeekendMileage, true),
					new ReportColumn("UnitsWithFuelSensor", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithFuelSensor, true),
					new ReportColumn("UnitsWithSpeeding", Resources.Report_AutoparkSummaryColumnHeader_UnitsWithSpeeding, true),
					new ReportColumn("AverageMileageInSaturday", Resources.Report_AutoparkSummaryColumnHeader_MileageInSaturday, false),
					new ReportColumn("AverageMileageInSunday", Resources.Report_AutoparkSummaryColumnHeader_MileageInSunday, false),
				};
		}

		/// <summary>
		/// Both availability checks return true unconditionally.
		/// </summary>
		public bool IsAvailalbleForQuickBuild()
		{
			return true;
		}

		public bool IsAvailalbleForScheduling()
		{
			return true;
		}

		public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
		{
			// Returns a new read-only list on each call, offering raw and computed data as
			// sources.
			return new ReadOnlyList<ReportDataSourceType>(new[]
				{
					ReportDataSourceType.RawData,
					ReportDataSourceType.ComputedData,
				});
		}
	}
}
