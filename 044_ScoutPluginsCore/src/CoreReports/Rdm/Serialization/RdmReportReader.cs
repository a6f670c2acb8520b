/*
 * Rebuilds Rdm reports and their settings from a DeserializationStream. A report starts with a
 * format version: version 1 reads the header, columns and unit list, and version 2 reads the same
 * and then the captions. Units and messages are read field by field in a fixed order that the
 * writing side must match exactly. Settings carry their own version; only version 1 is understood,
 * and a failing settings read falls back to empty defaults.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.CoreReports.Rdm.Serialization
{
    /// <summary>
    /// One instance serves both the typed reader interfaces and the IReport and IReportSettings
    /// ones, so the host can use it wherever either is requested.
    /// </summary>
    public class RdmReportReader : ICustomReader<RdmReport>, ICustomReader<IReport>, ICustomReader<RdmReportSettings>, ICustomReader<IReportSettings>
    {
        /// <summary>
        /// The header and column readers are created once and reused for every report this instance
        /// reads.
        /// </summary>
        private readonly ReportColumnsReader _reportColumnsReader = new ReportColumnsReader();
        private readonly ScoutReportHeaderReader _reportHeaderReader = new ScoutReportHeaderReader();

        IReport ICustomReader<IReport>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }

        public RdmReport Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReport);
        }

        private RdmReport ReadReport(DeserializationStream stream)
        {
            // The version number is read first and picks the layout; for example, a stored 2 leads
            // to ReadReportV2, which also reads the captions.
            int reportFormatVersion = stream.ReadInt32();

            switch (reportFormatVersion)
            {
                case 1:
                    return ReadReportV1(stream);

                case 2:
                    return ReadReportV2(stream);

                default:
                    // Any other version, including any newer than 2, cannot be read and throws.
                    throw new SerializationException();
            }
        }

        private RdmReport ReadReportV2(DeserializationStream stream)
        {
            return new RdmReport(stream.ReadNullableClass(ReadDataSourceV2));
        }

        private RdmReportDataSource ReadDataSourceV2(DeserializationStream stream)
        {
            // Header, columns and units must be read in this order because the stream holds them
            // back to back without field names.
            var reportHeader = ReadReportHeaderV1V2(stream);
            var reportColumns = ReadReportColumnsV1V2(stream);
            var unitReports = stream.ReadArray(ReadUnitReportV1V2);

            // In version 2 the captions come last, after the unit array.
            var titles = ReadTitlesV2(stream);

            return new RdmReportDataSource
            {
                Header = reportHeader,
                ReportColumns = reportColumns,
                UnitReports = unitReports,
                Titles = titles
            };
        }

        /// <summary>
        /// Captions are read in an order that differs from the property declarations, with
        /// altitude, course, latitude and longitude before number; the writing side must emit them
        /// in exactly this sequence or labels land on the wrong columns.
        /// </summary>
        private static RdmReportTitles ReadTitlesV2(DeserializationStream stream)
        {
            return new RdmReportTitles()
            {
                ReportTitle = stream.ReadString(),
                SupportTitle = stream.ReadString(),
                UnitReportData_Object = stream.ReadString(),
                UnitReportData_Period = stream.ReadString(),
                UnitReportData_Period_From = stream.ReadString(),
                UnitReportData_Period_To = stream.ReadString(),
                UnitReportData_User = stream.ReadString(),
                UnitTableHeader_Altitude = stream.ReadString(),
                UnitTableHeader_Course = stream.ReadString(),
                UnitTableHeader_Latitude = stream.ReadString(),
                UnitTableHeader_Longitude = stream.ReadString(),
                UnitTableHeader_Number = stream.ReadString(),
                UnitTableHeader_SatellitesInUse = stream.ReadString(),
                UnitTableHeader_Sensors = stream.ReadString(),
                UnitTableHeader_Speed = stream.ReadString(),
                UnitTableHeader_Timestamp = stream.ReadString(),
                UnitTableHeader_Title = stream.ReadString(),
                UnitTableStringTooltip = stream.ReadString()
            };
        }

        private RdmReport ReadReportV1(DeserializationStream stream)
        {
            return new RdmReport(stream.ReadNullableClass(ReadDataSourceV1));
        }

        private RdmReportDataSource ReadDataSourceV1(DeserializationStream stream)
        {
            var reportHeader = ReadReportHeaderV1V2(stream);
            var reportColumns = ReadReportColumnsV1V2(stream);
            var unitReports = stream.ReadArray(ReadUnitReportV1V2);

            // Version 1 streams carry no captions, so Titles stays null for such reports.
            return new RdmReportDataSource
            {
                Header = reportHeader,
                ReportColumns = reportColumns,
                UnitReports = unitReports
            };
        }

        private ScoutReportHeader ReadReportHeaderV1V2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportHeaderReader, stream);
        }

        private ReportColumnCollection ReadReportColumnsV1V2(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize(_reportColumnsReader, stream);
        }

        /// <summary>
        /// Each unit is stored as id, then title, then its message array, which may be null.
        /// </summary>
        private static RdmReportUnit ReadUnitReportV1V2(DeserializationStream stream)
        {
            return new RdmReportUnit()
            {
                UnitId = stream.ReadInt32(),
                UnitTitle = stream.ReadString(),
                Messages = stream.ReadNullableArray(ReadReportDeviceMessageV1V2),
            };
        }

        /// <summary>
        /// Message fields are read in alphabetical order of property name, with each nullable
        /// number going through ReadNullable and the six sensor readings read as plain strings.
        /// </summary>
        private static RdmReportUnitDeviceMessage ReadReportDeviceMessageV1V2(DeserializationStream stream)
        {
            return new RdmReportUnitDeviceMessage()
            {
                AltitudeMeters = stream.ReadNullable(stream.ReadDouble),
                Angle = stream.ReadNullable(stream.ReadInt16),
                HardwareValidation = stream.ReadNullable(stream.ReadBoolean),
                Latitude = stream.ReadNullable(stream.ReadDouble),
                Longitude = stream.ReadNullable(stream.ReadDouble),
                MessageTime = stream.ReadString(),
                MessageTimeValue = stream.ReadDateTime(),
                ReceiveTime = stream.ReadString(),
                ReceiveTimeValue = stream.ReadDateTime(),
                SatellitesCount = stream.ReadNullable(stream.ReadByte),
                Sensor0 = stream.ReadString(),
                Sensor1 = stream.ReadString(),
                Sensor2 = stream.ReadString(),
                Sensor3 = stream.ReadString(),
                Sensor4 = stream.ReadString(),
                Sensor5 = stream.ReadString(),
                Speed = stream.ReadNullable(stream.ReadDouble)
            };
        }

        /// <summary>
        /// The typed settings read and the IReportSettings read both go through ReadSettings.
        /// </summary>
        RdmReportSettings ICustomReader<RdmReportSettings>.Read(DeserializationStream stream)
        {
            return ReadSettings(stream);
        }

        private static RdmReportSettings ReadSettings(DeserializationStream stream)
        {
            int serializationVersion = stream.ReadInt32();

            if (serializationVersion == 1)
            {
                return ReadSettingsV1(stream);
            }

            // Any settings version other than 1 throws rather than guessing a layout.
            throw new SerializationException();
        }

        private static RdmReportSettings ReadSettingsV1(DeserializationStream stream)
        {
            // Any exception inside this block, whatever its cause, turns into default settings
            // with an empty sensor map, and any entries read so far are dropped.
            try
            {
                // A count comes first, then that many entries, each a slot byte, a sensor type as
                // ushort and a sensor number as int.
                int sensorsQuantity = stream.ReadInt32();

                var dictionary = new Dictionary<byte, RdmReportSensorDefinition>();

                for (int i = 0; i < sensorsQuantity; i++)
                {
                    byte sensorIndex = stream.ReadByte();
                    // A slot repeated in the stream overwrites the earlier entry, so slots 2 then
                    // 2 leave one entry for slot 2; C# evaluates arguments left to right, so the
                    // type is read before the number.
                    dictionary[sensorIndex] = new RdmReportSensorDefinition((SensorType)stream.ReadUInt16(), stream.ReadInt32());
                }

                return new RdmReportSettings()
                {
                    SensorDefinitions = dictionary
                };
            }
            catch (Exception)
            {
                // Скорее всего в предыдущей версии не было даже настроек - тогда сбросим их все тут с нулями.
                return new RdmReportSettings();
            }
        }

        IReportSettings ICustomReader<IReportSettings>.Read(DeserializationStream stream)
        {
            return ReadSettings(stream);
        }
    }
}
