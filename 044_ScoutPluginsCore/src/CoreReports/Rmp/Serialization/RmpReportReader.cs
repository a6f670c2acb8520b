/*
 * Reads RMP reports and their settings back from a DeserializationStream, field by field, in the
 * exact order RmpReportWriter writes them. A report is a nullable wrapper around a nullable data
 * source. The data source starts with an Int32 version that picks between two layouts, where
 * version 2 adds latitude and longitude to each day period and two matching title strings. Header
 * and column collections are handed to CustomSerializer using readers held in fields. Settings
 * carry their own version, and only version 1 is accepted.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rmp.Serialization
{
    /// <summary>
    /// One instance serves four reader interfaces, so the same object can be registered as a reader
    /// for the concrete report, the IReport abstraction and both settings types.
    /// </summary>
    public class RmpReportReader : ICustomReader<RmpReport>, ICustomReader<IReport>, ICustomReader<IReportSettings>, ICustomReader<RmpReportSettings>
    {
        /// <summary>
        /// Routes the IReport read through the typed Read, so both entry points share the same null
        /// handling and layout.
        /// </summary>
        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }

        public RmpReport Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReport);
        }

        /// <summary>
        /// Both settings entry points use ReadSettings under the same nullable wrapper, so settings
        /// written through either settings writer interface read back the same way.
        /// </summary>
        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(this.ReadSettings);
        }

        RmpReportSettings ICustomReader<RmpReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(this.ReadSettings);
        }

        /// <summary>
        /// The data source is read as its own nullable value, so a report can come back holding a
        /// null DataSource.
        /// </summary>
        private RmpReport ReadReport(DeserializationStream stream)
        {
            return new RmpReport(stream.ReadNullableClass(ReadDataSource));
        }

        /// <summary>
        /// Reads the version first, then the header, columns, titles and unit array in that fixed
        /// order. For example, a stream starting with 2 is read with ReadTitlesV2 and
        /// ReadUnitReportV2, so each period takes 14 values; a stream starting with 1 uses the V1
        /// readers, and each period takes 12.
        /// </summary>
        private RmpReportDataSource ReadDataSource(DeserializationStream stream)
        {
            int version;
            version = stream.ReadInt32();

            // Only the exact value 2 selects the newer layout; the header and columns are read the
            // same way in both branches.
            if (version == 2)
            {
                var reportHeader = ReadReportHeaderV1(stream);
                var reportColumns = ReadReportColumnsV1(stream);
                var reportTitles = ReadTitlesV2(stream);
                var unitReportSummaries = stream.ReadArray(ReadUnitReportV2);

                return new RmpReportDataSource
                {
                    Header = reportHeader,
                    ReportColumns = reportColumns,
                    UnitReports = unitReportSummaries,
                    Titles = reportTitles
                };
            }
            else
            {
                // Every version other than 2, including 1, 0 or any higher number, falls through
                // to the V1 layout without an error, unlike ReadSettings, which throws on an
                // unknown version.
                var reportHeader = ReadReportHeaderV1(stream);
                var reportColumns = ReadReportColumnsV1(stream);
                var reportTitles = ReadTitlesV1(stream);
                var unitReportSummaries = stream.ReadArray(ReadUnitReportV1);

                return new RmpReportDataSource
                {
                    Header = reportHeader,
                    ReportColumns = reportColumns,
                    UnitReports = unitReportSummaries,
                    Titles = reportTitles
                };
            }
        }

        /// <summary>
        /// Header and column collections are delegated to CustomSerializer with the readers held in
        /// fields, so their own format rules apply and the report version is not passed to them.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        private ReportColumnCollection ReadReportColumnsV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Reads unit id, title, summary and the day array in this order; V1 and V2 differ only in
        /// which day reader is used, and both share ReadUnitSummaryV1.
        /// </summary>
        private static RmpReportUnit ReadUnitReportV1(DeserializationStream stream)
        {
            // Object initializer assignments run in textual order, so the order of these lines is
            // the wire order; swapping two lines would read each value into the other field.
            return new RmpReportUnit
            {
                UnitId = stream.ReadInt32(),
                UnitTitle = stream.ReadString(),
                Summary = ReadUnitSummaryV1(stream),
                DayReports = stream.ReadArray(ReadDayReportV1)
            };
        }

        private static RmpReportUnit ReadUnitReportV2(DeserializationStream stream)
        {
            return new RmpReportUnit
            {
                UnitId = stream.ReadInt32(),
                UnitTitle = stream.ReadString(),
                Summary = ReadUnitSummaryV1(stream),
                DayReports = stream.ReadArray(ReadDayReportV2)
            };
        }

        /// <summary>
        /// Reads twelve values per day, with the Periods array as the tenth, between Mileage and
        /// EngineIdleDuration, so the period records sit nested inside the day record rather than
        /// after it.
        /// </summary>
        private static RmpReportUnitDay ReadDayReportV1(DeserializationStream stream)
        {
            return new RmpReportUnitDay
            {
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Day = stream.ReadString(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                IsWeekEnd = stream.ReadBoolean(),
                Mileage = stream.ReadString(),
                Periods = stream.ReadArray(ReadReportPeriodV1),
                EngineIdleDuration = stream.ReadString(),
                EngineActiveWorkDuration = stream.ReadString(),
            };
        }

        /// <summary>
        /// Same twelve-value day layout as V1; only the period reader differs.
        /// </summary>
        private static RmpReportUnitDay ReadDayReportV2(DeserializationStream stream)
        {
            return new RmpReportUnitDay
            {
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Day = stream.ReadString(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                IsWeekEnd = stream.ReadBoolean(),
                Mileage = stream.ReadString(),
                Periods = stream.ReadArray(ReadReportPeriodV2),
                EngineIdleDuration = stream.ReadString(),
                EngineActiveWorkDuration = stream.ReadString(),
            };
        }

        /// <summary>
        /// Reads twelve values per period: nine strings, two DateTime values and one Int32,
        /// interleaved and ending with the two engine durations; Latitude and Longitude are left
        /// unassigned.
        /// </summary>
        private static RmpReportUnitDayPeriod ReadReportPeriodV1(DeserializationStream stream)
        {
            return new RmpReportUnitDayPeriod
            {
                Address = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                Mileage = stream.ReadString(),
                PeriodName = stream.ReadString(),
                PeriodTypeCode = stream.ReadInt32(),
                EngineIdleDuration = stream.ReadString(),
                EngineActiveWorkDuration = stream.ReadString(),
            };
        }

        /// <summary>
        /// Reads the same twelve values as ReadReportPeriodV1, then Latitude and Longitude as
        /// strings, fourteen in all, matching the order WriteReportPeriod uses.
        /// </summary>
        private static RmpReportUnitDayPeriod ReadReportPeriodV2(DeserializationStream stream)
        {
            return new RmpReportUnitDayPeriod
            {
                Address = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                Mileage = stream.ReadString(),
                PeriodName = stream.ReadString(),
                PeriodTypeCode = stream.ReadInt32(),
                EngineIdleDuration = stream.ReadString(),
                EngineActiveWorkDuration = stream.ReadString(),
                Latitude = stream.ReadString(),
                Longitude = stream.ReadString(),
            };
        }

        /// <summary>
        /// Reads twelve strings; both data source versions use this same summary layout.
        /// </summary>
        private static RmpReportUnitSummary ReadUnitSummaryV1(DeserializationStream stream)
        {
            return new RmpReportUnitSummary
            {
                AverageSpeed = stream.ReadString(),
                BreakMileage = stream.ReadString(),
                EngineIdleTime = stream.ReadString(),
                EngineActiveWorkTime = stream.ReadString(),
                EngineOnTime = stream.ReadString(),
                FuelSpentText = stream.ReadString(),
                MaxSpeed = stream.ReadString(),
                Mileage = stream.ReadString(),
                TotalBreakTime = stream.ReadString(),
                TotalMoveTime = stream.ReadString(),
                TotalStopTime = stream.ReadString(),
                TotalTime = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads 32 title strings, with UnitDayTooltip as the last one in this layout.
        /// </summary>
        private static RmpReportTitles ReadTitlesV1(DeserializationStream stream)
        {
            return new RmpReportTitles
            {
                ReportTitle = stream.ReadString(),
                SupportTitle = stream.ReadString(),
                UnitDayPeriodsHeader_Action = stream.ReadString(),
                UnitDayPeriodsHeader_Address = stream.ReadString(),
                UnitDayPeriodsHeader_AverageSpeed = stream.ReadString(),
                UnitDayPeriodsHeader_BeginDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_Duration = stream.ReadString(),
                UnitDayPeriodsHeader_EndDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_EngineActiveWorkDuration = stream.ReadString(),
                UnitDayPeriodsHeader_EngineIdleDuration = stream.ReadString(),
                UnitDayPeriodsHeader_Mileage = stream.ReadString(),
                UnitDayPeriodsHeader_Number = stream.ReadString(),
                UnitDayPeriodsHeader_Title = stream.ReadString(),
                UnitDayReportFooter_Total = stream.ReadString(),
                UnitReportData_Object = stream.ReadString(),
                UnitReportData_Period = stream.ReadString(),
                UnitReportData_Period_From = stream.ReadString(),
                UnitReportData_Period_To = stream.ReadString(),
                UnitReportData_User = stream.ReadString(),
                UnitReportSummary_AverageSpeed = stream.ReadString(),
                UnitReportSummary_BreakMileage = stream.ReadString(),
                UnitReportSummary_BreakTime = stream.ReadString(),
                UnitReportSummary_EngineActiveWorkTime = stream.ReadString(),
                UnitReportSummary_EngineIdleTime = stream.ReadString(),
                UnitReportSummary_EngineOnTime = stream.ReadString(),
                UnitReportSummary_FuelSpent = stream.ReadString(),
                UnitReportSummary_MaxSpeed = stream.ReadString(),
                UnitReportSummary_Mileage = stream.ReadString(),
                UnitReportSummary_MoveTime = stream.ReadString(),
                UnitReportSummary_TotalStopTime = stream.ReadString(),
                UnitReportSummary_TotalTime = stream.ReadString(),
                UnitDayTooltip = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads the same 32 strings as ReadTitlesV1, followed by the latitude and longitude
        /// headers, 34 in all.
        /// </summary>
        private static RmpReportTitles ReadTitlesV2(DeserializationStream stream)
        {
            return new RmpReportTitles
            {
                ReportTitle = stream.ReadString(),
                SupportTitle = stream.ReadString(),
                UnitDayPeriodsHeader_Action = stream.ReadString(),
                UnitDayPeriodsHeader_Address = stream.ReadString(),
                UnitDayPeriodsHeader_AverageSpeed = stream.ReadString(),
                UnitDayPeriodsHeader_BeginDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_Duration = stream.ReadString(),
                UnitDayPeriodsHeader_EndDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_EngineActiveWorkDuration = stream.ReadString(),
                UnitDayPeriodsHeader_EngineIdleDuration = stream.ReadString(),
                UnitDayPeriodsHeader_Mileage = stream.ReadString(),
                UnitDayPeriodsHeader_Number = stream.ReadString(),
                UnitDayPeriodsHeader_Title = stream.ReadString(),
                UnitDayReportFooter_Total = stream.ReadString(),
                UnitReportData_Object = stream.ReadString(),
                UnitReportData_Period = stream.ReadString(),
                UnitReportData_Period_From = stream.ReadString(),
                UnitReportData_Period_To = stream.ReadString(),
                UnitReportData_User = stream.ReadString(),
                UnitReportSummary_AverageSpeed = stream.ReadString(),
                UnitReportSummary_BreakMileage = stream.ReadString(),
                UnitReportSummary_BreakTime = stream.ReadString(),
                UnitReportSummary_EngineActiveWorkTime = stream.ReadString(),
                UnitReportSummary_EngineIdleTime = stream.ReadString(),
                UnitReportSummary_EngineOnTime = stream.ReadString(),
                UnitReportSummary_FuelSpent = stream.ReadString(),
                UnitReportSummary_MaxSpeed = stream.ReadString(),
                UnitReportSummary_Mileage = stream.ReadString(),
                UnitReportSummary_MoveTime = stream.ReadString(),
                UnitReportSummary_TotalStopTime = stream.ReadString(),
                UnitReportSummary_TotalTime = stream.ReadString(),
                UnitDayTooltip = stream.ReadString(),
                UnitDayPeriodsHeader_Latitude = stream.ReadString(),
                UnitDayPeriodsHeader_Longitude = stream.ReadString(),
            };
        }

        /// <summary>
        /// Has three outcomes: null when CanRead returns false, a V1 settings object when the
        /// version is 1, and a SerializationException for any other version.
        /// </summary>
        private RmpReportSettings ReadSettings(DeserializationStream stream)
        {
            if (!stream.CanRead())
            {
                return null;
            }

            var version = stream.ReadInt32();
            if (version == 1)
            {
                return ReadSettingsV1(stream);
            }

            throw new System.Runtime.Serialization.SerializationException();
        }

        /// <summary>
        /// The stored Int32 is cast straight to TimeFormat; a C# enum cast accepts any integer, so
        /// a number with no named member still yields a value rather than an error.
        /// </summary>
        private static RmpReportSettings ReadSettingsV1(DeserializationStream stream)
        {
            return new RmpReportSettings
            {
                TimeFormat = (TimeFormat)stream.ReadInt32(),
            };
        }

        /// <summary>
        /// Instance field initializers run before any method is called, so these readers exist even
        /// though they are declared last; one pair is reused for every read by this instance.
        /// </summary>
        private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
        private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();
    }
}
