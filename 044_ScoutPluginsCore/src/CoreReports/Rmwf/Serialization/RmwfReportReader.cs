/*
 * Rebuilds Rmwf report objects and Rmwf report settings from a DeserializationStream, with four
 * report format versions and three settings format versions. Each Read entry point passes a
 * version-aware callback to ReadNullableClassWithVersion. That callback, ReadReport or
 * ReadSettings, switches on the version byte to a dedicated chain of V1–V4 methods. A report is
 * read from the top down: header and column collection through two helper readers kept in fields,
 * then the titles block, then an array of units. Each unit holds a summary and an array of days,
 * and each day holds an array of periods. No field carries a tag, so the order of reads in each
 * method is the format itself and must match what the writer emits for that version.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.CoreReports.Rmwf.Serialization
{
    /// <summary>
    /// One instance serves four reader interfaces. The two report interfaces share one code path
    /// and the two settings interfaces share another, so bytes written for the concrete type can
    /// also be read through the interface type.
    /// </summary>
    public class RmwfReportReader : ICustomReader<RmwfReport>, ICustomReader<IReport>, ICustomReader<IReportSettings>, ICustomReader<RmwfReportSettings>
    {
        /// <summary>
        /// Explicit implementation, so a caller holding this object as ICustomReader&lt;IReport&gt;
        /// gets exactly what the public Read returns, upcast to IReport.
        /// </summary>
        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }

        /// <summary>
        /// Public entry for the concrete report type. ReadReport is the callback that receives the
        /// stored format version and picks the matching chain of per-version methods.
        /// </summary>
        public RmwfReport Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadReport);
        }

        /// <summary>
        /// Both settings interfaces route to ReadSettings, so the byte layout is the same whichever
        /// interface the serializer resolves this reader by.
        /// </summary>
        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadSettings);
        }

        /// <summary>
        /// Concrete-typed twin of the IReportSettings path. If the settings entry logic changes,
        /// keep the two in step, since they must accept the same bytes.
        /// </summary>
        RmwfReportSettings ICustomReader<RmwfReportSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadSettings);
        }

        #region Report

        /// <summary>
        /// Each version has its own full chain of methods down to the period level, even where they
        /// match an earlier version. Adding a format therefore means a new case here and a new set
        /// of VN methods.
        /// </summary>
        private RmwfReport ReadReport(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                // Version 1 is the base layout: no sensor fields, no interaction tag, and nothing
                // after the unit array.
                case 1: return ReadReportV1(stream);
                // Version 2 differs from version 1 only at the period level, where InteractionTag
                // follows PeriodTypeCode.
                case 2: return ReadReportV2(stream);
                // Version 3 adds sensor fields at four levels: two trailing values in the data
                // source, six titles, six summary values and one period value.
                case 3: return ReadReportV3(stream);
                // Version 4 keeps the version 3 layout and appends a byte array to each unit
                // summary.
                case 4: return ReadReportV4(stream);
                // Any other byte, for example 0 or 5, ends in a SerializationException whose
                // message includes the number, such as "Unknown RmwfReport format version: 5".
                default: throw new SerializationException("Unknown RmwfReport format version: " + version);
            }
        }

        /// <summary>
        /// The data source goes through ReadNullableClass, and its result is handed straight to the
        /// RmwfReport constructor. The report wrapper itself is created on every path that does not
        /// throw.
        /// </summary>
        private RmwfReport ReadReportV1(DeserializationStream stream)
        {
            return new RmwfReport(stream.ReadNullableClass(ReadDataSourceV1));
        }

        /// <summary>
        /// In the V1 data source layout, the header comes first, then the columns, then the titles,
        /// then the unit array. Nothing follows the array.
        /// </summary>
        private RmwfReportDataSource ReadDataSourceV1(DeserializationStream stream)
        {
            // The locals fix the read order explicitly before the object is built. Swapping these
            // statements would misread every later byte.
            ScoutReportHeader header = ReadReportHeaderV1(stream);
            // Column bytes are interpreted by the helper reader in _reportColumnsReader, not by
            // this class.
            ReportColumnCollection reportColumns = ReadReportColumnsV1(stream);
            RmwfReportTitles titles = ReadTitlesV1(stream);
            // ReadArray is given ReadUnitReportV1 as the per-element reader, so each unit is
            // consumed in full, days and periods included, before the next unit starts.
            RmwfReportUnit[] units = stream.ReadArray(ReadUnitReportV1);

            return new RmwfReportDataSource
            {
                Header = header,
                ReportColumns = reportColumns,
                UnitReports = units,
                Titles = titles
            };
        }

        /// <summary>
        /// All four versions call this identically. The header is decoded by the shared
        /// CustomSerializer using the reader kept in _reportHeaderReader, so this class's version
        /// byte does not shape the header bytes.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// All four versions read the column collection the same way, through the shared serializer
        /// and _reportColumnsReader.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV1(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Titles are a flat run of 50 strings with no count or tags. C# evaluates
        /// object-initializer assignments in textual order, so the order of these lines is the wire
        /// order and must match the writer.
        /// </summary>
        private RmwfReportTitles ReadTitlesV1(DeserializationStream stream)
        {
            // This block is identical to the V2 titles. Versions 3 and 4 append six more strings
            // after UnitDayTooltip.
            return new RmwfReportTitles
            {
                ReportTitle = stream.ReadString(),
                SupportTitle = stream.ReadString(),
                UnitDayPeriodsHeader_Action = stream.ReadString(),
                UnitDayPeriodsHeader_Address = stream.ReadString(),
                UnitDayPeriodsHeader_AverageSpeed = stream.ReadString(),
                UnitDayPeriodsHeader_Begin = stream.ReadString(),
                UnitDayPeriodsHeader_BeginDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_Duration = stream.ReadString(),
                UnitDayPeriodsHeader_End = stream.ReadString(),
                UnitDayPeriodsHeader_EndDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_EngineActiveWorkDuration = stream.ReadString(),
                UnitDayPeriodsHeader_EngineIdleDuration = stream.ReadString(),
                UnitDayPeriodsHeader_FinalFuel = stream.ReadString(),
                UnitDayPeriodsHeader_FuelChange = stream.ReadString(),
                UnitDayPeriodsHeader_InitialFuel = stream.ReadString(),
                UnitDayPeriodsHeader_Mileage = stream.ReadString(),
                UnitDayPeriodsHeader_Number = stream.ReadString(),
                UnitDayPeriodsHeader_Title = stream.ReadString(),
                UnitDayReportFooter_Total = stream.ReadString(),
                UnitReportData_Object = stream.ReadString(),
                UnitReportData_Period = stream.ReadString(),
                UnitReportData_Period_From = stream.ReadString(),
                UnitReportData_Period_To = stream.ReadString(),
                UnitReportData_Sensor = stream.ReadString(),
                UnitReportSummary_AverageFuelConsumptionLp100km = stream.ReadString(),
                UnitReportSummary_AverageFuelConsumptionLph = stream.ReadString(),
                UnitReportSummary_AverageSpeed = stream.ReadString(),
                UnitReportSummary_BreakMileage = stream.ReadString(),
                UnitReportSummary_BreakTime = stream.ReadString(),
                UnitReportSummary_CalculatedFuelConsumptionL = stream.ReadString(),
                UnitReportSummary_DefuelingCount = stream.ReadString(),
                UnitReportSummary_DefuelingVolumeL = stream.ReadString(),
                UnitReportSummary_EngineActiveWorkTime = stream.ReadString(),
                UnitReportSummary_EngineIdleTime = stream.ReadString(),
                UnitReportSummary_EngineOnTime = stream.ReadString(),
                UnitReportSummary_FinalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_FuelingCount = stream.ReadString(),
                UnitReportSummary_FuelingVolumeL = stream.ReadString(),
                UnitReportSummary_FuelSpent = stream.ReadString(),
                UnitReportSummary_InitialFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MaximalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MaxSpeed = stream.ReadString(),
                UnitReportSummary_Mileage = stream.ReadString(),
                UnitReportSummary_MinimalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MoveTime = stream.ReadString(),
                UnitReportSummary_Title = stream.ReadString(),
                UnitReportSummary_TotalMileage = stream.ReadString(),
                UnitReportSummary_TotalStopTime = stream.ReadString(),
                UnitReportSummary_TotalTime = stream.ReadString(),
                UnitDayTooltip = stream.ReadString()
            };
        }

        /// <summary>
        /// A unit is stored as an Int32 id, then two strings, then its summary inline with no null
        /// wrapper, then the array of day reports.
        /// </summary>
        private RmwfReportUnit ReadUnitReportV1(DeserializationStream stream)
        {
            return new RmwfReportUnit
            {
                UnitId = stream.ReadInt32(),
                UnitTitle = stream.ReadString(),
                UnitSensors = stream.ReadString(),
                Summary = ReadUnitSummaryV1(stream),
                DayReports = stream.ReadArray(ReadDayReportV1)
            };
        }

        /// <summary>
        /// A day stores most values as display strings. The begin and end times appear twice: once
        /// as a string and once as a DateTime read right after it. The IsWeekEnd flag and the
        /// period array come last.
        /// </summary>
        private static RmwfReportUnitDay ReadDayReportV1(DeserializationStream stream)
        {
            // In this initializer, strings, DateTimes and a Boolean are interleaved in a fixed
            // order. Moving IsWeekEnd or either DateTime line would shift every later field.
            return new RmwfReportUnitDay
            {
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Day = stream.ReadString(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                EngineActiveWorkDuration = stream.ReadString(),
                EngineIdleDuration = stream.ReadString(),
                FinalFuelLevel = stream.ReadString(),
                FuelChange = stream.ReadString(),
                InitialFuelLevel = stream.ReadString(),
                IsWeekEnd = stream.ReadBoolean(),
                Mileage = stream.ReadString(),
                Periods = stream.ReadArray(ReadReportPeriodV1)
            };
        }

        /// <summary>
        /// A V1 period is 12 strings and two DateTimes, ending with PeriodTypeCode as an Int32. V2
        /// and later append further strings after that code.
        /// </summary>
        private static RmwfReportUnitDayPeriod ReadReportPeriodV1(DeserializationStream stream)
        {
            // The assignment order here is the byte order. PeriodTypeCode is the only integer and
            // is read as a full Int32.
            return new RmwfReportUnitDayPeriod
            {
                Address = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                EngineActiveWorkDuration = stream.ReadString(),
                EngineIdleDuration = stream.ReadString(),
                FinalFuelLevel = stream.ReadString(),
                FuelChange = stream.ReadString(),
                InitialFuelLevel = stream.ReadString(),
                Mileage = stream.ReadString(),
                PeriodName = stream.ReadString(),
                PeriodTypeCode = stream.ReadInt32()
            };
        }

        /// <summary>
        /// The V1 summary is 24 strings. Their order does not match the summary entries in the
        /// titles block; for example, TotalBreakTime comes late here while BreakTime sits early in
        /// the titles. Each list must therefore follow its own writer.
        /// </summary>
        private static RmwfReportUnitSummary ReadUnitSummaryV1(DeserializationStream stream)
        {
            // Counts, volumes and times are all held as preformatted strings, so no numeric
            // parsing happens while reading.
            return new RmwfReportUnitSummary
            {
                AverageFuelConsumptionLp100km = stream.ReadString(),
                AverageFuelConsumptionLph = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                BreakMileage = stream.ReadString(),
                DefuelingsCount = stream.ReadString(),
                DefuelingsVolume = stream.ReadString(),
                EngineActiveWorkTime = stream.ReadString(),
                EngineIdleTime = stream.ReadString(),
                EngineOnTime = stream.ReadString(),
                FinalVolume = stream.ReadString(),
                FuelConsumptionEstimateL = stream.ReadString(),
                FuelingsCount = stream.ReadString(),
                FuelingsVolume = stream.ReadString(),
                FuelSpent = stream.ReadString(),
                InitialVolume = stream.ReadString(),
                MaxSpeed = stream.ReadString(),
                MaxVolume = stream.ReadString(),
                Mileage = stream.ReadString(),
                MinVolume = stream.ReadString(),
                TotalBreakTime = stream.ReadString(),
                TotalMoveTime = stream.ReadString(),
                TotalMileage = stream.ReadString(),
                TotalStopTime = stream.ReadString(),
                TotalTime = stream.ReadString()
            };
        }

        /// <summary>
        /// Same wrapper as version 1, pointing at the V2 data source chain.
        /// </summary>
        private RmwfReport ReadReportV2(DeserializationStream stream)
        {
            return new RmwfReport(stream.ReadNullableClass(ReadDataSourceV2));
        }

        /// <summary>
        /// The V2 data source has the same shape as V1: header, columns, titles, units, with no
        /// trailing fields.
        /// </summary>
        private RmwfReportDataSource ReadDataSourceV2(DeserializationStream stream)
        {
            // Header, columns and titles are read before the unit array, exactly as in V1.
            ScoutReportHeader header = ReadReportHeaderV2(stream);
            ReportColumnCollection reportColumns = ReadReportColumnsV2(stream);
            RmwfReportTitles titles = ReadTitlesV2(stream);
            // Units are read with the V2 unit reader, which leads to V2 periods carrying
            // InteractionTag.
            RmwfReportUnit[] units = stream.ReadArray(ReadUnitReportV2);

            return new RmwfReportDataSource
            {
                Header = header,
                ReportColumns = reportColumns,
                UnitReports = units,
                Titles = titles
            };
        }

        /// <summary>
        /// Same delegation as ReadReportHeaderV1. The header bytes do not vary with this reader's
        /// format version.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Same delegation as ReadReportColumnsV1.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Same 50 strings in the same order as V1. Version 2 left the titles block unchanged.
        /// </summary>
        private RmwfReportTitles ReadTitlesV2(DeserializationStream stream)
        {
            return new RmwfReportTitles
            {
                ReportTitle = stream.ReadString(),
                SupportTitle = stream.ReadString(),
                UnitDayPeriodsHeader_Action = stream.ReadString(),
                UnitDayPeriodsHeader_Address = stream.ReadString(),
                UnitDayPeriodsHeader_AverageSpeed = stream.ReadString(),
                UnitDayPeriodsHeader_Begin = stream.ReadString(),
                UnitDayPeriodsHeader_BeginDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_Duration = stream.ReadString(),
                UnitDayPeriodsHeader_End = stream.ReadString(),
                UnitDayPeriodsHeader_EndDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_EngineActiveWorkDuration = stream.ReadString(),
                UnitDayPeriodsHeader_EngineIdleDuration = stream.ReadString(),
                UnitDayPeriodsHeader_FinalFuel = stream.ReadString(),
                UnitDayPeriodsHeader_FuelChange = stream.ReadString(),
                UnitDayPeriodsHeader_InitialFuel = stream.ReadString(),
                UnitDayPeriodsHeader_Mileage = stream.ReadString(),
                UnitDayPeriodsHeader_Number = stream.ReadString(),
                UnitDayPeriodsHeader_Title = stream.ReadString(),
                UnitDayReportFooter_Total = stream.ReadString(),
                UnitReportData_Object = stream.ReadString(),
                UnitReportData_Period = stream.ReadString(),
                UnitReportData_Period_From = stream.ReadString(),
                UnitReportData_Period_To = stream.ReadString(),
                UnitReportData_Sensor = stream.ReadString(),
                UnitReportSummary_AverageFuelConsumptionLp100km = stream.ReadString(),
                UnitReportSummary_AverageFuelConsumptionLph = stream.ReadString(),
                UnitReportSummary_AverageSpeed = stream.ReadString(),
                UnitReportSummary_BreakMileage = stream.ReadString(),
                UnitReportSummary_BreakTime = stream.ReadString(),
                UnitReportSummary_CalculatedFuelConsumptionL = stream.ReadString(),
                UnitReportSummary_DefuelingCount = stream.ReadString(),
                UnitReportSummary_DefuelingVolumeL = stream.ReadString(),
                UnitReportSummary_EngineActiveWorkTime = stream.ReadString(),
                UnitReportSummary_EngineIdleTime = stream.ReadString(),
                UnitReportSummary_EngineOnTime = stream.ReadString(),
                UnitReportSummary_FinalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_FuelingCount = stream.ReadString(),
                UnitReportSummary_FuelingVolumeL = stream.ReadString(),
                UnitReportSummary_FuelSpent = stream.ReadString(),
                UnitReportSummary_InitialFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MaximalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MaxSpeed = stream.ReadString(),
                UnitReportSummary_Mileage = stream.ReadString(),
                UnitReportSummary_MinimalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MoveTime = stream.ReadString(),
                UnitReportSummary_Title = stream.ReadString(),
                UnitReportSummary_TotalMileage = stream.ReadString(),
                UnitReportSummary_TotalStopTime = stream.ReadString(),
                UnitReportSummary_TotalTime = stream.ReadString(),
                UnitDayTooltip = stream.ReadString()
            };
        }

        /// <summary>
        /// Same unit layout as V1, but it reads V2 summaries and days.
        /// </summary>
        private RmwfReportUnit ReadUnitReportV2(DeserializationStream stream)
        {
            return new RmwfReportUnit
            {
                UnitId = stream.ReadInt32(),
                UnitTitle = stream.ReadString(),
                UnitSensors = stream.ReadString(),
                Summary = ReadUnitSummaryV2(stream),
                DayReports = stream.ReadArray(ReadDayReportV2)
            };
        }

        /// <summary>
        /// The day layout is unchanged from V1. Only the period reader it passes to ReadArray
        /// differs.
        /// </summary>
        private static RmwfReportUnitDay ReadDayReportV2(DeserializationStream stream)
        {
            return new RmwfReportUnitDay
            {
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Day = stream.ReadString(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                EngineActiveWorkDuration = stream.ReadString(),
                EngineIdleDuration = stream.ReadString(),
                FinalFuelLevel = stream.ReadString(),
                FuelChange = stream.ReadString(),
                InitialFuelLevel = stream.ReadString(),
                IsWeekEnd = stream.ReadBoolean(),
                Mileage = stream.ReadString(),
                Periods = stream.ReadArray(ReadReportPeriodV2)
            };
        }

        /// <summary>
        /// The only V2 layout change sits here: InteractionTag is one extra string read after
        /// PeriodTypeCode.
        /// </summary>
        private static RmwfReportUnitDayPeriod ReadReportPeriodV2(DeserializationStream stream)
        {
            // InteractionTag must stay last. It was appended after the V1 fields, so every earlier
            // field keeps its V1 position.
            return new RmwfReportUnitDayPeriod
            {
                Address = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                EngineActiveWorkDuration = stream.ReadString(),
                EngineIdleDuration = stream.ReadString(),
                FinalFuelLevel = stream.ReadString(),
                FuelChange = stream.ReadString(),
                InitialFuelLevel = stream.ReadString(),
                Mileage = stream.ReadString(),
                PeriodName = stream.ReadString(),
                PeriodTypeCode = stream.ReadInt32(),
                InteractionTag = stream.ReadString()
            };
        }

        /// <summary>
        /// Same 24 strings as the V1 summary.
        /// </summary>
        private static RmwfReportUnitSummary ReadUnitSummaryV2(DeserializationStream stream)
        {
            return new RmwfReportUnitSummary
            {
                AverageFuelConsumptionLp100km = stream.ReadString(),
                AverageFuelConsumptionLph = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                BreakMileage = stream.ReadString(),
                DefuelingsCount = stream.ReadString(),
                DefuelingsVolume = stream.ReadString(),
                EngineActiveWorkTime = stream.ReadString(),
                EngineIdleTime = stream.ReadString(),
                EngineOnTime = stream.ReadString(),
                FinalVolume = stream.ReadString(),
                FuelConsumptionEstimateL = stream.ReadString(),
                FuelingsCount = stream.ReadString(),
                FuelingsVolume = stream.ReadString(),
                FuelSpent = stream.ReadString(),
                InitialVolume = stream.ReadString(),
                MaxSpeed = stream.ReadString(),
                MaxVolume = stream.ReadString(),
                Mileage = stream.ReadString(),
                MinVolume = stream.ReadString(),
                TotalBreakTime = stream.ReadString(),
                TotalMoveTime = stream.ReadString(),
                TotalMileage = stream.ReadString(),
                TotalStopTime = stream.ReadString(),
                TotalTime = stream.ReadString()
            };
        }

        /// <summary>
        /// Same wrapper as earlier versions, pointing at the V3 data source chain.
        /// </summary>
        private RmwfReport ReadReportV3(DeserializationStream stream)
        {
            return new RmwfReport(stream.ReadNullableClass(ReadDataSourceV3));
        }

        /// <summary>
        /// From V3 on, the data source ends with two extra fields after the unit array: a Boolean
        /// and then a string.
        /// </summary>
        private RmwfReportDataSource ReadDataSourceV3(DeserializationStream stream)
        {
            ScoutReportHeader header = ReadReportHeaderV3(stream);
            ReportColumnCollection reportColumns = ReadReportColumnsV3(stream);
            RmwfReportTitles titles = ReadTitlesV3(stream);
            // The unit array must be read in full before NeedShowGraph and SensorColumnName can be
            // reached. These two values sit after all unit, day and period data.
            RmwfReportUnit[] units = stream.ReadArray(ReadUnitReportV3);
            // The Boolean is read first and the string second. Swapping these reads would read the
            // flag's byte as part of a string.
            var needShowGraph = stream.ReadBoolean();
            var sensorColumnName = stream.ReadString();

            return new RmwfReportDataSource
            {
                Header = header,
                ReportColumns = reportColumns,
                UnitReports = units,
                Titles = titles,
                NeedShowGraph = needShowGraph,
                SensorColumnName = sensorColumnName
            };
        }

        /// <summary>
        /// Same delegation as the earlier header readers.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV3(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Same delegation as the earlier column readers.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV3(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Same unit layout as before, but it reads V3 summaries and days.
        /// </summary>
        private RmwfReportUnit ReadUnitReportV3(DeserializationStream stream)
        {
            return new RmwfReportUnit
            {
                UnitId = stream.ReadInt32(),
                UnitTitle = stream.ReadString(),
                UnitSensors = stream.ReadString(),
                Summary = ReadUnitSummaryV3(stream),
                DayReports = stream.ReadArray(ReadDayReportV3)
            };
        }

        /// <summary>
        /// The day layout is unchanged since V1. It passes the V3 period reader to ReadArray.
        /// </summary>
        private static RmwfReportUnitDay ReadDayReportV3(DeserializationStream stream)
        {
            return new RmwfReportUnitDay
            {
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Day = stream.ReadString(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                EngineActiveWorkDuration = stream.ReadString(),
                EngineIdleDuration = stream.ReadString(),
                FinalFuelLevel = stream.ReadString(),
                FuelChange = stream.ReadString(),
                InitialFuelLevel = stream.ReadString(),
                IsWeekEnd = stream.ReadBoolean(),
                Mileage = stream.ReadString(),
                Periods = stream.ReadArray(ReadReportPeriodV3)
            };
        }

        /// <summary>
        /// A V3 period is the V2 period plus SensorValue, one more string after InteractionTag.
        /// </summary>
        private static RmwfReportUnitDayPeriod ReadReportPeriodV3(DeserializationStream stream)
        {
            // The order is V1 fields, then InteractionTag, then SensorValue. The two strings
            // appended since V1 keep their arrival order.
            return new RmwfReportUnitDayPeriod
            {
                Address = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                EngineActiveWorkDuration = stream.ReadString(),
                EngineIdleDuration = stream.ReadString(),
                FinalFuelLevel = stream.ReadString(),
                FuelChange = stream.ReadString(),
                InitialFuelLevel = stream.ReadString(),
                Mileage = stream.ReadString(),
                PeriodName = stream.ReadString(),
                PeriodTypeCode = stream.ReadInt32(),
                InteractionTag = stream.ReadString(),
                SensorValue = stream.ReadString()
            };
        }

        /// <summary>
        /// A V3 summary is the 24 V1 strings followed by six sensor strings, 30 in all.
        /// </summary>
        private static RmwfReportUnitSummary ReadUnitSummaryV3(DeserializationStream stream)
        {
            // The six sensor values come in this order: start, end, average, median, minimum,
            // maximum. They are appended after TotalTime, so the first 24 positions match V1.
            return new RmwfReportUnitSummary
            {
                AverageFuelConsumptionLp100km = stream.ReadString(),
                AverageFuelConsumptionLph = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                BreakMileage = stream.ReadString(),
                DefuelingsCount = stream.ReadString(),
                DefuelingsVolume = stream.ReadString(),
                EngineActiveWorkTime = stream.ReadString(),
                EngineIdleTime = stream.ReadString(),
                EngineOnTime = stream.ReadString(),
                FinalVolume = stream.ReadString(),
                FuelConsumptionEstimateL = stream.ReadString(),
                FuelingsCount = stream.ReadString(),
                FuelingsVolume = stream.ReadString(),
                FuelSpent = stream.ReadString(),
                InitialVolume = stream.ReadString(),
                MaxSpeed = stream.ReadString(),
                MaxVolume = stream.ReadString(),
                Mileage = stream.ReadString(),
                MinVolume = stream.ReadString(),
                TotalBreakTime = stream.ReadString(),
                TotalMoveTime = stream.ReadString(),
                TotalMileage = stream.ReadString(),
                TotalStopTime = stream.ReadString(),
                TotalTime = stream.ReadString(),
                SensorStartValue = stream.ReadString(),
                SensorEndValue = stream.ReadString(),
                SensorAvgValue = stream.ReadString(),
                SensorMedianValue = stream.ReadString(),
                SensorMinValue = stream.ReadString(),
                SensorMaxValue = stream.ReadString()
            };
        }

        /// <summary>
        /// V3 titles are the 50 V1 strings plus six sensor titles, 56 in all.
        /// </summary>
        private static RmwfReportTitles ReadTitlesV3(DeserializationStream stream)
        {
            // The six sensor titles follow UnitDayTooltip rather than sitting next to the other
            // UnitReportSummary entries. Their place in this list reflects the wire order, not any
            // grouping by name.
            return new RmwfReportTitles
            {
                ReportTitle = stream.ReadString(),
                SupportTitle = stream.ReadString(),
                UnitDayPeriodsHeader_Action = stream.ReadString(),
                UnitDayPeriodsHeader_Address = stream.ReadString(),
                UnitDayPeriodsHeader_AverageSpeed = stream.ReadString(),
                UnitDayPeriodsHeader_Begin = stream.ReadString(),
                UnitDayPeriodsHeader_BeginDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_Duration = stream.ReadString(),
                UnitDayPeriodsHeader_End = stream.ReadString(),
                UnitDayPeriodsHeader_EndDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_EngineActiveWorkDuration = stream.ReadString(),
                UnitDayPeriodsHeader_EngineIdleDuration = stream.ReadString(),
                UnitDayPeriodsHeader_FinalFuel = stream.ReadString(),
                UnitDayPeriodsHeader_FuelChange = stream.ReadString(),
                UnitDayPeriodsHeader_InitialFuel = stream.ReadString(),
                UnitDayPeriodsHeader_Mileage = stream.ReadString(),
                UnitDayPeriodsHeader_Number = stream.ReadString(),
                UnitDayPeriodsHeader_Title = stream.ReadString(),
                UnitDayReportFooter_Total = stream.ReadString(),
                UnitReportData_Object = stream.ReadString(),
                UnitReportData_Period = stream.ReadString(),
                UnitReportData_Period_From = stream.ReadString(),
                UnitReportData_Period_To = stream.ReadString(),
                UnitReportData_Sensor = stream.ReadString(),
                UnitReportSummary_AverageFuelConsumptionLp100km = stream.ReadString(),
                UnitReportSummary_AverageFuelConsumptionLph = stream.ReadString(),
                UnitReportSummary_AverageSpeed = stream.ReadString(),
                UnitReportSummary_BreakMileage = stream.ReadString(),
                UnitReportSummary_BreakTime = stream.ReadString(),
                UnitReportSummary_CalculatedFuelConsumptionL = stream.ReadString(),
                UnitReportSummary_DefuelingCount = stream.ReadString(),
                UnitReportSummary_DefuelingVolumeL = stream.ReadString(),
                UnitReportSummary_EngineActiveWorkTime = stream.ReadString(),
                UnitReportSummary_EngineIdleTime = stream.ReadString(),
                UnitReportSummary_EngineOnTime = stream.ReadString(),
                UnitReportSummary_FinalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_FuelingCount = stream.ReadString(),
                UnitReportSummary_FuelingVolumeL = stream.ReadString(),
                UnitReportSummary_FuelSpent = stream.ReadString(),
                UnitReportSummary_InitialFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MaximalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MaxSpeed = stream.ReadString(),
                UnitReportSummary_Mileage = stream.ReadString(),
                UnitReportSummary_MinimalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MoveTime = stream.ReadString(),
                UnitReportSummary_Title = stream.ReadString(),
                UnitReportSummary_TotalMileage = stream.ReadString(),
                UnitReportSummary_TotalStopTime = stream.ReadString(),
                UnitReportSummary_TotalTime = stream.ReadString(),
                UnitDayTooltip = stream.ReadString(),
                UnitReportSummary_SensorStartValue = stream.ReadString(),
                UnitReportSummary_SensorEndValue = stream.ReadString(),
                UnitReportSummary_SensorAvgValue = stream.ReadString(),
                UnitReportSummary_SensorMedianValue = stream.ReadString(),
                UnitReportSummary_SensorMinValue = stream.ReadString(),
                UnitReportSummary_SensorMaxValue = stream.ReadString()
            };
        }

        /// <summary>
        /// Same wrapper as earlier versions, pointing at the V4 data source chain.
        /// </summary>
        private RmwfReport ReadReportV4(DeserializationStream stream)
        {
            return new RmwfReport(stream.ReadNullableClass(ReadDataSourceV4));
        }

        /// <summary>
        /// The V4 data source layout is identical to V3, including the trailing NeedShowGraph and
        /// SensorColumnName. The only V4 change is deeper, in the unit summary.
        /// </summary>
        private RmwfReportDataSource ReadDataSourceV4(DeserializationStream stream)
        {
            ScoutReportHeader header = ReadReportHeaderV4(stream);
            ReportColumnCollection reportColumns = ReadReportColumnsV4(stream);
            RmwfReportTitles titles = ReadTitlesV4(stream);
            // The unit array is consumed before the two trailing fields, as in V3.
            RmwfReportUnit[] units = stream.ReadArray(ReadUnitReportV4);
            // The flag is read before the column name, matching the V3 order.
            var needShowGraph = stream.ReadBoolean();
            var sensorColumnName = stream.ReadString();

            return new RmwfReportDataSource
            {
                Header = header,
                ReportColumns = reportColumns,
                UnitReports = units,
                Titles = titles,
                NeedShowGraph = needShowGraph,
                SensorColumnName = sensorColumnName
            };
        }

        /// <summary>
        /// Same delegation as the earlier header readers.
        /// </summary>
        private ScoutReportHeader ReadReportHeaderV4(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        /// <summary>
        /// Same delegation as the earlier column readers.
        /// </summary>
        private ReportColumnCollection ReadReportColumnsV4(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Same unit layout as before, but it reads V4 summaries and days.
        /// </summary>
        private RmwfReportUnit ReadUnitReportV4(DeserializationStream stream)
        {
            return new RmwfReportUnit
            {
                UnitId = stream.ReadInt32(),
                UnitTitle = stream.ReadString(),
                UnitSensors = stream.ReadString(),
                Summary = ReadUnitSummaryV4(stream),
                DayReports = stream.ReadArray(ReadDayReportV4)
            };
        }

        /// <summary>
        /// The day layout is unchanged since V1. It passes the V4 period reader to ReadArray.
        /// </summary>
        private static RmwfReportUnitDay ReadDayReportV4(DeserializationStream stream)
        {
            return new RmwfReportUnitDay
            {
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Day = stream.ReadString(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                EngineActiveWorkDuration = stream.ReadString(),
                EngineIdleDuration = stream.ReadString(),
                FinalFuelLevel = stream.ReadString(),
                FuelChange = stream.ReadString(),
                InitialFuelLevel = stream.ReadString(),
                IsWeekEnd = stream.ReadBoolean(),
                Mileage = stream.ReadString(),
                Periods = stream.ReadArray(ReadReportPeriodV4)
            };
        }

        /// <summary>
        /// The V4 period layout is identical to V3, ending with InteractionTag and then
        /// SensorValue.
        /// </summary>
        private static RmwfReportUnitDayPeriod ReadReportPeriodV4(DeserializationStream stream)
        {
            return new RmwfReportUnitDayPeriod
            {
                Address = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                BeginDateTime = stream.ReadString(),
                BeginDateTimeValue = stream.ReadDateTime(),
                Duration = stream.ReadString(),
                EndDateTime = stream.ReadString(),
                EndDateTimeValue = stream.ReadDateTime(),
                EngineActiveWorkDuration = stream.ReadString(),
                EngineIdleDuration = stream.ReadString(),
                FinalFuelLevel = stream.ReadString(),
                FuelChange = stream.ReadString(),
                InitialFuelLevel = stream.ReadString(),
                Mileage = stream.ReadString(),
                PeriodName = stream.ReadString(),
                PeriodTypeCode = stream.ReadInt32(),
                InteractionTag = stream.ReadString(),
                SensorValue = stream.ReadString()
            };
        }

        /// <summary>
        /// A V4 summary is the 30 V3 strings followed by ImageBytes. This is the only field that
        /// distinguishes version 4 from version 3.
        /// </summary>
        private static RmwfReportUnitSummary ReadUnitSummaryV4(DeserializationStream stream)
        {
            // The first 30 assignments mirror ReadUnitSummaryV3 exactly. Only the final line is
            // new.
            return new RmwfReportUnitSummary
            {
                AverageFuelConsumptionLp100km = stream.ReadString(),
                AverageFuelConsumptionLph = stream.ReadString(),
                AverageSpeed = stream.ReadString(),
                BreakMileage = stream.ReadString(),
                DefuelingsCount = stream.ReadString(),
                DefuelingsVolume = stream.ReadString(),
                EngineActiveWorkTime = stream.ReadString(),
                EngineIdleTime = stream.ReadString(),
                EngineOnTime = stream.ReadString(),
                FinalVolume = stream.ReadString(),
                FuelConsumptionEstimateL = stream.ReadString(),
                FuelingsCount = stream.ReadString(),
                FuelingsVolume = stream.ReadString(),
                FuelSpent = stream.ReadString(),
                InitialVolume = stream.ReadString(),
                MaxSpeed = stream.ReadString(),
                MaxVolume = stream.ReadString(),
                Mileage = stream.ReadString(),
                MinVolume = stream.ReadString(),
                TotalBreakTime = stream.ReadString(),
                TotalMoveTime = stream.ReadString(),
                TotalMileage = stream.ReadString(),
                TotalStopTime = stream.ReadString(),
                TotalTime = stream.ReadString(),
                SensorStartValue = stream.ReadString(),
                SensorEndValue = stream.ReadString(),
                SensorAvgValue = stream.ReadString(),
                SensorMedianValue = stream.ReadString(),
                SensorMinValue = stream.ReadString(),
                SensorMaxValue = stream.ReadString(),
                ImageBytes = stream.ReadArray(s => s.ReadByte())
            };
        }

        /// <summary>
        /// V4 titles are identical to V3: 56 strings, with the six sensor titles after
        /// UnitDayTooltip.
        /// </summary>
        private static RmwfReportTitles ReadTitlesV4(DeserializationStream stream)
        {
            return new RmwfReportTitles
            {
                ReportTitle = stream.ReadString(),
                SupportTitle = stream.ReadString(),
                UnitDayPeriodsHeader_Action = stream.ReadString(),
                UnitDayPeriodsHeader_Address = stream.ReadString(),
                UnitDayPeriodsHeader_AverageSpeed = stream.ReadString(),
                UnitDayPeriodsHeader_Begin = stream.ReadString(),
                UnitDayPeriodsHeader_BeginDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_Duration = stream.ReadString(),
                UnitDayPeriodsHeader_End = stream.ReadString(),
                UnitDayPeriodsHeader_EndDateTime = stream.ReadString(),
                UnitDayPeriodsHeader_EngineActiveWorkDuration = stream.ReadString(),
                UnitDayPeriodsHeader_EngineIdleDuration = stream.ReadString(),
                UnitDayPeriodsHeader_FinalFuel = stream.ReadString(),
                UnitDayPeriodsHeader_FuelChange = stream.ReadString(),
                UnitDayPeriodsHeader_InitialFuel = stream.ReadString(),
                UnitDayPeriodsHeader_Mileage = stream.ReadString(),
                UnitDayPeriodsHeader_Number = stream.ReadString(),
                UnitDayPeriodsHeader_Title = stream.ReadString(),
                UnitDayReportFooter_Total = stream.ReadString(),
                UnitReportData_Object = stream.ReadString(),
                UnitReportData_Period = stream.ReadString(),
                UnitReportData_Period_From = stream.ReadString(),
                UnitReportData_Period_To = stream.ReadString(),
                UnitReportData_Sensor = stream.ReadString(),
                UnitReportSummary_AverageFuelConsumptionLp100km = stream.ReadString(),
                UnitReportSummary_AverageFuelConsumptionLph = stream.ReadString(),
                UnitReportSummary_AverageSpeed = stream.ReadString(),
                UnitReportSummary_BreakMileage = stream.ReadString(),
                UnitReportSummary_BreakTime = stream.ReadString(),
                UnitReportSummary_CalculatedFuelConsumptionL = stream.ReadString(),
                UnitReportSummary_DefuelingCount = stream.ReadString(),
                UnitReportSummary_DefuelingVolumeL = stream.ReadString(),
                UnitReportSummary_EngineActiveWorkTime = stream.ReadString(),
                UnitReportSummary_EngineIdleTime = stream.ReadString(),
                UnitReportSummary_EngineOnTime = stream.ReadString(),
                UnitReportSummary_FinalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_FuelingCount = stream.ReadString(),
                UnitReportSummary_FuelingVolumeL = stream.ReadString(),
                UnitReportSummary_FuelSpent = stream.ReadString(),
                UnitReportSummary_InitialFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MaximalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MaxSpeed = stream.ReadString(),
                UnitReportSummary_Mileage = stream.ReadString(),
                UnitReportSummary_MinimalFuelVolumeL = stream.ReadString(),
                UnitReportSummary_MoveTime = stream.ReadString(),
                UnitReportSummary_Title = stream.ReadString(),
                UnitReportSummary_TotalMileage = stream.ReadString(),
                UnitReportSummary_TotalStopTime = stream.ReadString(),
                UnitReportSummary_TotalTime = stream.ReadString(),
                UnitDayTooltip = stream.ReadString(),
                UnitReportSummary_SensorStartValue = stream.ReadString(),
                UnitReportSummary_SensorEndValue = stream.ReadString(),
                UnitReportSummary_SensorAvgValue = stream.ReadString(),
                UnitReportSummary_SensorMedianValue = stream.ReadString(),
                UnitReportSummary_SensorMinValue = stream.ReadString(),
                UnitReportSummary_SensorMaxValue = stream.ReadString()
            };
        }

        #endregion

        #region Settings

        /// <summary>
        /// Settings versions are tried in turn, from 1 to 3. Each version reads a layout that
        /// starts with the same five fields but is not a plain prefix of the next.
        /// </summary>
        private RmwfReportSettings ReadSettings(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadSettingsV1(stream);
            if (version == 2)
                return ReadSettingsV2(stream);
            if (version == 3)
                return ReadSettingsV3(stream);
            // An unrecognized settings version, for example 0 or 4, ends here in a
            // SerializationException with no message text.
            throw new SerializationException();
        }

        /// <summary>
        /// The V1 settings layout is an Int32 time format, four Booleans and two TimeSpans.
        /// Settings properties not read here keep whatever value RmwfReportSettings gives them on
        /// construction.
        /// </summary>
        private static RmwfReportSettings ReadSettingsV1(DeserializationStream stream)
        {
            // The stored Int32 is cast straight to TimeFormat. A C# enum cast accepts any Int32,
            // so the value is taken exactly as stored.
            var timeFormat = (TimeFormat) stream.ReadInt32();
            var needAnalyzeWeekdays = stream.ReadBoolean();
            var needAnalyzeWeekend = stream.ReadBoolean();
            var needShowMoves = stream.ReadBoolean();
            var needShowParkings = stream.ReadBoolean();
            // Minimal move duration comes before minimal parking duration. Both are read with
            // ReadTimeSpan, so their encoding is set by the stream.
            var minimalMoveDuration = stream.ReadTimeSpan();
            var minimalParkingDuration = stream.ReadTimeSpan();

            return new RmwfReportSettings
            {
                TimeFormat = timeFormat,
                NeedAnalyzeWeekdays = needAnalyzeWeekdays,
                NeedAnalyzeWeekend = needAnalyzeWeekend,
                NeedShowMoves = needShowMoves,
                NeedShowParkings = needShowParkings,
                MinimalMoveDuration = minimalMoveDuration,
                MinimalParkingDuration = minimalParkingDuration
            };
        }

        /// <summary>
        /// V2 settings are not an extension of V1. Three Booleans are inserted after
        /// NeedShowParkings and before the TimeSpans, so a V1 payload cannot be read by this
        /// method.
        /// </summary>
        private static RmwfReportSettings ReadSettingsV2(DeserializationStream stream)
        {
            var timeFormat = (TimeFormat)stream.ReadInt32();
            var needAnalyzeWeekdays = stream.ReadBoolean();
            var needAnalyzeWeekend = stream.ReadBoolean();
            var needShowMoves = stream.ReadBoolean();
            var needShowParkings = stream.ReadBoolean();
            // These three flags sit between the first four Booleans and the TimeSpans. In V1 the
            // bytes at this position belonged to MinimalMoveDuration.
            var needShowBreak = stream.ReadBoolean();
            var needShowFuelEvents = stream.ReadBoolean();
            var needShowLogicSensor = stream.ReadBoolean();
            var minimalMoveDuration = stream.ReadTimeSpan();
            var minimalParkingDuration = stream.ReadTimeSpan();
            // This third TimeSpan follows the move and parking durations and is new in V2.
            var minimalBreakDuration = stream.ReadTimeSpan();
            // The sensor type is stored in 16 bits and the two function types in one byte each.
            // The writer must use the same widths, or every later field shifts.
            var sensorType = (SensorType) stream.ReadUInt16();
            // The move function type is read before the stop function type. Both are cast from the
            // raw byte without any range check.
            var functionTypeForMove = (FunctionType)stream.ReadByte();
            var functionTypeForStop = (FunctionType)stream.ReadByte();
            // The sensor column name and the graph flag close the V2 layout. In the report data
            // source, by contrast, the flag is read before the name.
            var sensorColumnName = stream.ReadString();
            var needShowGraph = stream.ReadBoolean();

            return new RmwfReportSettings
            {
                TimeFormat = timeFormat,
                NeedAnalyzeWeekdays = needAnalyzeWeekdays,
                NeedAnalyzeWeekend = needAnalyzeWeekend,
                NeedShowMoves = needShowMoves,
                NeedShowParkings = needShowParkings,
                NeedShowBreak = needShowBreak,
                NeedShowFuelEvents = needShowFuelEvents,
                NeedShowLogicSensor = needShowLogicSensor,
                MinimalMoveDuration = minimalMoveDuration,
                MinimalParkingDuration = minimalParkingDuration,
                MinimalBreakDuration = minimalBreakDuration,
                SensorType = sensorType,
                FunctionTypeForMove = functionTypeForMove,
                FunctionTypeForStop = functionTypeForStop,
                SensorColumnName = sensorColumnName,
                NeedShowGraph = needShowGraph
            };
        }

        /// <summary>
        /// V3 settings are the V2 layout with one Boolean, NeedFillMissingValues, appended at the
        /// end. The first 16 reads match ReadSettingsV2 exactly.
        /// </summary>
        private static RmwfReportSettings ReadSettingsV3(DeserializationStream stream)
        {
            var timeFormat = (TimeFormat)stream.ReadInt32();
            var needAnalyzeWeekdays = stream.ReadBoolean();
            var needAnalyzeWeekend = stream.ReadBoolean();
            var needShowMoves = stream.ReadBoolean();
            var needShowParkings = stream.ReadBoolean();
            var needShowBreak = stream.ReadBoolean();
            var needShowFuelEvents = stream.ReadBoolean();
            var needShowLogicSensor = stream.ReadBoolean();
            var minimalMoveDuration = stream.ReadTimeSpan();
            var minimalParkingDuration = stream.ReadTimeSpan();
            var minimalBreakDuration = stream.ReadTimeSpan();
            // The field widths are unchanged from V2: 16 bits for the sensor type and one byte for
            // each function type.
            var sensorType = (SensorType)stream.ReadUInt16();
            var functionTypeForMove = (FunctionType)stream.ReadByte();
            var functionTypeForStop = (FunctionType)stream.ReadByte();
            var sensorColumnName = stream.ReadString();
            var needShowGraph = stream.ReadBoolean();
            // This is the only field added in V3 settings. It is read after NeedShowGraph, so
            // everything before it keeps its V2 position.
            var needFillMissingValues = stream.ReadBoolean();

            return new RmwfReportSettings
            {
                TimeFormat = timeFormat,
                NeedAnalyzeWeekdays = needAnalyzeWeekdays,
                NeedAnalyzeWeekend = needAnalyzeWeekend,
                NeedShowMoves = needShowMoves,
                NeedShowParkings = needShowParkings,
                NeedShowBreak = needShowBreak,
                NeedShowFuelEvents = needShowFuelEvents,
                NeedShowLogicSensor = needShowLogicSensor,
                MinimalMoveDuration = minimalMoveDuration,
                MinimalParkingDuration = minimalParkingDuration,
                MinimalBreakDuration = minimalBreakDuration,
                SensorType = sensorType,
                FunctionTypeForMove = functionTypeForMove,
                FunctionTypeForStop = functionTypeForStop,
                SensorColumnName = sensorColumnName,
                NeedShowGraph = needShowGraph,
                NeedFillMissingValues = needFillMissingValues
            };
        }

        #endregion

        /// <summary>
        /// The helper readers are created once per RmwfReportReader and shared by all four report
        /// versions. They are initialized with the object, so they exist before any Read call.
        /// </summary>
        private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
        /// <summary>
        /// The header reader is used by every ReadReportHeaderVN method through the shared
        /// CustomSerializer.
        /// </summary>
        private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();
    }
}
