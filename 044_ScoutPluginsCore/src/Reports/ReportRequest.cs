/*
 * Carries the parameters for producing one report: type id, period, targets, settings, columns,
 * data source type, render format and priority. It also carries optional culture, UI culture and
 * time zone overrides. Every value is set once in the constructor, and the private setters keep it
 * unchanged from outside afterwards. No value is checked, so nulls and empty strings are kept as
 * given.
 */
using System;

using Scout.Infrastructure;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports
{
    public class ReportRequest
    {
        /// <summary>
        /// The parameters are positional: dataSourceType comes sixth, and the culture names come
        /// before the time zone id. A caller using positional arguments must follow this order, not
        /// the order of the assignments below.
        /// </summary>
        public ReportRequest(Guid reportTypeId,
                             DateTimeRange period,
                             ReportTargetCollectionDto reportTargets,
                             IReportSettings reportSettings,
                             ReportColumnCollectionDto reportColumns,
                             ReportDataSourceType dataSourceType,
                             ReportRenderFormat renderFormat,
                             ReportPriority priority,
                             string customCultureName,
                             string customUiCultureName,
                             string customTimezoneOlsonId)
        {
            ReportTypeId = reportTypeId;
            Period = period;
            ReportTargets = reportTargets;
            ReportSettings = reportSettings;
            ReportColumns = reportColumns;
            RenderFormat = renderFormat;
            Priority = priority;
            CustomTimezoneOlsonId = customTimezoneOlsonId;
            CustomCultureName = customCultureName;
            CustomUiCultureName = customUiCultureName;
            DataSourceType = dataSourceType;
        }

        public Guid ReportTypeId { get; private set; }

        public DateTimeRange Period { get; private set; }

        public ReportTargetCollectionDto ReportTargets { get; private set; }

        public IReportSettings ReportSettings { get; private set; }

        public ReportColumnCollectionDto ReportColumns { get; private set; }

        public ReportRenderFormat RenderFormat { get; private set; }

        public ReportPriority Priority { get; private set; }

        /// <summary>
        /// The time zone id is stored without any format check.
        /// </summary>
        public string CustomTimezoneOlsonId { get; private set; }

        public string CustomCultureName { get; private set; }

        public string CustomUiCultureName { get; private set; }

        public ReportDataSourceType DataSourceType { get; private set; }
    }
}
