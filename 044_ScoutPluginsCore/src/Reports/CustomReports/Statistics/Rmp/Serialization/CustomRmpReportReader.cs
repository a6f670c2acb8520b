/*
 * Reads Rmp custom report statistics from a DeserializationStream in the positional layout that
 * CustomRmpReportWriter produces. Each report is wrapped by ReadNullableClass, followed by a
 * report version byte. Next come a header version byte and the header, a unit version byte and the
 * unit collection, then an error version byte and the error collection. Each unit nests summary
 * and day versions, and each day nests a period version before its periods. Every version byte
 * must equal 1, and any other value throws SerializationException. Both ICustomReader interfaces
 * share ReadReport, so typed and untyped callers decode the same bytes.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmp.Serialization
{
    public class CustomRmpReportReader : ICustomReader<CustomRmpReportStatistics>, ICustomReader<ICustomReportStatistics>
    {
        /// <summary>
        /// Typed entry point. It wraps ReadReport in ReadNullableClass, matching WriteNullableClass
        /// on the writer side.
        /// </summary>
        CustomRmpReportStatistics ICustomReader<CustomRmpReportStatistics>.Read(DeserializationStream stream)
        {
            var result = stream.ReadNullableClass<CustomRmpReportStatistics>(ReadReport);
            return result;
        }

        /// <summary>
        /// Untyped entry point, returned by CustomRmpReportSerialization.GetReportReader. The
        /// generic type is inferred from ReadReport, and the same object comes back typed as
        /// ICustomReportStatistics.
        /// </summary>
        ICustomReportStatistics ICustomReader<ICustomReportStatistics>.Read(DeserializationStream stream)
        {
            var result = stream.ReadNullableClass(ReadReport);
            return result;
        }

        /// <summary>
        /// Dispatches on the leading report version byte. Version 1 is the only known value, so a
        /// new layout needs a new branch here and its own reading method.
        /// </summary>
        private CustomRmpReportStatistics ReadReport(DeserializationStream stream)
        {
            // This byte is CustomRmpReportWriter.ReportVersion. For example, a stream whose report
            // starts with 2 throws here before any header byte is consumed.
            if (stream.ReadByte() == 1) //Ver of report.
            {
                return ReadReportV1(stream);
            }
            else
            {
                throw new System.Runtime.Serialization.SerializationException();
            }
        }

        /// <summary>
        /// Reads three sections in the writer's order: header, units, errors. Each section is
        /// preceded by its own version byte, which is checked before the section is read, so a
        /// mismatch throws without touching the bytes that follow.
        /// </summary>
        private CustomRmpReportStatistics ReadReportV1(DeserializationStream stream)
        {
            CustomReportHeader reportHeader;
            if (stream.ReadByte() == 1) //Ver of headers.
            {
                reportHeader = ReadReportHeaderV1(stream);
            }
            else
            {
                throw new System.Runtime.Serialization.SerializationException();
            }

            IReadOnlyList<CustomRmpReportUnit> reportUnits;
            if (stream.ReadByte() == 1) //Ver of units.
            {
                // ReadCollection calls ReadUnitsStatisticV1 once per unit, pairing with
                // WriteCollection in the writer.
                reportUnits = stream.ReadCollection(ReadUnitsStatisticV1);
            }
            else
            {
                throw new System.Runtime.Serialization.SerializationException();
            }

            IReadOnlyList<CustomReportTargetErrorInfo> reportUnitsError;
            if (stream.ReadByte() == 1) //Ver of errors.
            {
                reportUnitsError = stream.ReadCollection(ReadUnitsErrorV1);
            }
            else
            {
                throw new System.Runtime.Serialization.SerializationException();
            }
            // The result is built only after every section has been read, so a failed read never
            // returns a partly filled report.
            return new CustomRmpReportStatistics { Header = reportHeader, Units = reportUnits, UnitsError = reportUnitsError };
        }

        /// <summary>
        /// Fields are read by position, so the order must match WriteReportHeader exactly: begin,
        /// end, user name, then time zone offset.
        /// </summary>
        private CustomReportHeader ReadReportHeaderV1(DeserializationStream stream)
        {
            return new CustomReportHeader
            {
                BeginDateTime = stream.ReadDateTime(),
                EndDateTime = stream.ReadDateTime(),
                UserName = stream.ReadString(),
                Timezone = stream.ReadTimeSpan()
            };
        }

        /// <summary>
        /// Reads one unit: the id and title first, then the summary and the days, each behind its
        /// own version byte that must be 1. The null starting values are either replaced or left
        /// behind when the method throws.
        /// </summary>
        private static CustomRmpReportUnit ReadUnitsStatisticV1(DeserializationStream stream)
        {
            var UnitId = stream.ReadInt32();
            var UnitTitle = stream.ReadString();
            CustomRmpReportUnitSummary summary = null;
            if (stream.ReadByte() == 1) //Ver of summary.
            {
                summary = ReadUnitSummaryV1(stream);
            }
            else
            {
                throw new System.Runtime.Serialization.SerializationException();
            }

            IReadOnlyList<CustomRmpReportUnitDay> days = null;
            if (stream.ReadByte() == 1) //Ver of day.
            {
                days = stream.ReadCollection(ReadDayReportV1);
            }
            else
            {
                throw new System.Runtime.Serialization.SerializationException();
            }

            return new CustomRmpReportUnit
            {
                UnitId = UnitId,
                UnitTitle = UnitTitle,
                Summary = summary,
                Days = days
            };
        }

        private static CustomReportTargetErrorInfo ReadUnitsErrorV1(DeserializationStream stream)
        {
            string targetTitle = stream.ReadString();
            // The error code arrives as one byte, and the cast to ReportTargetErrorCode does not
            // check that the byte names a defined member.
            ReportTargetErrorCode errorCode = (ReportTargetErrorCode) stream.ReadByte();
            string errorText = stream.ReadString();
            return new CustomReportTargetErrorInfo(targetTitle, errorCode, errorText);
        }

        /// <summary>
        /// Reads eighteen values in the same order as WriteUnitSummary. Reordering either side
        /// shifts every later field; for example, swapping two adjacent doubles silently exchanges
        /// their values with no error.
        /// </summary>
        private static CustomRmpReportUnitSummary ReadUnitSummaryV1(DeserializationStream stream)
        {

            return new CustomRmpReportUnitSummary
            {
                AverageSpeed = stream.ReadDouble(),
                MaximumSpeedKmh = stream.ReadDouble(),
                MinimumSpeedKmh = stream.ReadDouble(),
                BreakMileage = stream.ReadDouble(),
                EngineIdleTime = stream.ReadTimeSpan(),
                EngineIdleTimePercent = stream.ReadDouble(),
                EngineActiveWorkTime = stream.ReadTimeSpan(),
                EngineActiveWorkTimePercent = stream.ReadDouble(),
                EngineOnTime = stream.ReadTimeSpan(),
                FuelConsumptionEstimateL = stream.ReadDouble(),
                Mileage = stream.ReadDouble(),
                TotalBreakTime = stream.ReadTimeSpan(),
                TotalBreakTimePercent = stream.ReadDouble(),
                TotalMoveTime = stream.ReadTimeSpan(),
                TotalMoveTimePercent = stream.ReadDouble(),
                TotalStopTime = stream.ReadTimeSpan(),
                TotalStopTimePercent = stream.ReadDouble(),
                TotalTime = stream.ReadTimeSpan()
            };
        }

        private static CustomRmpReportUnitDay ReadDayReportV1(DeserializationStream stream)
        {
            // Object initializer assignments run in source order, which keeps these fourteen reads
            // in the same order as WriteDayReport.
            var report = new CustomRmpReportUnitDay
            {
                AverageSpeed = stream.ReadDouble(),
                MaximumSpeedKmh = stream.ReadDouble(),
                MinimumSpeedKmh = stream.ReadDouble(),
                BeginDateTime = stream.ReadDateTime(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Day = stream.ReadDateTime(),
                Duration = stream.ReadTimeSpan(),
                EndDateTime = stream.ReadDateTime(),
                EndDateTimeValue = stream.ReadDateTime(),
                IsWeekEnd = stream.ReadBoolean(),
                Mileage = stream.ReadDouble(),
                EngineIdleDuration = stream.ReadTimeSpan(),
                EngineActiveWorkDuration = stream.ReadTimeSpan(),
                FuelConsumptionEstimateL = stream.ReadDouble()
            };
            IReadOnlyList<CustomRmpReportUnitDayPeriod> periods;
            // This is the period version byte written from PeriodVersion, and it must be 1.
            if (stream.ReadByte() == 1)
            {
                periods = stream.ReadCollection(ReadReportPeriodV1);
            }
            else
            {
                throw new System.Runtime.Serialization.SerializationException();
            }

            // Periods is assigned after the initializer because its bytes follow all fourteen
            // scalar day fields in the stream.
            report.Periods = periods;

            return report;
        }

        /// <summary>
        /// Reads fourteen period fields in WriteReportPeriod's order. PeriodType is read with
        /// ReadByte, so the writer's Write(period.PeriodType) must emit exactly one byte.
        /// </summary>
        private static CustomRmpReportUnitDayPeriod ReadReportPeriodV1(DeserializationStream stream)
        {
            return new CustomRmpReportUnitDayPeriod
            {
                Address = stream.ReadString(),
                AverageSpeed = stream.ReadDouble(),
                BeginDateTime = stream.ReadDateTime(),
                Duration = stream.ReadTimeSpan(),
                EndDateTime = stream.ReadDateTime(),
                Mileage = stream.ReadDouble(),
                PeriodName = stream.ReadString(),
                PeriodType = stream.ReadByte(),
                EngineIdleDuration = stream.ReadTimeSpan(),
                EngineActiveWorkDuration = stream.ReadTimeSpan(),
                Latitude = stream.ReadDouble(),
                Longitude = stream.ReadDouble(),
                MaximumSpeedKmh = stream.ReadDouble(),
                MinimumSpeedKmh = stream.ReadDouble()
            };
        }
    }
}
