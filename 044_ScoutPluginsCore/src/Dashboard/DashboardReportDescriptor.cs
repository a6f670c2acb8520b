/*
 * Read-only record of one report as the dashboard offers it: its targets, default settings
 * template, whether quick build and scheduling are allowed, its description and the data source
 * types it accepts. Values are set once in the constructor and only read afterwards, chiefly by
 * DashboardWriter, which writes them in a fixed order that DashboardReader reads back.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Dashboard
{
    public class DashboardReportDescriptor
    {
        /// <summary>
        /// Stores each argument as given with no checks, so null values pass straight through to
        /// the serializers.
        /// </summary>
        public DashboardReportDescriptor(ReportTargetInfoCollection reportTargetInfos, ReportSettingsTemplate defaultReportSettingsTemplate, bool isAvailalbleForQuickBuild, bool isAvailalbleForScheduling, ReportDescription reportDescription, IReadOnlyList<ReportDataSourceType> availableDataSourceTypes)
        {
            ReportTargetInfos = reportTargetInfos;
            DefaultReportSettingsTemplate = defaultReportSettingsTemplate;
            IsAvailalbleForQuickBuild = isAvailalbleForQuickBuild;
            IsAvailalbleForScheduling = isAvailalbleForScheduling;
            ReportDescription = reportDescription;
            AvailableSourceTypes = availableDataSourceTypes;
        }

        public ReportTargetInfoCollection ReportTargetInfos { get; private set; }

        public ReportSettingsTemplate DefaultReportSettingsTemplate { get; private set; }

        public bool IsAvailalbleForQuickBuild { get; private set; }

        public bool IsAvailalbleForScheduling { get; private set; }

        public ReportDescription ReportDescription { get; private set; }

        public IReadOnlyList<ReportDataSourceType> AvailableSourceTypes { get; private set; }
    }
}
