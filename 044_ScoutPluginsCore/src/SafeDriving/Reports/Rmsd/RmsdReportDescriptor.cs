/*
 * Describes the individual driving-safety report type to the report framework: the extension that
 * owns it, the targets it accepts, its default settings template, its display name and
 * description, and which build modes and data source types it supports. Only the report type id
 * passed to the constructor varies between instances. The target list is one collection that is
 * returned on every call.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Properties;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
	public class RmsdReportDescriptor : IReportDescriptor
	{
		#region Constructor

		public RmsdReportDescriptor(Guid reportTypeId)
		{
			_reportTypeId = reportTypeId;
		}

		#endregion

		public Guid GetExtensionId()
		{
			return MovingSafetyScoutId.ExtensionId.Id;
		}

		public ReportTargetInfoCollection GetReportTargetInfo()
		{
			return _reportTargetInfos;
		}

		public ReportSettingsTemplate GetReportDefaultTemplate()
		{
			// A new template is built on each call, with fresh default settings and an empty
			// column collection. Changing one returned template therefore leaves the others
			// untouched. The template id is a fixed constant, so every default template carries
			// the same id.
			return new ReportSettingsTemplate()
			{
				Id = new Guid("7F445458-3EA1-41C5-82D3-4AE5C0DDF6A5"),
				ReportTypeId = _reportTypeId,
				ReportSettings = new RmsdReportSettings(),
				Name = Resources.ReportTemplate_DefaultTitle,
				ReportColumns = new ReportColumnCollection()
			};
		}

		public ReportDescription GetReportDescription()
		{
			return new ReportDescription(_reportTypeId, Resources.ReportDrivingSafetyIndividual_Name,
										 Resources.ReportDrivingSafetyIndividual_Description);
		}

		public bool IsAvailalbleForQuickBuild()
		{
			return false;
		}

		public bool IsAvailalbleForScheduling()
		{
			return true;
		}

		public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
		{
			return new List<ReportDataSourceType>
																{
																    ReportDataSourceType.RawData,
																    ReportDataSourceType.ComputedData
																}.AsReadOnly();
		}

		#region Private fields

		/// <summary>
		/// Both units and drivers may be chosen as targets, and many of each are allowed in one
		/// report.
		/// </summary>
		private readonly ReportTargetInfoCollection _reportTargetInfos = new ReportTargetInfoCollection(new[]
																				{
																					new ReportTargetInfo(ReportTargetType.Unit,
																						ReportTargetCardinality.Many),
																					new ReportTargetInfo(ReportTargetType.Driver,
																						ReportTargetCardinality.Many)
																				});

		private readonly Guid _reportTypeId;

		#endregion
	}
}
