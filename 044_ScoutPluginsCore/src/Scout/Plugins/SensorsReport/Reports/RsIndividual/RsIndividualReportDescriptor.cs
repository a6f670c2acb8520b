/*
 * Describes the individual sensor report to the reporting framework: its name and description,
 * that it targets many units, that it can be quick-built and scheduled, that it reads raw data
 * only, and that it starts from a default template with no columns. The template's settings repeat
 * the defaults of the RsIndividualReportSettings constructor but also mark the template as the
 * default.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Sensors;
using System.Collections.ObjectModel;

namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
    /// <summary>
    /// Report Descriptor
    /// </summary>
    public class RsIndividualReportDescriptor : IReportDescriptor
    {
        #region Fields

        /// <summary>
        /// Type id supplied by the caller and reused in both the description and the default
        /// template.
        /// </summary>
        private readonly Guid _reportTypeId;
        /// <summary>
        /// Created once per descriptor; GetReportTargetInfo returns this same instance on every
        /// call, so all callers share it.
        /// </summary>
        private readonly ReportTargetInfoCollection _reportTargetInfos = new ReportTargetInfoCollection(
        new[] { new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many) }
        );

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RsIndividualReportDescriptor(Guid reportTypeId)
        {
            _reportTypeId = reportTypeId;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns report description
        /// </summary>
        public ReportDescription GetReportDescription()
        {
            return new ReportDescription(_reportTypeId, Resources.RsIndividual_ReportName, Resources.RsIndividual_ReportDescription);
        }

        /// <summary>
        /// Is quick build available
        /// </summary>
        public bool IsAvailalbleForQuickBuild()
        {
            // Constant: the report is always offered for quick build, and the next method does the
            // same for scheduling.
            return true;
        }

        /// <summary>
        /// Is scheduling available
        /// </summary>
        public bool IsAvailalbleForScheduling()
        {
            return true;
        }

        /// <summary>
        /// Returns info about report targets
        /// </summary>
        public ReportTargetInfoCollection GetReportTargetInfo()
        {
            return _reportTargetInfos;
        }

        /// <summary>
        /// Gets default template for report
        /// </summary>
        public ReportSettingsTemplate GetReportDefaultTemplate()
        {
            // Built fresh on each call but with a fixed template Id, so every call yields a
            // template with the same identity. Unlike the settings constructor, which leaves
            // IsDefault false, this sets IsDefault to true.
            ReportSettingsTemplate defaultTemplate = new ReportSettingsTemplate
            {
                Id = new Guid("4DDD4734-64C9-4143-B951-B828D5C72578"),
                ReportTypeId = _reportTypeId,
                Name = Resources.ReportTemplate_DefaultTitle,
                ReportColumns = new ReportColumnCollection(GetDefaultColumns()),
                ReportSettings = new RsIndividualReportSettings
                {
                    EngineHoursFormat = RsEngineHoursFormat.HoursMinutesSeconds,
                    SelectedSensors = new ushort[0],
                    IsDefault = true,
                    VisualSettings = new RsInvidualVisualSettings { IsEndStateTableVisible = true, IsStartStateTableVisible = true },
                    IndividualTitle = Resources.RsIndividual_ReportName,
                    SelectedGeozoneIds = new int[0],
                    IsOnStatesVisible = true,
                    IsOffStatesVisible = true,
                    IsGroupedStatesVisible = false,
                    GroupedStatesInterval = TimeSpan.FromSeconds(30),
                    IsAnalogChartsVisible = false,
                    IsSingleUnitSelected = true,
                    NameFilter = string.Empty,
                    SelectedSensorType = null
                }
            };
            return defaultTemplate;
        }

        private ReportColumn[] GetDefaultColumns()
        {
            // Empty, so the default template has no report columns.
            return new ReportColumn[] { };
        }

        /// <summary>
        /// Gets types of sources supported in this report
        /// </summary>
        public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
        {
            // A new list on each call, with RawData as the only supported source type.
            return new ReadOnlyList<ReportDataSourceType>(
                new List<ReportDataSourceType> { ReportDataSourceType.RawData }
            );
        }

        #endregion
    }
}
