/*
 * Describes the FDS report type to the report framework. It targets many units, offers quick build
 * and scheduling, accepts raw or computed data, and supplies a name, a description and a default
 * template. The report type id comes from the constructor and is stamped into both the description
 * and the template.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreReports.Fds
{
	public class FdsReportDescriptor : IReportDescriptor
	{
		private readonly Guid _reportTypeId;

		/// <summary>
		/// One shared instance is returned on every call, with a single target kind, units, in any
		/// number.
		/// </summary>
		private readonly ReportTargetInfoCollection _reportTargetInfos = new ReportTargetInfoCollection(
			new[]
				{
					new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many)
				});

		public FdsReportDescriptor(Guid reportTypeId)
		{
			_reportTypeId = reportTypeId;
		}

		ReportTargetInfoCollection IReportDescriptor.GetReportTargetInfo()
		{
			return _reportTargetInfos;
		}

		public ReportSettingsTemplate GetReportDefaultTemplate()
		{
			// The template id is a fixed Guid, so every call yields a template with the same id.
			// The template's own column list is empty, while the FdsReportSettings it holds builds
			// its own columns.
			return new ReportSettingsTemplate
				{
					Id = new Guid("8096D204-2F43-493E-8832-868DC888D209"),
					ReportTypeId = _reportTypeId,
					Name = Resources.ReportTemplate_DefaultTitle,
					ReportSettings = new FdsReportSettings(),
					ReportColumns = new ReportColumnCollection(GetDefaultColumns())
				};
		}

		public ReportDescription GetReportDescription()
		{
			return new ReportDescription(_reportTypeId,
				Resources.ReportFuelingDefuelingSummary_Name, Resources.ReportFuelingDefuelingSummary_Description);
		}

		private static ReportColumn[] GetDefaultColumns()
		{
			return new ReportColumn[]
						{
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
			return
				new ReadOnlyList<ReportDataSourceType>(new[]
					{
						ReportDataSourceType.RawData,
						ReportDataSourceType.ComputedData
					});
		}
	}
}
