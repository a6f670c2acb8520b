/*
 * Writes RMP reports and their settings to a SerializationStream in the order RmpReportReader
 * expects. A report goes out as a nullable wrapper around a nullable data source. The data source
 * starts with ReportVersion and always uses the version 2 layout: the header and columns through
 * CustomSerializer, then the titles and the unit array with its nested days and periods. Settings
 * start with SettingsVersion and carry only TimeFormat as an Int32.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rmp.Serialization
{
    public class RmpReportWriter : ICustomWriter<RmpReport>, ICustomWriter<IReport>, ICustomWriter<RmpReportSettings>, ICustomWriter<IReportSettings>
    {
        /// <summary>
        /// The as cast turns any IReport that is not an RmpReport into null, which then goes
        /// through the same nullable write as a missing report.
        /// </summary>
        void ICustomWriter<IReport>.Write(SerializationStream stream, IReport data)
        {
            var report = data as RmpReport;
            Write(stream, report);
        }

        public void Write(SerializationStream stream, RmpReport data)
        {
            stream.WriteNullableClass(data, WriteReport);
        }

        private void WriteReport(SerializationStream stream, RmpReport report)
        {
            // The data source is written as its own nullable value, matching how ReadReport reads
            // it.
            stream.WriteNullableClass(report.DataSource, WriteReportDataSource);
        }

        /// <summary>
        /// Writes the version before anything else because ReadDataSource reads it first to pick
        /// the layout; the remaining four parts must stay in this order.
        /// </summary>
        private void WriteReportDataSource(SerializationStream stream, RmpReportDataSource report)
        {
            stream.Write(ReportVersion);

            WriteReportHeader(stream, report.Header);
            WriteReportColumns(stream, report.ReportColumns);
            WriteTitles(stream, report.Titles);
            stream.WriteArray(report.UnitReports, WriteUnitReport);
        }

        private void WriteReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
        {
            CustomSerializer.Instance.Serialize(_reportHeaderWriter, stream, reportHeader);
        }

        private void WriteReportColumns(SerializationStream stream, ReportColumnCollection reportColumns)
        {
            CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, reportColumns);
        }

        /// <summary>
        /// Writes id, title, summary and the day array, the order that ReadUnitReportV1 and
        /// ReadUnitReportV2 both read.
        /// </summary>
        private static void WriteUnitReport(SerializationStream stream, RmpReportUnit report)
        {
            stream.Write(report.UnitId);
            stream.Write(report.UnitTitle);
            WriteUnitSummary(stream, report.Summary);
            stream.WriteArray(report.DayReports, WriteDayReport);
        }

        /// <summary>
        /// Writes twelve values, with the period array tenth; this order must match ReadDayReportV2
        /// field for field, or every later value lands in the wrong field.
        /// </summary>
        private static void WriteDayReport(SerializationStream stream, RmpReportUnitDay report)
        {
            stream.Write(report.AverageSpeed);
            stream.Write(report.BeginDateTime);
            stream.Write(report.BeginDateTimeValue);
            stream.Write(report.Day);
            stream.Write(report.Duration);
            stream.Write(report.EndDateTime);
            stream.Write(report.EndDateTimeValue);
            stream.Write(report.IsWeekEnd);
            stream.Write(report.Mileage);
            stream.WriteArray(report.Periods, WriteReportPeriod);
            stream.Write(report.EngineIdleDuration);
            stream.Write(report.EngineActiveWorkDuration);
        }

        /// <summary>
        /// Always writes Latitude and Longitude after the engine durations, fourteen values in all,
        /// which matches the version 2 layout that WriteReportDataSource announces and
        /// ReadReportPeriodV2 consumes.
        /// </summary>
        private static void WriteReportPeriod(SerializationStream stream, RmpReportUnitDayPeriod period)
        {
            stream.Write(period.Address);
            stream.Write(period.AverageSpeed);
            stream.Write(period.BeginDateTime);
            stream.Write(period.BeginDateTimeValue);
            stream.Write(period.Duration);
            stream.Write(period.EndDateTime);
            stream.Write(period.EndDateTimeValue);
            stream.Write(period.Mileage);
            stream.Write(period.PeriodName);
            stream.Write(period.PeriodTypeCode);
            stream.Write(period.EngineIdleDuration);
            stream.Write(period.EngineActiveWorkDuration);
            stream.Write(period.Latitude);
            stream.Write(period.Longitude);
        }

        /// <summary>
        /// Writes twelve strings in the order ReadUnitSummaryV1 reads them, a layout shared by both
        /// report versions.
        /// </summary>
        private static void WriteUnitSummary(SerializationStream stream, RmpReportUnitSummary summary)
        {
            stream.Write(summary.AverageSpeed);
            stream.Write(summary.BreakMileage);
            stream.Write(summary.EngineIdleTime);
            stream.Write(summary.EngineActiveWorkTime);
            stream.Write(summary.EngineOnTime);
            stream.Write(summary.FuelSpentText);
            stream.Write(summary.MaxSpeed);
            stream.Write(summary.Mileage);
            stream.Write(summary.TotalBreakTime);
            stream.Write(summary.TotalMoveTime);
            stream.Write(summary.TotalStopTime);
            stream.Write(summary.TotalTime);
        }

        /// <summary>
        /// Writes 34 title strings, ending with the latitude and longitude headers that only
        /// ReadTitlesV2 reads.
        /// </summary>
        private static void WriteTitles(SerializationStream stream, RmpReportTitles titles)
        {
            stream.Write(titles.ReportTitle);
            stream.Write(titles.SupportTitle);
            stream.Write(titles.UnitDayPeriodsHeader_Action);
            stream.Write(titles.UnitDayPeriodsHeader_Address);
            stream.Write(titles.UnitDayPeriodsHeader_AverageSpeed);
            stream.Write(titles.UnitDayPeriodsHeader_BeginDateTime);
            stream.Write(titles.UnitDayPeriodsHeader_Duration);
            stream.Write(titles.UnitDayPeriodsHeader_EndDateTime);
            stream.Write(titles.UnitDayPeriodsHeader_EngineActiveWorkDuration);
            stream.Write(titles.UnitDayPeriodsHeader_EngineIdleDuration);
            stream.Write(titles.UnitDayPeriodsHeader_Mileage);
            stream.Write(titles.UnitDayPeriodsHeader_Number);
            stream.Write(titles.UnitDayPeriodsHeader_Title);
            stream.Write(titles.UnitDayReportFooter_Total);
            stream.Write(titles.UnitReportData_Object);
            stream.Write(titles.UnitReportData_Period);
            stream.Write(titles.UnitReportData_Period_From);
            stream.Write(titles.UnitReportData_Period_To);
            stream.Write(titles.UnitReportData_User);
            stream.Write(titles.UnitReportSummary_AverageSpeed);
            stream.Write(titles.UnitReportSummary_BreakMileage);
            stream.Write(titles.UnitReportSummary_BreakTime);
            stream.Write(titles.UnitReportSummary_EngineActiveWorkTime);
            stream.Write(titles.UnitReportSummary_EngineIdleTime);
            stream.Write(titles.UnitReportSummary_EngineOnTime);
            stream.Write(titles.UnitReportSummary_FuelSpent);
            stream.Write(titles.UnitReportSummary_MaxSpeed);
            stream.Write(titles.UnitReportSummary_Mileage);
            stream.Write(titles.UnitReportSummary_MoveTime);
            stream.Write(titles.UnitReportSummary_TotalStopTime);
            stream.Write(titles.UnitReportSummary_TotalTime);
            stream.Write(titles.UnitDayTooltip);
            stream.Write(titles.UnitDayPeriodsHeader_Latitude);
            stream.Write(titles.UnitDayPeriodsHeader_Longitude);
        }

        /// <summary>
        /// The reader checks the literal values 2 and 1, so changing either constant without
        /// changing ReadDataSource and ReadSettings would make written data read back with the
        /// wrong layout or throw.
        /// </summary>
        public static readonly int SettingsVersion = 1;
        public static readonly int ReportVersion = 2;

        /// <summary>
        /// A settings object of another type becomes null through the as cast and is passed on as
        /// null.
        /// </summary>
        void ICustomWriter<IReportSettings>.Write(SerializationStream stream, IReportSettings data)
        {
            stream.WriteNullableClass(data as RmpReportSettings, WriteSettings);
        }

        public void Write(SerializationStream stream, RmpReportSettings data)
        {
            stream.WriteNullableClass(data, WriteSettings);
        }

        /// <summary>
        /// Writes no null marker of its own, so a direct call with null settings fails on the
        /// TimeFormat access; the Write overloads add the nullable wrapper first.
        /// </summary>
        public void WriteSettings(SerializationStream stream, RmpReportSettings settings)
        {
            stream.Write(SettingsVersion);
            stream.Write((int)settings.TimeFormat);
        }

        /// <summary>
        /// These writers are created with the instance and reused for every header and column
        /// write.
        /// </summary>
        private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();
        private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();
    }
}
