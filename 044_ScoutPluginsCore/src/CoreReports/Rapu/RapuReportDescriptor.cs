/*
 * Describes a report type that targets many units and builds its default settings template with a
 * fixed identifier, default shift settings and a preset list of unit columns. The type id passed
 * to the constructor is stamped on both the template and the description, which is what ties them
 * to one report type. The name and description text come from resources. The report is always
 * offered for quick build and for scheduling, from either raw or computed data.
 */
namespace Scout.Plugins.Core.CoreReports.Rapu
{
	using System;
	using System.Collections.Generic;
	using Properties;
	using Reports;
	using Reports.Settings;
	using Reports.Targets;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Describes the Rapu report.
	/// </summary>
	public class RapuReportDescriptor : IReportDescriptor
	{
		#region Fields

		/// <summary>
		/// Set once in the constructor and copied into every template and description this
		/// descriptor produces.
		/// </summary>
		private readonly Guid _reportTypeId;

		/// <summary>
		/// Holds the report target information.
		/// </summary>
		private readonly ReportTargetInfoCollection _reportTargetInfos = new ReportTargetInfoCollection(
			new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many));

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="RapuReportDescriptor"/> class.
		/// </summary>
		/// <param name="reportTypeId">The report type identifier.</param>
		public RapuReportDescriptor(Guid reportTypeId)
		{
			this._reportTypeId = reportTypeId;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Hands back the same collection instance on every call instead of building a new one, so
		/// all callers share the single unit-target entry created at field initialisation.
		/// </summary>
		public ReportTargetInfoCollection GetReportTargetInfo()
		{
			return this._reportTargetInfos;
		}

		public ReportSettingsTemplate GetReportDefaultTemplate()
		{
			// A new template object is built on each call, but its Id is the same constant every
			// time, so repeated calls yield templates that share one identity.
			return new ReportSettingsTemplate
			{
				Id = new Guid("89B8F51C-13BC-444F-8619-40476FC41C62"),
				ReportTypeId = this._reportTypeId,
				Name = Resources.ReportTemplate_DefaultTitle,
				ReportSettings = new RapuReportSettings(),
				ReportColumns = new ReportColumnCollection(GetDefaultColumns())
			};
		}

		public ReportDescription GetReportDescription()
		{
			return new ReportDescription(
				this._reportTypeId,
				Resources.Report_Autopark_Name,
				Resources.Report_Autopark_Description);
		}

		/// <summary>
		/// Gets the default columns.
		/// </summary>
		/// <returns></returns>
		private static ReportColumn[] GetDefaultColumns()
		{
			// Column keys follow the property names of RapuReportUnit. The third argument is true
			// for the first 33 columns and false for the two weekend-day mileage columns at the
			// end. A new array is created per call, so a template's column collection does not
			// share entries with any other template.
			return new ReportColumn[]
			{
				new ReportColumn("UnitNumber", Resources.Report_AutoparkColumnHeader_UnitNumber, true),
				new ReportColumn("Region", Resources.Report_AutoparkColumnHeader_Region, true),
				new ReportColumn("BasingCity", Resources.Report_AutoparkColumnHeader_BasingCity, true),
				new ReportColumn("Department", Resources.Report_AutoparkColumnHeader_Department, true),
				new ReportColumn("Driver", Resources.Report_AutoparkColumnHeader_Driver, true),
				new ReportColumn("Description", Resources.Report_AutoparkColumnHeader_Description, true),
				new ReportColumn("UnitBrand", Resources.Report_AutoparkColumnHeader_UnitBrand, true),
				new ReportColumn("UnitModel", Resources.Report_AutoparkColumnHeader_UnitModel, true),
				new ReportColumn("GosNumber", Resources.Report_AutoparkColumnHeader_GosNumber, true),
				new ReportColumn("UnitTitle", Resources.Report_AutoparkColumnHeader_UnitTitle, true),
				new ReportColumn("GarageNumber", Resources.Report_AutoparkColumnHeader_GarageNumber, true),
				new ReportColumn("VIN", Resources.Report_AutoparkColumnHeader_VIN, true),
				new ReportColumn("TerminalType", Resources.Report_AutoparkColumnHeader_TerminalType, true),
				new ReportColumn("TerminalNumber", Resources.Report_AutoparkColumnHeader_TerminalNumber, true),
				new ReportColumn("SimNumber", Resources.Report_AutoparkColumnHeader_SimNumber, true),
				new ReportColumn("UnitHorsePower", Resources.Report_AutoparkColumnHeader_UnitHorsePower, true),
				new ReportColumn("UnitIssueYear", Resources.Report_AutoparkColumnHeader_UnitIssueYear, true),
				new ReportColumn("ActualStatus", Resources.Report_AutoparkColumnHeader_ActualStatus, true),
				new ReportColumn("HalfYearPlannedStatus", Resources.Report_AutoparkColumnHeader_HalfYearPlannedStatus, true),
				new ReportColumn("LocalUnitTime", Resources.Report_AutoparkColumnHeader_LocalUnitTime, true),
				new ReportColumn("ContactName", Resources.Report_AutoparkColumnHeader_ContactName, true),
				new ReportColumn("PreviousCommunicationDate", Resources.Report_AutoparkColumnHeader_PreviousCommunicationDate, true),
				new ReportColumn("TotalMileage", Resources.Report_AutoparkColumnHeader_TotalMileage, true),
				new ReportColumn("PeriodMileage", Resources.Report_AutoparkColumnHeader_PeriodMileage, true),
				new ReportColumn("Motohours", Resources.Report_AutoparkColumnHeader_Motohours, true),
				new ReportColumn("MileageAtWorkingHours", Resources.Report_AutoparkColumnHeader_MileageAtWorkingHours, true),
				new ReportColumn("WorkingHoursUsagePercentage", Resources.Report_AutoparkColumnHeader_WorkingHoursUsagePercentage, true),
				new ReportColumn("DowntimeDaysCount", Resources.Report_AutoparkColumnHeader_DowntimeDaysCount, true),
				new ReportColumn("DowntimeDaysCountAtWeekdaysWorkingTime", Resources.Report_AutoparkColumnHeader_DowntimeDaysCountAtWeekdaysWorkingTime, true),
				new ReportColumn("WeekendMileage", Resources.Report_AutoparkColumnHeader_WeekendMileage, true),
				new ReportColumn("HasFuelSensor", Resources.Report_AutoparkColumnHeader_HasFuelSensor, true),
				new ReportColumn("MaximumSpeed", Resources.Report_AutoparkColumnHeader_MaximumSpeed, true),
				new ReportColumn("Remarks", Resources.Report_AutoparkColumnHeader_Remarks, true),
				new ReportColumn("MileageInSaturday", Resources.Report_AutoparkColumnHeader_MileageInSaturday, false),
				new ReportColumn("MileageInSunday", Resources.Report_AutoparkColumnHeader_MileageInSunday, false)
			};
		}

		/// <summary>
		/// Returns true unconditionally; no settings or targets are consulted.
		/// </summary>
		public bool IsAvailalbleForQuickBuild()
		{
			return true;
		}

		public bool IsAvailalbleForScheduling()
		{
			return true;
		}

		/// <summary>
		/// Builds a new read-only list on each call, containing both raw and computed data as
		/// allowed sources.
		/// </summary>
		public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
		{
			// Raw data is listed before computed data, so any caller that takes the first entry
			// gets raw data.
			return new ReadOnlyList<ReportDataSourceType>(
				new[] { ReportDataSourceType.RawData, ReportDataSourceType.ComputedData });
		}

		#endregion Methods
	}
}
