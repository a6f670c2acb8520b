/*
 * Writes reports and report settings to a SerializationStream in the layout RmpsReportReader
 * expects. Each entry point goes through WriteNullableClass, then writes a version number followed
 * by positional fields; the header and column collection are delegated to their own writers, and
 * days and units go out as arrays.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rmps.Serialization
{
    public class RmpsReportWriter:
        ICustomWriter<RmpsReport>,
        ICustomWriter<IReport>,
        ICustomWriter<RmpsReportSettings>,
        ICustomWriter<IReportSettings>
    {
        /// <summary>
        /// Settings are at version 2 and reports at version 1. The reader accepts settings versions
        /// 1 and 2 and report version 1 only, so raising either number needs a matching branch
        /// there.
        /// </summary>
        public static readonly int SettingsVersion = 2;

        public static readonly int ReportVersion = 1;

        private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();

        private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();
        
        public void Write(SerializationStream stream, RmpsReport data)
        {
            stream.WriteNullableClass(data, WriteReport);
        }

        private void WriteReport(SerializationStream stream, RmpsReport report)
        {
            stream.Write(ReportVersion);
            stream.WriteNullableClass(report.DataSource, WriteReportDataSource);
        }

        public void Write(SerializationStream stream, IReport data)
        {
            // The as cast turns any report that is not an RmpsReport into null, and that null is
            // what WriteNullableClass receives.
            stream.WriteNullableClass(data as RmpsReport, WriteReport);
        }
        
        public void Write(SerializationStream stream, RmpsReportSettings data)
        {
            stream.WriteNullableClass(data, WriteSettings);
        }
        
        void ICustomWriter<IReportSettings>.Write(SerializationStream stream, IReportSettings data)
        {
            // The same rule applies to settings of another type; this overload is reachable only
            // through the interface, since it is implemented explicitly.
            stream.WriteNullableClass(data as RmpsReportSettings, WriteSettings);
        }

        /// <summary>
        /// Shift bounds are written as TotalSeconds doubles, so 07:00 becomes 25200 and 20:00
        /// becomes 72000; TimeFormat goes last as its int value, which is what version 2 adds over
        /// version 1.
        /// </summary>
        private void WriteSettings(SerializationStream stream, RmpsReportSettings settings)
        {
            stream.Write(SettingsVersion);
            stream.Write(settings.IsShiftsConsidered);
            stream.Write(settings.ShiftBeginTime.TotalSeconds);
            stream.Write(settings.ShiftEndTime.TotalSeconds);
            stream.Write((int)settings.TimeFormat);
        }

        /// <summary>
        /// The order is header, columns, days, shift flag, summaries, begin string, end string;
        /// ReadReportDataSourceV1 reads in this order, and the two must stay in step.
        /// </summary>
        private void WriteReportDataSource(SerializationStream stream, RmpsReportDataSource report)
        {
            WriteReportHeader(stream, report.Header);
            WriteReportColumns(stream, report.ReportColumns);
            stream.WriteArray(report.DayReports, WriteDayReport);
            stream.Write(report.IsShiftsConsidered);
            stream.WriteArray(report.ReportSummaries, WriteUnitReport);
            stream.Write(report.ShiftBeginTime);
            stream.Write(report.ShiftEndTime);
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
        /// Each day carries its own unit array, written with the same WriteUnitReport that the
        /// summaries use.
        /// </summary>
        private void WriteDayReport(SerializationStream stream, RmpsReportDay report)
        {
            stream.Write(report.BeginDateTimeValue);
            stream.Write(report.Day);
            stream.Write(report.EndDateTimeValue);
            stream.Write(report.IsWeekEnd);
            stream.WriteArray(report.Results, WriteUnitReport);
        }

        /// <summary>
        /// Alphabetical by property name; moving a line here without the same move in
        /// ReadUnitInfoV1 shifts every later field.
        /// </summary>
        private void WriteUnitReport(SerializationStream stream, RmpsReportUnit unitInfo)
        {
            stream.Write(unitInfo.AdditionalConsumerWorkTime);
            stream.Write(unitInfo.AverageSpeed);
            stream.Write(unitInfo.FuelSpentAtRates);
            stream.Write(unitInfo.IdleTime);
            stream.Write(unitInfo.MileageInShift);
            stream.Write(unitInfo.MoveTime);
            stream.Write(unitInfo.StopTime);
            stream.Write(unitInfo.TimeBegin);
            stream.Write(unitInfo.TimeEnd);
            stream.Write(unitInfo.TotalMileage);
            stream.Write(unitInfo.TotalStopTime);
            stream.Write(unitInfo.UnitId);
            stream.Write(unitInfo.UnitName);
            stream.Write(unitInfo.WorkTime);
        }
    }
}
