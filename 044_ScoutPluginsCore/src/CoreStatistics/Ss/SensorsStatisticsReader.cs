/*
 * Deserializes both SensorsStatistics and SensorsStatisticsSettings, also exposing them through
 * the general IStatistics and IStatisticsSettings reader interfaces. Statistics are read as a
 * nullable object containing a nullable array of sensors. Each sensor begins with its definition,
 * whose ValueType decides how ClrTypeHelper decodes every point value of that sensor. Settings are
 * a nullable object holding an array whose elements come from a SensorValuesReader. The layout
 * mirrors SensorsStatisticsWriter field by field.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Ss
{
    public class SensorsStatisticsReader :
        ICustomReader<SensorsStatistics>,
        ICustomReader<SensorsStatisticsSettings>,
        ICustomReader<IStatistics>,
        ICustomReader<IStatisticsSettings>
    {
        /// <summary>
        /// Created once in the constructor and reused for every settings read.
        /// </summary>
        private readonly SensorValuesReader _sensorValuesReader;

        public SensorsStatisticsReader()
        {
            _sensorValuesReader = new SensorValuesReader();
        }

        public SensorsStatistics Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStatistics);
        }

        private SensorsStatistics ReadStatistics(DeserializationStream stream)
        {
            var sensors = stream.ReadNullableArray(ReadSensorStatistics);

            var statistics = new SensorsStatistics
            {
                Sensors = sensors
            };

            return statistics;
        }


        private SensorStatistics ReadSensorStatistics(DeserializationStream stream)
        {
            var sensor = ReadSensorDefinition(stream);
            // The definition must be read before the points, because the value type that the
            // lambda passes to each point read is known only after that.
            var points = stream.ReadArray(() => ReadSensorPoint(stream, sensor.ValueType));

            var sensorStatistics = new SensorStatistics
            {
                Sensor = sensor,
                Points = points
            };

            return sensorStatistics;
        }

        /// <summary>
        /// Reads two 16-bit numbers and two single bytes, then casts them to the enum types. The
        /// casts do not check that a value is a defined enum member.
        /// </summary>
        private SensorValueDefinition ReadSensorDefinition(DeserializationStream stream)
        {
            var sensorType = stream.ReadUInt16();
            var sensorSerial = stream.ReadUInt16();
            var sensorFormat = (SensorValueFormat)stream.ReadByte();
            var valueType = (ClrType)stream.ReadByte();

            return new SensorValueDefinition((SensorType)sensorType, sensorSerial, sensorFormat, valueType);
        }

        /// <summary>
        /// Each point is laid out as a virtual flag, a timestamp, and then a value whose encoding
        /// depends on valueType.
        /// </summary>
        private static SensorValuePoint ReadSensorPoint(DeserializationStream stream, ClrType valueType)
        {
            var isVirtual = stream.ReadBoolean();
            var timestamp = stream.ReadDateTime();
            var value = ClrTypeHelper.ReadClrType(stream, valueType);

            return new SensorValuePoint(timestamp, value, isVirtual);
        }

        IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }

        private SensorsStatisticsSettings ReadSettings(DeserializationStream stream)
        {
            var sensors = stream.ReadArray(_sensorValuesReader.ReadSensorValueDefinition);

            var settings = new SensorsStatisticsSettings
            {
                Sensors = sensors
            };

            return settings;
        }

        /// <summary>
        /// Both settings entry points share ReadSettings, so typed and untyped callers get the same
        /// result.
        /// </summary>
        SensorsStatisticsSettings ICustomReader<SensorsStatisticsSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettings);
        }

        IStatisticsSettings ICustomReader<IStatisticsSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettings);
        }
    }
}
