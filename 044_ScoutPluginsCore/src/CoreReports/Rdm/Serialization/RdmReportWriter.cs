/*
 * Serializes RDM reports and their settings. A report is written as a nullable wrapper holding a
 * version number and a nullable data source. The data source is written as the header and the
 * columns through their own writers, then the unit reports with their messages, then a fixed block
 * of titles. Settings are written separately as a version, a count and one record per sensor
 * definition. The order of every Write call is the layout a reader must follow.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;

namespace Scout.Plugins.Core.CoreReports.Rdm.Serialization
{
    public class RdmReportWriter : ICustomWriter<RdmReport>, ICustomWriter<IReport>, ICustomWriter<RdmReportSettings>, ICustomWriter<IReportSettings>
    {
        /// <summary>
        /// Both versions are written through the int overload of Write, and each one leads its own
        /// block.
        /// </summary>
        public static readonly int SettingsVersion = 1;
        public static readonly int ReportVersion = 2;

        private readonly ReportColumnsWriter _reportColumnsWriter = new ReportColumnsWriter();
        private readonly ScoutReportHeaderWriter _reportHeaderWriter = new ScoutReportHeaderWriter();

        /// <summary>
        /// A report of another type becomes null under the as-cast and goes on to the nullable
        /// wrapper as null.
        /// </summary>
        void ICustomWriter<IReport>.Write(SerializationStream stream, IReport data)
        {
            var report = data as RdmReport;

            Write(stream, report);
        }

        public void Write(SerializationStream stream, RdmReport data)
        {
            stream.WriteNullableClass(data, WriteReport);
        }

        private void WriteReport(SerializationStream stream, RdmReport report)
        {
            stream.Write(ReportVersion);

            // The version is written before the data source's null check, so a report with a null
            // DataSource still carries it.
            stream.WriteNullableClass(report.DataSource, WriteReportDataSource);
        }

        private void WriteReportDataSource(SerializationStream stream, RdmReportDataSource report)
        {
            WriteReportHeader(stream, report.Header);

            WriteReportColumns(stream, report.ReportColumns);

            // Units are written with WriteArray while each unit's messages use WriteNullableArray,
            // so the reader must call the matching counterparts.
            stream.WriteArray(report.UnitReports, WriteUnitReport);

            // A null Titles is replaced with a fresh RdmReportTitles, so the fixed title block is
            // present in every data source.
            WriteTitles(stream, report.Titles ?? new RdmReportTitles());
        }

        /// <summary>
        /// Writes eighteen title values in a fixed order that the reader must follow.
        /// </summary>
        private static void WriteTitles(SerializationStream stream, RdmReportTitles titles)
        {
            stream.Write(titles.ReportTitle);
            stream.Write(titles.SupportTitle);
            stream.Write(titles.UnitReportData_Object);
            stream.Write(titles.UnitReportData_Period);
            stream.Write(titles.UnitReportData_Period_From);
            stream.Write(titles.UnitReportData_Period_To);
            stream.Write(titles.UnitReportData_User);
            stream.Write(titles.UnitTableHeader_Altitude);
            stream.Write(titles.UnitTableHeader_Course);
            stream.Write(titles.UnitTableHeader_Latitude);
            stream.Write(titles.UnitTableHeader_Longitude);
            stream.Write(titles.UnitTableHeader_Number);
            stream.Write(titles.UnitTableHeader_SatellitesInUse);
            stream.Write(titles.UnitTableHeader_Sensors);
            stream.Write(titles.UnitTableHeader_Speed);
            stream.Write(titles.UnitTableHeader_Timestamp);
            stream.Write(titles.UnitTableHeader_Title);
            stream.Write(titles.UnitTableStringTooltip);
        }

        private void WriteReportHeader(SerializationStream stream, ScoutReportHeader reportHeader)
        {            
            // The header and the columns go through CustomSerializer.Instance, each with a writer
            // held by this instance.
            CustomSerializer.Instance.Serialize(_reportHeaderWriter, stream, reportHeader);
        }

        private void WriteReportColumns(SerializationStream stream, ReportColumnCollection reportColumns)
        {
            CustomSerializer.Instance.Serialize(_reportColumnsWriter, stream, reportColumns);
        }

        private static void WriteUnitReport(SerializationStream stream, RdmReportUnit report)
        {
            stream.Write(report.UnitId);
            stream.Write(report.UnitTitle);
            stream.WriteNullableArray(report.Messages, WriteReportDeviceMessagePeriod);
        }

        /// <summary>
        /// Writes seventeen values per message. The nullable ones go through WriteNullable with
        /// stream.Write as the value writer, and the rest are written directly.
        /// </summary>
        private static void WriteReportDeviceMessagePeriod(SerializationStream stream, RdmReportUnitDeviceMessage message)
        {
            stream.WriteNullable(message.AltitudeMeters, stream.Write);
            stream.WriteNullable(message.Angle, stream.Write);
            stream.WriteNullable(message.HardwareValidation, stream.Write);
            stream.WriteNullable(message.Latitude, stream.Write);
            stream.WriteNullable(message.Longitude, stream.Write);
            stream.Write(message.MessageTime);
            stream.Write(message.MessageTimeValue);
            stream.Write(message.ReceiveTime);
            stream.Write(message.ReceiveTimeValue);
            stream.WriteNullable(message.SatellitesCount, stream.Write);
            stream.Write(message.Sensor0);
            stream.Write(message.Sensor1);
            stream.Write(message.Sensor2);
            stream.Write(message.Sensor3);
            stream.Write(message.Sensor4);
            stream.Write(message.Sensor5);
            stream.WriteNullable(message.Speed, stream.Write);
        }

        public void Write(SerializationStream stream, RdmReportSettings data)
        {            
            stream.Write(SettingsVersion);

            // A null SensorDefinitions writes a count of 0 and stops, giving the same bytes as an
            // empty collection. Example: two definitions write the version, then 2, then two
            // triples of key, type and number.
            stream.Write(data.SensorDefinitions == null ? 0 : data.SensorDefinitions.Count);
            if (data.SensorDefinitions == null)
                return;

            foreach (var sensorDefinition in data.SensorDefinitions)
            {
                stream.Write(sensorDefinition.Key);
                // The sensor type is stored as a ushort.
                stream.Write((ushort) sensorDefinition.Value.SensorType);
                stream.Write(sensorDefinition.Value.SensorNumber);
            }
        }

        public void Write(SerializationStream stream, IReportSettings data)
        {
            // This is a direct cast, so settings of another type throw InvalidCastException
            // instead of being written.
            Write(stream, (RdmReportSettings) data);
        }
    }
}
