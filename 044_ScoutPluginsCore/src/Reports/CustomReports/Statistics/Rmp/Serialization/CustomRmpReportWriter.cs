/*
 * Writes Rmp custom report statistics to a SerializationStream in the positional layout
 * CustomRmpReportReader expects. WriteNullableClass wraps the report. WriteStatistics then emits a
 * report version, a header version with the header, a unit version with the units, and an error
 * version with the errors. Units and days nest their own summary, day and period versions. Every
 * version constant is 1, and the reader tests each for equality with 1, so changing one without a
 * matching reader branch makes every report written afterwards unreadable.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmp.Serialization
{
    public class CustomRmpReportWriter : ICustomWriter<CustomRmpReportStatistics>, ICustomWriter<ICustomReportStatistics>
    {
        /// <summary>
        /// These are declared as byte, so each version is written as a single byte, which the
        /// reader reads back with ReadByte.
        /// </summary>
        public static readonly byte ReportVersion = 1;
        public static readonly byte HeaderVersion = 1;
        public static readonly byte UnitVersion = 1;
        public static readonly byte UnitErrorVersion = 1;
        public static readonly byte SummaryVersion = 1;
        public static readonly byte DayVersion = 1;
        public static readonly byte PeriodVersion = 1;
        /// <summary>
        /// Typed overload. The report goes through WriteNullableClass, which pairs with
        /// ReadNullableClass in the reader.
        /// </summary>
        public void Write(SerializationStream stream, CustomRmpReportStatistics data)
        {
            stream.WriteNullableClass(data, WriteStatistics);
        }

        /// <summary>
        /// Untyped overload. Any ICustomReportStatistics that is not CustomRmpReportStatistics
        /// turns into null through the as cast and is passed on as null rather than rejected.
        /// </summary>
        public void Write(SerializationStream stream, ICustomReportStatistics data)
        {
            stream.WriteNullableClass(data as CustomRmpReportStatistics, WriteStatistics);
        }

        /// <summary>
        /// Each version byte sits directly before the section it governs, mirroring the checks in
        /// ReadReportV1 step for step.
        /// </summary>
        private void WriteStatistics(SerializationStream stream, CustomRmpReportStatistics report)
        {
            stream.Write(ReportVersion);                        //Ver of report.
            stream.Write(HeaderVersion);                        //Ver of header.
            WriteReportHeader(stream, report.Header);
            stream.Write(UnitVersion);
            stream.WriteCollection(report.Units, WriteUnitsStatistic);
            stream.Write(UnitErrorVersion);
            stream.WriteCollection(report.UnitsError, WriteUnitsError);
        }

        /// <summary>
        /// Writes four fields in the order ReadReportHeaderV1 reads them. reportHeader is
        /// dereferenced without a check, so Header must be set before writing.
        /// </summary>
        private void WriteReportHeader(SerializationStream stream, CustomReportHeader reportHeader)
        {
            stream.Write(reportHeader.BeginDateTime);
            stream.Write(reportHeader.EndDateTime);
            stream.Write(reportHeader.UserName);
            stream.Write(reportHeader.Timezone);
        }

        /// <summary>
        /// Writes the id and title, then SummaryVersion with the summary, then DayVersion with the
        /// days. The summary has no null marker, so Summary must be non-null, and the reader always
        /// expects its eighteen values.
        /// </summary>
        private static void WriteUnitsStatistic(SerializationStream stream, CustomRmpReportUnit report)
        {
            stream.Write(report.UnitId);
            stream.Write(report.UnitTitle);
            stream.Write(SummaryVersion);
            WriteUnitSummary(stream, report.Summary);
            stream.Write(DayVersion);
            stream.WriteCollection(report.Days, WriteDayReport);
        }

        /// <summary>
        /// Eighteen fields whose order is the contract with ReadUnitSummaryV1. A new field has to
        /// take the same position on both sides.
        /// </summary>
        private static void WriteUnitSummary(SerializationStream stream, CustomRmpReportUnitSummary summary)
        {
            stream.Write(summary.AverageSpeed);
            stream.Write(summary.MaximumSpeedKmh);
            stream.Write(summary.MinimumSpeedKmh);
            stream.Write(summary.BreakMileage);
            stream.Write(summary.EngineIdleTime);
            stream.Write(summary.EngineIdleTimePercent);
            stream.Write(summary.EngineActiveWorkTime);
            stream.Write(summary.EngineActiveWorkTimePercent);
            stream.Write(summary.EngineOnTime);
            stream.Write(summary.FuelConsumptionEstimateL);
            stream.Write(summary.Mileage);
            stream.Write(summary.TotalBreakTime);
            stream.Write(summary.TotalBreakTimePercent);
            stream.Write(summary.TotalMoveTime);
            stream.Write(summary.TotalMoveTimePercent);
            stream.Write(summary.TotalStopTime);
            stream.Write(summary.TotalStopTimePercent);
            stream.Write(summary.TotalTime);
        }

        /// <summary>
        /// Writes fourteen scalar fields, then PeriodVersion and the periods. The reader fills
        /// Periods only after all fourteen scalars, so the collection must stay last.
        /// </summary>
        private static void WriteDayReport(SerializationStream stream, CustomRmpReportUnitDay report)
        {
            stream.Write(report.AverageSpeed);
            stream.Write(report.MaximumSpeedKmh);
            stream.Write(report.MinimumSpeedKmh);
            stream.Write(report.BeginDateTime);
            stream.Write(report.BeginDateTimeValue);
            stream.Write(report.Day);
            stream.Write(report.Duration);
            stream.Write(report.EndDateTime);
            stream.Write(report.EndDateTimeValue);
            stream.Write(report.IsWeekEnd);
            stream.Write(report.Mileage);
            stream.Write(report.EngineIdleDuration);
            stream.Write(report.EngineActiveWorkDuration);
            stream.Write(report.FuelConsumptionEstimateL);
            stream.Write(PeriodVersion);
            stream.WriteCollection(report.Periods, WriteReportPeriod);
        }

        private static void WriteReportPeriod(SerializationStream stream, CustomRmpReportUnitDayPeriod period)
        {
            stream.Write(period.Address);
            stream.Write(period.AverageSpeed);
            stream.Write(period.BeginDateTime);
            stream.Write(period.Duration);
            stream.Write(period.EndDateTime);
            stream.Write(period.Mileage);
            stream.Write(period.PeriodName);

            // ReadReportPeriodV1 reads this with ReadByte, so this write has to produce exactly
            // one byte.
            stream.Write(period.PeriodType);
            stream.Write(period.EngineIdleDuration);
            stream.Write(period.EngineActiveWorkDuration);
            stream.Write(period.Latitude);
            stream.Write(period.Longitude);
            stream.Write(period.MaximumSpeedKmh);
            stream.Write(period.MinimumSpeedKmh);
        }

        private static void WriteUnitsError(SerializationStream stream, CustomReportTargetErrorInfo targetErrorInfo)
        {
            stream.Write(targetErrorInfo.TargetTitle);
            // The code is narrowed to a byte, keeping only the low eight bits, so values must fit
            // in 0 to 255. For example, 256 would come back as 0.
            stream.Write((byte) targetErrorInfo.ErrorCode);
            stream.Write(targetErrorInfo.ErrorText);
        }
    }
}
