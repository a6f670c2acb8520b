/*
 * Describes one report type to the reporting framework. The id given to the constructor is echoed
 * in both the description and the default template. The other methods return fixed answers about
 * targets, availability and data sources. Nothing is cached, so each call builds new objects.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.CoreReports.Rmp
{
    using Scout.Plugins.Core.Properties;
    using Scout.Plugins.Core.Reports;
    using Scout.Plugins.Core.Reports.Settings;
    using Scout.Plugins.Core.Reports.Targets;
    using System.Collections.ObjectModel;

    public class RmpReportDescriptor : IReportDescriptor
    {
        /// <summary>
        /// Set once in the constructor and reused by GetReportDescription and
        /// GetReportDefaultTemplate, so both report the same type id.
        /// </summary>
        private readonly Guid _reportTypeId;

        public RmpReportDescriptor(Guid reportTypeId)
        {
            _reportTypeId = reportTypeId;
        }

        public ReportTargetInfoCollection GetReportTargetInfo()
        {
            // A single target entry of type Unit with cardinality Many.
            return new ReportTargetInfoCollection(new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many));
        }

        public ReportDescription GetReportDescription()
        {
            return new ReportDescription(_reportTypeId,
                Resources.ReportMovesAndStops_Name,
                Resources.ReportMovesAndStops_Description);
        }

        /// <summary>
        /// Returns true unconditionally, as IsAvailalbleForScheduling does.
        /// </summary>
        public bool IsAvailalbleForQuickBuild()
        {
            return true;
        }

        public ReportSettingsTemplate GetReportDefaultTemplate()
        {
            // Ten columns. The keys Latitude, Longitude, BeginDateTime, EndDateTime, Duration,
            // EngineIdleDuration and EngineActiveWorkDuration match property names on
            // RmpReportUnitDayPeriod. The third argument is false only for Latitude and Longitude.
            var columns = new[]
            {
                new ReportColumn("Number", Resources.Reports_MovesAndStopsReportNumberColumnHeader, true),
                new ReportColumn("Action", Resources.Reports_MovesAndStopsReportActionColumnHeader, true),
                new ReportColumn("Latitude", Resources.Reports_MovesAndStopsReportLatitudeColumnHeader, false),
                new ReportColumn("Longitude", Resources.Reports_MovesAndStopsReportLongitudeColumnHeader, false),
                new ReportColumn("BeginDateTime", Resources.Reports_MovesAndStopsReportBeginDateTimeColumnHeader, true),
                new ReportColumn("EndDateTime", Resources.Reports_MovesAndStopsReportEndDateTimeColumnHeader, true),
                new ReportColumn("Duration", Resources.Reports_MovesAndStopsReportDurationColumnHeader, true),
                new ReportColumn("EngineIdleDuration", Resources.RmpReportDescriptor_GetReportDefaultTemplate_on_idle, true),
                new ReportColumn("EngineActiveWorkDuration", Resources.RmpReportDescriptor_GetReportDefaultTemplate_on_active_work, true),
                new ReportColumn("AdditionalInformation", Resources.Reports_MovesAndStopsReportAdditionalInformationColumnHeader, true)
            };

            // The template Id is a fixed Guid, so every call returns a template with the same Id.
            // Its settings start with HoursMinutesSeconds, which is also the RmpReportSettings
            // constructor default.
            return new ReportSettingsTemplate
                   {
                       Id = new Guid("DF3A087A-BF1B-412D-8C7F-A5AF81E842E0"),
                       ReportTypeId = _reportTypeId,
                       Name = Resources.ReportTemplate_DefaultTitle,
                       ReportSettings = new RmpReportSettings { TimeFormat = TimeFormat.HoursMinutesSeconds },
                       ReportColumns = new ReportColumnCollection(columns)
                   };
        }

        public bool IsAvailalbleForScheduling()
        {
            return true;
        }

        public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
        {
            // Offers both RawData and ComputedData, wrapping the array in a new ReadOnlyList on
            // each call.
            return new ReadOnlyList<ReportDataSourceType>(new []{ReportDataSourceType.RawData, ReportDataSourceType.ComputedData});
        }
    }
}
