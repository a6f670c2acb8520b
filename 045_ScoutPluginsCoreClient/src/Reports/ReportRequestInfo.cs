/*
 * Immutable description of one report request: report type, time range, targets, settings and
 * columns, plus optional overrides for data source, culture, UI culture and time zone. The sealed
 * class only stores what the constructor receives, without validation or copying, so collections
 * passed in stay shared with the caller. Every optional argument defaults to null, and the
 * properties expose that null unchanged.
 */
using System;
using Scout.Plugins.Core.Client.Reports.DataSources;
using Scout.Infrastructure;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Client.Reports
{
    public sealed class ReportRequestInfo
    {
        public ReportRequestInfo(Guid reportTypeId, DateTimeRange period, ReportTargetCollection reportTargets,
            IReportSettings reportSettings, ReportColumnCollection reportColumns,
            ClientReportDataSource? dataSourceType = null, string customCultureName = null, string customUiCultureName = null, string customTimezoneOlsonId = null)
        {
            ReportTypeId = reportTypeId;
            Period = period;
            ReportTargets = reportTargets;
            ReportSettings = reportSettings;
            ReportColumns = reportColumns;
            // Null unless the caller chose a data source; ClientReportDataSource is a value type,
            // made nullable here so that "not chosen" can be told apart from any real value.
            DataSourceType = dataSourceType;
            CustomCultureName = customCultureName;
            CustomUiCultureName = customUiCultureName;
            CustomTimezoneOlsonId = customTimezoneOlsonId;
        }

        // Report type id
        public Guid ReportTypeId { get; private set; }
        
        // Report parameters
        public DateTimeRange Period { get; private set; }
        public ReportTargetCollection ReportTargets { get; private set; }
        public IReportSettings ReportSettings { get; private set; }
        public ReportColumnCollection ReportColumns { get; private set; }
        
        // Data source type
        public ClientReportDataSource? DataSourceType { get; private set; }
                
        // Timezone Olson ID
        public string CustomTimezoneOlsonId { get; private set; }

        // Culture names
        public string CustomCultureName { get; private set; }
        public string CustomUiCultureName { get; private set; }
    }
}
