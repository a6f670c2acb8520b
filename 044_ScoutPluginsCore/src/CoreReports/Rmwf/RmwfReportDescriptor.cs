/*
 * Describes the report type to the host: it targets many units, can be quick-built and scheduled,
 * reads raw and computed data, and offers one default template with nine columns. The type id
 * comes from the constructor and is placed on both the description and the template.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreReports.Rmwf
{
    public class RmwfReportDescriptor : IReportDescriptor
    {
        private readonly Guid _reportTypeId;

        public RmwfReportDescriptor(Guid reportTypeId)
        {
            _reportTypeId = reportTypeId;
        }

        public ReportTargetInfoCollection GetReportTargetInfo()
        {
            // A single target entry: units, with many allowed per report.
            return new ReportTargetInfoCollection(new[]
            {
                new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many)
            });
        }

        public ReportDescription GetReportDescription()
        {
            return new ReportDescription(_reportTypeId, Resources.Rmwf_ReportTitle,
                Resources.Rmwf_ReportDescription);
        }

        public bool IsAvailalbleForQuickBuild()
        {
            return true;
        }

        public ReportSettingsTemplate GetReportDefaultTemplate()
        {

            // Each call builds a new array. Column keys are fixed strings, headers come from
            // resources, and every column is passed true as the third argument.
            var defaultColumns =
                new[]
                {
                    new ReportColumn("Number", Resources.Rmwf_ReportNumberColumnHeader, true),
                    new ReportColumn("Action", Resources.Rmwf_ReportActionColumnHeader, true),
                    new ReportColumn("BeginDateTimeVolume", Resources.Rmwf_ReportBeginDateTimeColumnHeader, true),
                    new ReportColumn("EndDateTimeVolume", Resources.Rmwf_ReportEndDateTimeColumnHeader, true),
                    new ReportColumn("Duration", Resources.Rmwf_ReportDurationColumnHeader, true),
                    new ReportColumn("FuelChange", Resources.Rmwf_ReportFuelChangeColumnHeader, true),
                    new ReportColumn("EngineIdleDuration", Resources.Rmwf_ReportIdleColumnHeader, true),
                    new ReportColumn("EngineActiveWorkDuration", Resources.Rmwf_ReportActiveWorkColumnHeader, true),
                    new ReportColumn("AdditionalInformation", Resources.Rmwf_ReportAdditionalInformationColumnHeader, true)
                }; ;

            // A fixed Id gives the default template the same identity on every call, although each
            // call returns a new object. Only TimeFormat is set, and to the value the
            // RmwfReportSettings constructor already assigns; every other setting keeps its
            // constructor default.
            return new ReportSettingsTemplate
            {
                Id = new Guid("B4EC4AFD-97F0-434C-B8C8-94DE725E60BA"),
                ReportTypeId = _reportTypeId,
                Name = Resources.ReportTemplate_DefaultTitle,
                ReportSettings = new RmwfReportSettings
                {
                    TimeFormat = TimeFormat.HoursMinutesSeconds,
                },
                ReportColumns = new ReportColumnCollection(defaultColumns)
            };
        }

        public bool IsAvailalbleForScheduling()
        {
            return true;
        }

        public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
        {
            // Offers two data source types: raw data and computed data.
            return new ReadOnlyList<ReportDataSourceType>(new[]
            {
                ReportDataSourceType.RawData,
                ReportDataSourceType.ComputedData
            });
        }
    }
}
