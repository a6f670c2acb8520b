/*
 * Describes the road-payment report type to the report framework. It supplies the type id with a
 * Russian title and description, and declares that the report targets many units. It also gives
 * the default settings template, allows quick build and scheduling, and accepts either raw or
 * computed data.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreReports.Prr
{
	public class PrrReportDescriptor : IReportDescriptor
	{
		#region Implementation of IReportDescriptor

		public ReportDescription GetReportDescription()
		{
			return new ReportDescription(
				CoreReportId.PaymentRoad,
				"Плата за проезд по трассам",
				"Отчёт «Плата за проезд по трассам» позволяет оценить затраты на перевозки по трассам с учётом имеющейся собранной информации.");
		}

		public ReportTargetInfoCollection GetReportTargetInfo()
		{
			return new ReportTargetInfoCollection(new []
				{
					new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many)
				});
		}

		public ReportSettingsTemplate GetReportDefaultTemplate()
		{
			// The template id is a fixed Guid, so every call returns a template with the same
			// identity. Its settings come from PrrReportSettings.Default, which is a new instance
			// on each read.
			return new ReportSettingsTemplate
			{
				Id = new System.Guid("B9BDB011-B108-49CF-9C53-2C611651B94A"),
				ReportTypeId = CoreReportId.PaymentRoad,
				Name = "Плата за проезд по трассам",
				ReportColumns = new ReportColumnCollection(),
				ReportSettings = PrrReportSettings.Default
			};
		}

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
			return new ReadOnlyList<ReportDataSourceType>(new[] {ReportDataSourceType.RawData, ReportDataSourceType.ComputedData});
		}

		#endregion
	}
}
