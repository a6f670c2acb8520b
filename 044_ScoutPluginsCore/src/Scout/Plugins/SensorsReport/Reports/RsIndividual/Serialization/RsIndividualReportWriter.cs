/*
 * Turns an individual sensors report, or its settings, into bytes on a SerializationStream. Each
 * public Write overload hands the object, a version number and a private write method to
 * WriteNullableClassWithVersion. The private methods then walk the object tree from the top down:
 * the data source first, then header, columns, titles and unit reports, and last the per-day and
 * per-state rows. Each method writes its fields in a fixed sequence. That sequence is the byte
 * layout, so anything reading this data back must consume fields in the same order. Header and
 * column data are written by separate writers held in fields.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.SensorsReport.Reports.RsIndividual.Serialization
{
    public class RsIndividualReportWriter :
        ICustomWriter<RsIndividualReport>,
        ICustomWriter<IReport>,
        ICustomWriter<RsIndividualReportSettings>,
        ICustomWriter<IReportSettings>
    {
        /// <summary>
        /// These numbers go along with every top-level report or settings write. Report and
        /// settings carry separate numbers, so each layout can change on its own.
        /// </summary>
        private const byte ReportWriterVersion = 4;
        private const byte SettingsWriterVersion = 4;

        public void Write(SerializationStream stream, RsIndividualReport data)
        {
            stream.WriteNullableClassWithVersion(data, ReportWriterVersion, WriteRsIndividualReport);
        }

        /// <summary>
        /// Accepts any IReport. Anything that is not an RsIndividualReport becomes null through the
        /// as-cast and takes the null path of WriteNullableClassWithVersion instead of being
        /// written.
        /// </summary>
        public void Write(SerializationStream stream, IReport data)
        {
            stream.WriteNullableClassWithVersion(data as RsIndividualReport, ReportWriterVersion, WriteRsIndividualReport);
        }

        public void Write(SerializationStream stream, RsIndividualReportSettings data)
        {
            stream.WriteNullableClassWithVersion(data, SettingsWriterVersion, WriteReportSettings);
        }

        /// <summary>
        /// Same as-cast pattern as the IReport overload, so settings of another type are written as
        /// null.
        /// </summary>
        public void Write(SerializationStream stream, IReportSettings data)
        {
            stream.WriteNullableClassWithVersion(data as RsIndividualReportSettings, SettingsWriterVersion, WriteReportSettings);
        }

        /// <summary>
        /// Settings layout in write order. Adding, removing or swapping any line changes the bytes
        /// compared with settings already written.
        /// </summary>
        private void WriteReportSettings(SerializationStream stream, RsIndividualReportSettings settings)
        {
            stream.WriteArray(settings.SelectedSensors, stream.Write);
            // The enum goes out as its numeric value narrowed to one byte, not as a name.
            stream.Write((byte)settings.EngineHoursFormat);
            stream.WriteNullableClass(settings.VisualSettings, WriteVisualSettings);
            stream.Write(settings.IndividualTitle);
            stream.WriteArray(settings.SelectedGeozoneIds, stream.Write);
            stream.Write(settings.IsDefault);
            stream.Write(settings.IsOnStatesVisible);
            stream.Write(settings.IsOffStatesVisible);
            stream.Write(settings.IsGroupedStatesVisible);
            stream.Write(settings.GroupedStatesInterval);
            stream.Write(settings.IsAnalogChartsVisible);
            stream.Write(settings.IsSingleUnitSelected);
            // The nullable enum is mapped to a nullable ushort. An unset sensor type is written as
            // null, and a set one as its number, so a value of 3 goes out as 3.
            stream.WriteNullable<ushort>(settings.SelectedSensorType == null ? (ushort?)null : (ushort)settings.SelectedSensorType.Value, stream.Write);
            stream.Write(settings.NameFilter);
            stream.Write(settings.IsInsideOfGeozones);
            stream.Write(settings.IsInOutsideOfGeozones);
        }

        /// <summary>
        /// A report holds only its data source, which goes through the nullable wrapper, so a
        /// missing data source takes the null path.
        /// </summary>
        private void WriteRsIndividualReport(SerializationStream stream, RsIndividualReport report)
        {
            stream.WriteNullableClass(report.DataSource, WriteRsIndividualReportDataSource);
        }

        private void WriteRsIndividualReportDataSource(SerializationStream stream, RsIndividualReportDataSource dto)
        {
            stream.WriteNullableClass(dto.ReportColumns, WriteReportColumnCollection);
            stream.WriteNullableClass(dto.Header, WriteScoutReportHeader);
            stream.WriteNullableClass(dto.Titles, WriteRsIndividualReportTitles);
            // A null UnitReports is swapped for an empty array, so this field is never written as
            // null, and null and empty unit lists produce the same bytes.
            stream.WriteNullableArray(dto.UnitReports ?? new RsIndividualReportUnit[] { }, WriteRsIndividualReportUnit);
            stream.WriteNullableClass(dto.VisualSettings, WriteVisualSettings);
        }

        private void WriteScoutReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
        {
            // Header bytes come from the shared ScoutReportHeaderWriter run through
            // CustomSerializer.Instance, so the header format belongs to that writer, not to this
            // class.
            CustomSerializer.Instance.Serialize(_reportHeaderWriter, stream, reportHeader);
        }

        private void WriteReportColumnCollection(SerializationStream stream, ReportColumnCollection reportColumns)
        {
            CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, reportColumns);
        }

        /// <summary>
        /// Writes 42 title fields in section groups. The blank lines only group them; the sequence
        /// itself is part of the layout.
        /// </summary>
        private void WriteRsIndividualReportTitles(SerializationStream stream, RsIndividualReportTitles dto)
        {
            stream.Write(dto.ReportIndividualTitle);
            stream.Write(dto.ReportTitle);
            stream.Write(dto.SupportTitle);
            stream.Write(dto.FromLabel);
            stream.Write(dto.ToLabel);

            stream.Write(dto.HeaderUnit);
            stream.Write(dto.HeaderPeriod);
            stream.Write(dto.HeaderUser);
            stream.Write(dto.HeaderSensors);

            stream.Write(dto.SummaryTitle);
            stream.Write(dto.SummaryUnit);
            stream.Write(dto.SummaryStateNumber);
            stream.Write(dto.SummarySensor);
            stream.Write(dto.SummaryActivationsCount);
            stream.Write(dto.SummaryOnDuration);
            stream.Write(dto.SummaryOffDuration);

            stream.Write(dto.GeofenceSummaryTitle);
            stream.Write(dto.GeofenceName);

            stream.Write(dto.StartTitle);
            stream.Write(dto.StartDate);
            stream.Write(dto.StartSensor);
            stream.Write(dto.StartState);
            stream.Write(dto.StartAddress);

            stream.Write(dto.EndTitle);
            stream.Write(dto.EndDate);
            stream.Write(dto.EndSensor);
            stream.Write(dto.EndState);
            stream.Write(dto.EndAddress);

            stream.Write(dto.DayTitle);
            stream.Write(dto.DayDate);
            stream.Write(dto.DaySensor);
            stream.Write(dto.DayState);
            stream.Write(dto.DayAddress);

            stream.Write(dto.GroupedTitle);
            stream.Write(dto.GroupedBeginDate);
            stream.Write(dto.GroupedEndDate);
            stream.Write(dto.GroupedOnDuration);
            stream.Write(dto.GroupedOffDuration);
            stream.Write(dto.GroupedSensor);
            stream.Write(dto.GroupedActivationsCount);
            stream.Write(dto.GroupedAddress);

            stream.Write(dto.AnalogChartsTitle);
        }

        /// <summary>
        /// Unlike UnitReports, the nested arrays here are passed without a null-to-empty
        /// substitution, which leaves any null list to WriteNullableArray.
        /// </summary>
        private void WriteRsIndividualReportUnit(SerializationStream stream, RsIndividualReportUnit dto)
        {
            stream.Write(dto.UnitTitle);
            stream.Write(dto.UnitId);
            stream.Write(dto.Sensors);
            stream.WriteNullableArray(dto.SensorSummaries, WriteRsIndividualReportUnitSummary);
            // Start and end states reuse the same per-state writer as the day rows, so all three
            // arrays share one element layout.
            stream.WriteNullableArray(dto.StartSensorStates, WriteRsIndividualReportSensorState);
            stream.WriteNullableArray(dto.EndSensorStates, WriteRsIndividualReportSensorState);
            stream.WriteNullableArray(dto.DayReports, WriteRsIndividualReportUnitDay);
            stream.WriteNullableArray(dto.GeofenceSensorSummaries, WriteRsIndividualReportGeofenceSummary);
            stream.WriteNullableArray(dto.GroupedDayReports, WriteRsIndividualReportUnitGroupedDay);
            stream.WriteNullableArray(dto.ChartDatas, WriteRsReportChartData);
        }

        private void WriteRsReportChartData(SerializationStream stream, RsReportChartData dto)
        {
            // Each chart entry is written as its ImageBytes alone.
            stream.Write(dto.ImageBytes);
        }

        private void WriteRsIndividualReportUnitSummary(SerializationStream stream, RsIndividualReportUnitSummary dto)
        {
            stream.Write(dto.UnitName);
            stream.Write(dto.UnitStateNumber);
            stream.Write(dto.SensorName);
            stream.Write(dto.ActivationsCount);
            stream.Write(dto.OnDuration);
            stream.Write(dto.OffDuration);
            stream.Write(dto.SensorId);
        }

        /// <summary>
        /// Day rows write the weekend flag and the day before their states. As with UnitReports, a
        /// null state list becomes an empty array.
        /// </summary>
        private void WriteRsIndividualReportUnitDay(SerializationStream stream, RsIndividualReportUnitDay dto)
        {
            stream.Write(dto.IsWeekEnd);
            stream.Write(dto.Day);
            stream.WriteNullableArray(dto.DaySensorStates ?? new RsIndividualReportSensorState[] { }, WriteRsIndividualReportSensorState);
            stream.Write(dto.InteractionDate);
        }

        /// <summary>
        /// Element layout shared by the start, end and day state arrays. Latitude, longitude and
        /// speed follow the display fields.
        /// </summary>
        private void WriteRsIndividualReportSensorState(SerializationStream stream, RsIndividualReportSensorState dto)
        {
            stream.Write(dto.StateDateTime);
            stream.Write(dto.SensorName);
            stream.Write(dto.SensorState);
            stream.Write(dto.Address);
            stream.Write(dto.SensorColorState);
            stream.Write(dto.InteractionLocationLatitude);
            stream.Write(dto.InteractionLocationLongitude);
            stream.Write(dto.InteractionSpeed);
        }

        private void WriteRsIndividualReportGeofenceSummary(SerializationStream stream, RsIndividualReportGeofenceSummary dto)
        {
            stream.Write(dto.GeofenceId);
            stream.Write(dto.GeofenceName);
            stream.Write(dto.SensorName);
            stream.Write(dto.ActivationsCount);
            stream.Write(dto.OnDuration);
            stream.Write(dto.OffDuration);
        }

        /// <summary>
        /// Mirrors the plain day writer, but its array holds grouped states that carry begin and
        /// end times and on/off durations instead of single readings.
        /// </summary>
        private void WriteRsIndividualReportUnitGroupedDay(SerializationStream stream, RsIndividualReportUnitGroupedDay dto)
        {
            stream.Write(dto.IsWeekEnd);
            stream.Write(dto.Day);
            stream.WriteNullableArray(dto.DayGroupedSensorStates ?? new RsIndividualReportGroupedSensorState[] { }, WriteRsIndividualReportGroupedSensorState);
            stream.Write(dto.InteractionDate);
        }

        private void WriteRsIndividualReportGroupedSensorState(SerializationStream stream, RsIndividualReportGroupedSensorState dto)
        {
            stream.Write(dto.BeginTime);
            stream.Write(dto.EndTime);
            stream.Write(dto.OnDuration);
            stream.Write(dto.OffDuration);
            stream.Write(dto.SensorName);
            stream.Write(dto.ActivationsCount);
            stream.Write(dto.Address);
            stream.Write(dto.InteractionLocationLatitude);
            stream.Write(dto.InteractionLocationLongitude);
            stream.Write(dto.InteractionSensorState);
        }

        /// <summary>
        /// Called from both the settings writer and the data source writer, so a change here alters
        /// both layouts at once.
        /// </summary>
        private void WriteVisualSettings(SerializationStream stream, RsInvidualVisualSettings dto)
        {
            stream.Write(dto.IsStartStateTableVisible);
            stream.Write(dto.IsEndStateTableVisible);
        }

        /// <summary>
        /// Sub-writers created once per writer instance and reused by every header and column
        /// write.
        /// </summary>
        private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();
        private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();
    }
}
