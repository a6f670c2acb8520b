/*
 * Serializes SensorsStatistics and SensorsStatisticsSettings, also accepting them through the
 * general IStatistics and IStatisticsSettings writer interfaces. Statistics are written as a
 * nullable object holding a nullable array of sensors. Each sensor writes its definition followed
 * by its points, and each point value is encoded according to the definition's ValueType. Settings
 * are written as a nullable object holding an array whose elements go through SensorValuesWriter.
 * SensorsStatisticsReader reads the same layout back.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Ss
{
    public class SensorsStatisticsWriter :
        ICustomWriter<SensorsStatistics>,
        ICustomWriter<SensorsStatisticsSettings>,
        ICustomWriter<IStatistics>,
        ICustomWriter<IStatisticsSettings>
    {
        private readonly SensorValuesWriter _sensorValuesWriter;

        public SensorsStatisticsWriter()
        {
            _sensorValuesWriter = new SensorValuesWriter();
        }

        public void Write(SerializationStream stream, SensorsStatistics data)
        {
            stream.WriteNullableClass(data, WriteStatistics);
        }

        private void WriteStatistics(SerializationStream stream, SensorsStatistics statistics)
        {
            // A null Sensors array is written as an empty array, so it reads back as empty rather
            // than null.
            stream.WriteNullableArray(statistics.Sensors ?? new SensorStatistics[0], WriteSensor);
        }

        private void WriteSensor(SerializationStream stream, SensorStatistics sensorStatistics)
        {
            WriteSensorDefinition(stream, sensorStatistics.Sensor);
            // Null Points likewise become an empty array. Every point of the sensor is encoded
            // with the single ValueType taken from its definition.
            stream.WriteArray(sensorStatistics.Points ?? new SensorValuePoint[0], 
                point => WriteSensorPoint(stream, point, sensorStatistics.Sensor.ValueType));
        }

        /// <summary>
        /// Field order and widths (16-bit type, 16-bit number, then one byte each for format and
        /// value type) must match ReadSensorDefinition. The casts narrow the enums to those widths.
        /// </summary>
        private void WriteSensorDefinition(SerializationStream stream, SensorValueDefinition sensor)
        {
            stream.Write((ushort) sensor.SensorType);
            stream.Write(sensor.SensorNumber);
            stream.Write((byte)sensor.Format);
            stream.Write((byte)sensor.ValueType);
        }

        private static void WriteSensorPoint(SerializationStream stream, SensorValuePoint point, ClrType valueType)
        {
            stream.Write(point.IsVirtual);
            stream.Write(point.Timestamp);
            ClrTypeHelper.WriteClrType(stream, valueType, point.Value);
        }

        public void Write(SerializationStream stream, SensorsStatisticsSettings data)
        {
            stream.WriteNullableClass(data, WriterSettings);
        }

        private void WriterSettings(SerializationStream stream, SensorsStatisticsSettings settings)
        {
            stream.WriteArray(settings.Sensors ?? new SensorDefinition[0], _sensorValuesWriter.Write);
        }

        /// <summary>
        /// The as casts turn a mismatched type into null before the typed Write is called.
        /// </summary>
        void ICustomWriter<IStatistics>.Write(SerializationStream stream, IStatistics data)
        {
            Write(stream, data as SensorsStatistics);
        }

        void ICustomWriter<IStatisticsSettings>.Write(SerializationStream stream, IStatisticsSettings data)
        {
            Write(stream, data as SensorsStatisticsSettings);
        }
    }
}
