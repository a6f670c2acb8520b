/*
 * Describes the report type whose id it is given: it targets many units, can be quick-built and
 * scheduled, accepts raw or computed data, and offers a default template of eleven columns with
 * shift settings left at their RmpsReportSettings defaults.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreReports.Rmps
{
    public class RmpsReportDescriptor : IReportDescriptor
    {
        /// <summary>
        /// Passed in by the caller and echoed into both the default template and the description.
        /// </summary>
        private readonly Guid _reportTypeId;

        public RmpsReportDescriptor(Guid reportTypeId)
        {
            _reportTypeId = reportTypeId;
        }

        public ReportTargetInfoCollection GetReportTargetInfo()
        {
            return new ReportTargetInfoCollection(
                new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many));
        }

        public ReportSettingsTemplate GetReportDefaultTemplate()
        {
            // The Id is a fixed literal, so each call returns a fresh template with the same Id.
            // Setting TimeFormat here repeats the RmpsReportSettings constructor default; the
            // shift window stays 07:00 to 20:00 and IsShiftsConsidered stays false.
            return new ReportSettingsTemplate
            {
                Id = Guid.Parse("71A8A550-CFF1-44AB-8582-1ED83DA02864"),
                ReportTypeId = _reportTypeId,
                Name = Resources.ReportTemplate_DefaultTitle,
                ReportSettings = new RmpsReportSettings { TimeFormat = TimeFormat.HoursMinutesSeconds},
                ReportColumns = new ReportColumnCollection(GetDefaultColumns())
            };
        }

        /// <summary>
        /// Unlike RgvReportDescriptor, this type returns true, so it is offered for quick build.
        /// </summary>
        public bool IsAvailalbleForQuickBuild()
        {
            return true;
        }

        public ReportDescription GetReportDescription()
        {
            return new ReportDescription(
                _reportTypeId,
                Resources.ReportMovesAndStopsSummary_Name,
                Resources.ReportMovesAndStopsSummary_Description);
        }

        /// <summary>
        /// All eleven columns pass true as the third argument. The first argument is a plain string
        /// key that the compiler does not tie to any property of RmpsReportUnit, so renaming a
        /// property is not caught here; the second is localized resource text.
        /// </summary>
        private static ReportColumn[] GetDefaultColumns()
        {
            return new[]
            {
                new ReportColumn("UnitName", Resources.MovesAndStopsSummaryReportUnitNameColumn, true),
                new ReportColumn("Mileage", Resources.MovesAndStopsSummaryReportMileageColumn, true),
                new ReportColumn("WorkTimeBegin", Resources.MovesAndStopsSummaryReportWorkTimeBeginColumn, true),
                new ReportColumn("WorkTimeEnd", Resources.MovesAndStopsSummaryReportWorkTimeEndColumn, true),
                new ReportColumn("MoveTime", Resources.MovesAndStopsSummaryReportMoveTimeColumn, true),
                new ReportColumn("StopTime", Resources.MovesAndStopsSummaryReportStopTimeColumn, true),
                new ReportColumn("AverageSpeed", Resources.MovesAndStopSummaryReportAverageSpeedColumn, true),
                new ReportColumn("FuelSpent", Resources.MovesAndStopSummaryReportFuelSpentRatesColumn, true),
                new ReportColumn("EngineWorkTime", Resources.MovesAndStopSummaryReportEngineWorkTimeColumn, true),
                new ReportColumn("IdleTime", Resources.MovesAndStopSummaryReportIdleTimeColumn, true),
                new ReportColumn("AdditionalConsumerWorkTime", Resources.MovesAndStopSummaryReportAdditionalConsumerWorkTimeColumn, true)
            };
        }

        public bool IsAvailalbleForScheduling()
        {
            return true;
        }

        /// <summary>
        /// The same two source types that RgvReportDescriptor offers.
        /// </summary>
        public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
        {
            return new ReadOnlyList<ReportDataSourceType>(new[]
            {
                ReportDataSourceType.RawData,
                ReportDataSourceType.ComputedData
            });
        }
    }
}
