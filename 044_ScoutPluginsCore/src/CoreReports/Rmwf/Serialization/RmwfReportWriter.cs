/*
 * Writes Rmwf reports and their settings to a SerializationStream as a flat sequence of unnamed
 * fields, so the order of the Write calls is the layout a reader must follow. A report goes out
 * through WriteNullableClassWithVersion with ReportVersion, then its data source: header, columns,
 * captions, units with their summaries, days and periods, and last the graph flag and sensor
 * column name. Settings are written separately and start with SettingsVersion. One object
 * implements both the typed writer interfaces and the IReport and IReportSettings ones.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rmwf.Serialization
{
    /// <summary>
    /// Implements all four writer interfaces so RmwfReportSerializer can hand out this single
    /// instance for both reports and settings.
    /// </summary>
    public class RmwfReportWriter : ICustomWriter<RmwfReport>, ICustomWriter<IReport>, ICustomWriter<RmwfReportSettings>, ICustomWriter<IReportSettings>
    {
        //Версия формата записи настроек
        public static readonly byte SettingsVersion = 3;
        //Версия формата записи отчета
        public static readonly byte ReportVersion = 4;

        /// <summary>
        /// The header and column writers are created once and reused for every report this instance
        /// writes.
        /// </summary>
        private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();
        private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();

        void ICustomWriter<IReport>.Write(SerializationStream stream, IReport data)
        {
            // An IReport that is not an RmwfReport becomes null here and is passed on as null.
            var reportData = data as RmwfReport;

            WriteReportWithVersion(stream, reportData);
        }

        public void Write(SerializationStream stream, RmwfReport data)
        {
            WriteReportWithVersion(stream, data);
        }

        private void WriteReportWithVersion(SerializationStream stream, RmwfReport data)
        {
            // ReportVersion is written with the report so a reader can tell which field layout
            // follows; any change to the writes below changes that layout.
            stream.WriteNullableClassWithVersion(data, ReportVersion, WriteReport);
        }

        private void WriteReport(SerializationStream stream, RmwfReport report)
        {
            RmwfReportDataSource dataSource = report.DataSource;
            // The data source has its own nullable wrapper inside the versioned report wrapper.
            stream.WriteNullableClass(dataSource, WriteReportDataSource);
        }

        /// <summary>
        /// The order here is header, columns, captions, units, then two trailing fields; the
        /// captions sit before the units, unlike the Rdm version 2 layout, where they come after.
        /// </summary>
        private void WriteReportDataSource(SerializationStream stream, RmwfReportDataSource report)
        {
            WriteReportHeader(stream, report.Header);
            WriteReportColumns(stream, report.ReportColumns);

            WriteTitles(stream, report.Titles);

            stream.WriteArray(report.UnitReports, WriteUnitReport);

            // The graph flag and sensor column name close the data source block.
            stream.Write(report.NeedShowGraph);
            stream.Write(report.SensorColumnName);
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
        /// A unit is written as id, title and sensors, then the summary block, then its day array;
        /// the summary's fields are read directly, so Summary must not be null.
        /// </summary>
        private static void WriteUnitReport(SerializationStream stream, RmwfReportUnit report)
        {
            stream.Write(report.UnitId);
            stream.Write(report.UnitTitle);
            stream.Write(report.UnitSensors);

            WriteUnitSummary(stream, report.Summary);

            stream.WriteArray(report.DayReports, WriteDayReport);
        }

        /// <summary>
        /// Day fields go out in alphabetical order of property name, followed by the day's period
        /// array.
        /// </summary>
        private static void WriteDayReport(SerializationStream stream, RmwfReportUnitDay report)
        {
            stream.Write(report.AverageSpeed);
            stream.Write(report.BeginDateTime);
            stream.Write(report.BeginDateTimeValue);
            stream.Write(report.Day);
            stream.Write(report.Duration);
            stream.Write(report.EndDateTime);
            stream.Write(report.EndDateTimeValue);
            stream.Write(report.EngineActiveWorkDuration);
            stream.Write(report.EngineIdleDuration);
            stream.Write(report.FinalFuelLevel);
            stream.Write(report.FuelChange);
            stream.Write(report.InitialFuelLevel);
            stream.Write(report.IsWeekEnd);
            stream.Write(report.Mileage);

            stream.WriteArray(report.Periods, WriteReportPeriod);
        }

        /// <summary>
        /// Period fields are in alphabetical order up to PeriodTypeCode; InteractionTag and
        /// SensorValue come after it, outside that order, so a reader takes them last.
        /// </summary>
        private static void WriteReportPeriod(SerializationStream stream, RmwfReportUnitDayPeriod period)
        {
            stream.Write(period.Address);
            stream.Write(period.AverageSpeed);
            stream.Write(period.BeginDateTime);
            stream.Write(period.BeginDateTimeValue);
            stream.Write(period.Duration);
            stream.Write(period.EndDateTime);
            stream.Write(period.EndDateTimeValue);
            stream.Write(period.EngineActiveWorkDuration);
            stream.Write(period.EngineIdleDuration);
            stream.Write(period.FinalFuelLevel);
            stream.Write(period.FuelChange);
            stream.Write(period.InitialFuelLevel);
            stream.Write(period.Mileage);
            stream.Write(period.PeriodName);
            stream.Write(period.PeriodTypeCode);
            stream.Write(period.InteractionTag);
            stream.Write(period.SensorValue);
        }

        /// <summary>
        /// The summary's fuel, speed and time figures come first, then six sensor statistics, then
        /// the image bytes.
        /// </summary>
        private static void WriteUnitSummary(SerializationStream stream, RmwfReportUnitSummary summary)
        {
            stream.Write(summary.AverageFuelConsumptionLp100km);
            stream.Write(summary.AverageFuelConsumptionLph);
            stream.Write(summary.AverageSpeed);
            stream.Write(summary.BreakMileage);
            stream.Write(summary.DefuelingsCount);
            stream.Write(summary.DefuelingsVolume);
            stream.Write(summary.EngineActiveWorkTime);
            stream.Write(summary.EngineIdleTime);
            stream.Write(summary.EngineOnTime);
            stream.Write(summary.FinalVolume);
            stream.Write(summary.FuelConsumptionEstimateL);
            stream.Write(summary.FuelingsCount);
            stream.Write(summary.FuelingsVolume);
            stream.Write(summary.FuelSpent);
            stream.Write(summary.InitialVolume);
            stream.Write(summary.MaxSpeed);
            stream.Write(summary.MaxVolume);
            stream.Write(summary.Mileage);
            stream.Write(summary.MinVolume);
            stream.Write(summary.TotalBreakTime);
            stream.Write(summary.TotalMoveTime);
            stream.Write(summary.TotalMileage);
            stream.Write(summary.TotalStopTime);
            stream.Write(summary.TotalTime);
            stream.Write(summary.SensorStartValue);
            stream.Write(summary.SensorEndValue);
            stream.Write(summary.SensorAvgValue);
            stream.Write(summary.SensorMedianValue);
            stream.Write(summary.SensorMinValue);
            stream.Write(summary.SensorMaxValue);
            // Each image byte is written as one array element through the lambda, which uses the
            // outer stream.
            stream.WriteArray(summary.ImageBytes, b => stream.Write(b));
        }

        /// <summary>
        /// Captions are written mostly grouped by prefix, with UnitDayTooltip and the six sensor
        /// summary captions added after TotalTime; this exact sequence is what a reader of this
        /// format must follow.
        /// </summary>
        private static void WriteTitles(SerializationStream stream, RmwfReportTitles titles)
        {
            stream.Write(titles.ReportTitle);
            stream.Write(titles.SupportTitle);
            stream.Write(titles.UnitDayPeriodsHeader_Action);
            stream.Write(titles.UnitDayPeriodsHeader_Address);
            stream.Write(titles.UnitDayPeriodsHeader_AverageSpeed);
            stream.Write(titles.UnitDayPeriodsHeader_Begin);
            stream.Write(titles.UnitDayPeriodsHeader_BeginDateTime);
            stream.Write(titles.UnitDayPeriodsHeader_Duration);
            stream.Write(titles.UnitDayPeriodsHeader_End);
            stream.Write(titles.UnitDayPeriodsHeader_EndDateTime);
            stream.Write(titles.UnitDayPeriodsHeader_EngineActiveWorkDuration);
            stream.Write(titles.UnitDayPeriodsHeader_EngineIdleDuration);
            stream.Write(titles.UnitDayPeriodsHeader_FinalFuel);
            stream.Write(titles.UnitDayPeriodsHeader_FuelChange);
            stream.Write(titles.UnitDayPeriodsHeader_InitialFuel);
            stream.Write(titles.UnitDayPeriodsHeader_Mileage);
            stream.Write(titles.UnitDayPeriodsHeader_Number);
            stream.Write(titles.UnitDayPeriodsHeader_Title);
            stream.Write(titles.UnitDayReportFooter_Total);
            stream.Write(titles.UnitReportData_Object);
            stream.Write(titles.UnitReportData_Period);
            stream.Write(titles.UnitReportData_Period_From);
            stream.Write(titles.UnitReportData_Period_To);
            stream.Write(titles.UnitReportData_Sensor);
            stream.Write(titles.UnitReportSummary_AverageFuelConsumptionLp100km);
            stream.Write(titles.UnitReportSummary_AverageFuelConsumptionLph);
            stream.Write(titles.UnitReportSummary_AverageSpeed);
            stream.Write(titles.UnitReportSummary_BreakMileage);
            stream.Write(titles.UnitReportSummary_BreakTime);
            stream.Write(titles.UnitReportSummary_CalculatedFuelConsumptionL);
            stream.Write(titles.UnitReportSummary_DefuelingCount);
            stream.Write(titles.UnitReportSummary_DefuelingVolumeL);
            stream.Write(titles.UnitReportSummary_EngineActiveWorkTime);
            stream.Write(titles.UnitReportSummary_EngineIdleTime);
            stream.Write(titles.UnitReportSummary_EngineOnTime);
            stream.Write(titles.UnitReportSummary_FinalFuelVolumeL);
            stream.Write(titles.UnitReportSummary_FuelingCount);
            stream.Write(titles.UnitReportSummary_FuelingVolumeL);
            stream.Write(titles.UnitReportSummary_FuelSpent);
            stream.Write(titles.UnitReportSummary_InitialFuelVolumeL);
            stream.Write(titles.UnitReportSummary_MaximalFuelVolumeL);
            stream.Write(titles.UnitReportSummary_MaxSpeed);
            stream.Write(titles.UnitReportSummary_Mileage);
            stream.Write(titles.UnitReportSummary_MinimalFuelVolumeL);
            stream.Write(titles.UnitReportSummary_MoveTime);
            stream.Write(titles.UnitReportSummary_Title);
            stream.Write(titles.UnitReportSummary_TotalMileage);
            stream.Write(titles.UnitReportSummary_TotalStopTime);
            stream.Write(titles.UnitReportSummary_TotalTime);

            stream.Write(titles.UnitDayTooltip);

            // The sensor statistic captions follow the start, end, average, median, min, max
            // order, matching the sensor values in the summary block.
            stream.Write(titles.UnitReportSummary_SensorStartValue);
            stream.Write(titles.UnitReportSummary_SensorEndValue);
            stream.Write(titles.UnitReportSummary_SensorAvgValue);
            stream.Write(titles.UnitReportSummary_SensorMedianValue);
            stream.Write(titles.UnitReportSummary_SensorMinValue);
            stream.Write(titles.UnitReportSummary_SensorMaxValue);
        }

        /// <summary>
        /// A settings object of another type becomes null before the nullable write.
        /// </summary>
        void ICustomWriter<IReportSettings>.Write(SerializationStream stream, IReportSettings data)
        {
            stream.WriteNullableClass(data as RmwfReportSettings, WriteSettings);
        }

        public void Write(SerializationStream stream, RmwfReportSettings data)
        {
            stream.WriteNullableClass(data, WriteSettings);
        }

        /// <summary>
        /// Unlike the report, which passes ReportVersion to the wrapper, the settings write
        /// SettingsVersion as the first byte of their own body.
        /// </summary>
        public void WriteSettings(SerializationStream stream, RmwfReportSettings settings)
        {
            stream.Write(SettingsVersion);
            // Enums are cast to fixed widths here and below: TimeFormat as int, SensorType as
            // ushort, and both function types as byte; changing a cast changes the bytes written
            // and so the layout.
            stream.Write((int)settings.TimeFormat);
            stream.Write(settings.NeedAnalyzeWeekdays);
            stream.Write(settings.NeedAnalyzeWeekend);
            stream.Write(settings.NeedShowMoves);
            stream.Write(settings.NeedShowParkings);
            stream.Write(settings.NeedShowBreak);
            stream.Write(settings.NeedShowFuelEvents);
            stream.Write(settings.NeedShowLogicSensor);
            // The three minimal durations follow the display flags in move, parking, break order,
            // the same order as the flags above.
            stream.Write(settings.MinimalMoveDuration);
            stream.Write(settings.MinimalParkingDuration);
            stream.Write(settings.MinimalBreakDuration);
            stream.Write((ushort)settings.SensorType);
            stream.Write((byte)settings.FunctionTypeForMove);
            stream.Write((byte)settings.FunctionTypeForStop);
            // The sensor column name, the graph flag and the fill-missing flag close the settings
            // record.
            stream.Write(settings.SensorColumnName);
            stream.Write(settings.NeedShowGraph);
            stream.Write(settings.NeedFillMissingValues);
        }
    }
}
