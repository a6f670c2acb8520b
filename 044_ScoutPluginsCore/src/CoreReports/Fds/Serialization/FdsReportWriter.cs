/*
 * Turns an FDS group report, or FDS report settings, into a sequential stream. Each public Write
 * goes through WriteNullableClassWithVersion with a version byte. The private methods then descend
 * in a fixed order: report, data source, columns and header, units data, day data, rows and
 * titles. Null row and day arrays are swapped for empty arrays before writing, so they reach the
 * stream as empty rather than null.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;


namespace Scout.Plugins.Core.CoreReports.Fds.Serialization
{
    /// <summary>
    /// Implements the concrete-typed and the interface-typed writer for both reports and settings,
    /// so one instance can fill every writer slot of FdsReportSerializer.
    /// </summary>
    public class FdsReportWriter : ICustomWriter<FdsGroupReport>,
                                   ICustomWriter<IReport>,
                                   ICustomWriter<FdsReportSettings>,
                                   ICustomWriter<IReportSettings>
    {
        #region Implementation of ICustomWriter<FdsGroupReport>

        public void Write(SerializationStream stream, FdsGroupReport data)
        {
            stream.WriteNullableClassWithVersion(data, _reportVersion, WriteFdsGroupReport);
        }

        #endregion

        #region Implementation of ICustomWriter<IReport>

        public void Write(SerializationStream stream, IReport data)
        {
            // The as-cast gives null for any IReport that is not an FdsGroupReport, so such a
            // report reaches the stream helper as null and none of its content is written.
            stream.WriteNullableClassWithVersion(data as FdsGroupReport, _reportVersion, WriteFdsGroupReport);
        }

        #endregion

        #region Implementation of ICustomWriter<FdsReportSettings>

        public void Write(SerializationStream stream, FdsReportSettings data)
        {
             stream.WriteNullableClassWithVersion(data, _reportSettingsVesrion, WriteFdsReportSettings);
        }

        #endregion

        #region Implementation of ICustomWriter<IReportSettings>

        public void Write(SerializationStream stream, IReportSettings data)
        {
            // Follows the report overload: settings of any other type become null through the
            // as-cast.
            stream.WriteNullableClassWithVersion(data as FdsReportSettings, _reportSettingsVesrion, WriteFdsReportSettings);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The report path and the settings path share these helper writers; WriteReportColumns and
        /// WriteSettingsColumns use the same columns writer instance.
        /// </summary>
        private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();
        private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();

        /// <summary>
        /// These version bytes are passed with each report or settings object. Nothing shown
        /// changes them, so every write here uses 4 for reports and 2 for settings.
        /// </summary>
        private byte _reportVersion = 4;
        private byte _reportSettingsVesrion = 2;

        /// <summary>
        /// Writes the data source and then the interaction data source, each through
        /// WriteNullableClass, so either may be null.
        /// </summary>
        private void WriteFdsGroupReport(SerializationStream stream, FdsGroupReport report)
        {
            stream.WriteNullableClass(report.DataSource, WriteDataSource);
            stream.WriteNullableClass(report.InteractionDataSource, WriteInteractionDataSource);
        }

        /// <summary>
        /// The order of these calls defines the stream layout: columns, header, units, days,
        /// titles. Columns and header have no nullable wrapper and go to their helper writers
        /// exactly as given.
        /// </summary>
        private void WriteDataSource(SerializationStream stream, FdsReportDataSource dataSource)
        {
            WriteReportColumns(stream, dataSource.ReportColumns);
            WriteFdsReportHeader(stream, dataSource.Header);
            stream.WriteNullableClass(dataSource.UnitsData, WriteFdsUnitsData);
            // A null DaysDatas becomes an empty array, so a report without day data is written as
            // zero days and WriteNullableArray is never handed null.
            stream.WriteNullableArray(dataSource.DaysDatas ?? new FdsDayData[0], WriteFdsDayData);
            stream.WriteNullableClass(dataSource.Titles, WriteTitles);
        }

        private void WriteReportColumns(SerializationStream stream, ReportColumnCollection columns)
        {
            // Delegates to CustomSerializer with the shared columns writer; WriteSettingsColumns
            // makes the same call for settings.
            CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, columns);
        }

        private void WriteFdsReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
        {
            CustomSerializer.Instance.Serialize(_reportHeaderWriter, stream, reportHeader);
        }

        /// <summary>
        /// Writes the unit rows before the summary row. A null row array becomes empty, while a
        /// null summary row is handled by WriteNullableClass.
        /// </summary>
        private void WriteFdsUnitsData(SerializationStream stream, FdsUnitsData unitsData)
        {
            stream.WriteNullableArray(unitsData.UnitsRows ?? new FdsRow[0], WriteFdsRow);
            stream.WriteNullableClass(unitsData.SummaryRow, WriteFdsRow);
        }

        /// <summary>
        /// Writes 37 fields in a fixed order with no per-field markers, so inserting, removing or
        /// reordering any line shifts everything after it in the stream. The row itself must not be
        /// null, because its members are read directly.
        /// </summary>
        private void WriteFdsRow(SerializationStream stream, FdsRow row)
        {
            stream.Write(row.InteractionUnitId);
            stream.Write(row.InteractionBeginDateTime);
            stream.Write(row.InteractionEndDateTime);
            stream.Write(row.UnitName);
            stream.Write(row.RowIdForInteraction);
            stream.Write(row.UnitDescription);
            stream.Write(row.Drivers);
            stream.Write(row.FuelingsCount);
            stream.Write(row.FuelingsVolume);
            stream.Write(row.DefuelingsCount);
            stream.Write(row.DefuelingsVolume);
            stream.Write(row.EngineOnTime);
            stream.Write(row.EngineOffTime);
            stream.Write(row.BeginFuelBalance);
            stream.Write(row.EndFuelBalance);
            stream.Write(row.SummoryFactMileage);
            stream.Write(row.SummoryFactMotohours);
            stream.Write(row.SummoryFactConsumptionAll);
            stream.Write(row.SummoryFactConsumption100Km);
            stream.Write(row.SummoryFactConsumptionLiterPerHours);
            stream.Write(row.SummoryByNormsConsumptionAll);
            stream.Write(row.SummoryByNormsConsumptionLiterPerHours);
            stream.Write(row.InMoveFactMotohours);
            stream.Write(row.InMoveFactConsumptionAll);
            stream.Write(row.InMoveFactConsumption100Km);
            stream.Write(row.InMoveByNormsConsumptionAll);
            stream.Write(row.InMoveByNormsConsumption100Km);
            stream.Write(row.IdlingFactMotohours);
            stream.Write(row.IdlingFactConsumptionAll);
            stream.Write(row.IdlingFactConsumptionLiterPerHours);
            stream.Write(row.IdlingByNormsConsumptionAll);
            stream.Write(row.IdlingByNormsConsumptionLiterPerHours);
            stream.Write(row.InBreakFactMileage);
            stream.Write(row.InBreakFactMotohours);
            stream.Write(row.InBreakFactConsumptionAll);
            stream.Write(row.InBreakFactConsumption100Km);
            stream.Write(row.InBreakFactConsumptionLiterPerHours);
        }

        /// <summary>
        /// Writes 53 title fields in the same fixed, unmarked way: the period and user entries
        /// first, then the UnitReportSummary group, then the UnitDayPeriod group.
        /// </summary>
        private void WriteTitles(SerializationStream stream, FdsReportTitles fdsTitles)
        {
            stream.Write(fdsTitles.UnitReportData_Period_From);
            stream.Write(fdsTitles.UnitReportData_Period_To);
            stream.Write(fdsTitles.UnitReportData_ReportPeriod);
            stream.Write(fdsTitles.UnitReportData_User);
            stream.Write(fdsTitles.UnitReportSummary_Count);
            stream.Write(fdsTitles.UnitReportSummary_BeginVolume);
            stream.Write(fdsTitles.UnitReportSummary_Defuelings);
            stream.Write(fdsTitles.UnitReportSummary_Description);
            stream.Write(fdsTitles.UnitReportSummary_Difference);
            stream.Write(fdsTitles.UnitReportSummary_Drivers);
            stream.Write(fdsTitles.UnitReportSummary_EndVolume);
            stream.Write(fdsTitles.UnitReportSummary_FuelVolume);
            stream.Write(fdsTitles.UnitReportSummary_Fuelings);
            stream.Write(fdsTitles.UnitReportSummary_Hours);
            stream.Write(fdsTitles.UnitReportSummary_Idling);
            stream.Write(fdsTitles.UnitReportSummary_InBreak);
            stream.Write(fdsTitles.UnitReportSummary_InFact);
            stream.Write(fdsTitles.UnitReportSummary_InMove);
            stream.Write(fdsTitles.UnitReportSummary_InTotal);
            stream.Write(fdsTitles.UnitReportSummary_Km);
            stream.Write(fdsTitles.UnitReportSummary_Liters);
            stream.Write(fdsTitles.UnitReportSummary_LitersPer100Km);
            stream.Write(fdsTitles.UnitReportSummary_LitersPerHour);
            stream.Write(fdsTitles.UnitReportSummary_MileageMotorhoursConsumption);
            stream.Write(fdsTitles.UnitReportSummary_Norm);
            stream.Write(fdsTitles.UnitReportSummary_Title);
            stream.Write(fdsTitles.UnitReportSummary_Unit);
            stream.Write(fdsTitles.UnitReportSummary_VolumeLiters);
            stream.Write(fdsTitles.UnitDayPeriod_Count);
            stream.Write(fdsTitles.UnitDayPeriod_BeginVolume);
            stream.Write(fdsTitles.UnitDayPeriod_Defuelings);
            stream.Write(fdsTitles.UnitDayPeriod_Description);
            stream.Write(fdsTitles.UnitDayPeriod_Difference);
            stream.Write(fdsTitles.UnitDayPeriod_Drivers);
            stream.Write(fdsTitles.UnitDayPeriod_EndVolume);
            stream.Write(fdsTitles.UnitDayPeriod_EngineInWork);
            stream.Write(fdsTitles.UnitDayPeriod_FuelVolume);
            stream.Write(fdsTitles.UnitDayPeriod_Fuelings);
            stream.Write(fdsTitles.UnitDayPeriod_Hours);
            stream.Write(fdsTitles.UnitDayPeriod_Idling);
            stream.Write(fdsTitles.UnitDayPeriod_InBreak);
            stream.Write(fdsTitles.UnitDayPeriod_InFact);
            stream.Write(fdsTitles.UnitDayPeriod_InMove);
            stream.Write(fdsTitles.UnitDayPeriod_InTotal);
            stream.Write(fdsTitles.UnitDayPeriod_Km);
            stream.Write(fdsTitles.UnitDayPeriod_Liters);
            stream.Write(fdsTitles.UnitDayPeriod_LitersPer100Km);
            stream.Write(fdsTitles.UnitDayPeriod_LitersPerHour);
            stream.Write(fdsTitles.UnitDayPeriod_MileageMotorhoursConsumption);
            stream.Write(fdsTitles.UnitDayPeriod_Norm);
            stream.Write(fdsTitles.UnitDayPeriod_Title);
            stream.Write(fdsTitles.UnitDayPeriod_Unit);
            stream.Write(fdsTitles.UnitDayPeriod_VolumeLiters);
        }

        /// <summary>
        /// Writes the header, then the rows (a null array becomes empty), then the summary row.
        /// SummaryRow has no null wrapper, so every day must carry one; a null summary row throws
        /// NullReferenceException as soon as its first field is read.
        /// </summary>
        private void WriteFdsDayData(SerializationStream stream, FdsDayData dayData)
        {
            stream.Write(dayData.DayDataHeader);
            stream.WriteNullableArray(dayData.DayRows ?? new FdsRow[0], WriteFdsRow);
            WriteFdsRow(stream, dayData.SummaryRow);
        }

        private void WriteInteractionDataSource(SerializationStream stream, FdsReportInteractionDataSource interactionDataSource)
        {
        }
        #endregion

        #region Private settings methods

        /// <summary>
        /// The settings layout is the column collection followed by the BuildSummaryDataOnly flag;
        /// this pair is written under _reportSettingsVesrion.
        /// </summary>
        private void WriteFdsReportSettings(SerializationStream stream, FdsReportSettings settings)
        {
            WriteSettingsColumns(stream, settings.ReportColumns);
            stream.Write(settings.BuildSummaryDataOnly);
        }

        /// <summary>
        /// Makes the same call with the same columns writer as WriteReportColumns, so report
        /// columns and settings columns share one format.
        /// </summary>
        private void WriteSettingsColumns(SerializationStream stream, ReportColumnCollection columns)
        {
            CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, columns);
        }

        #endregion
    }
}
