/*
 * Serializes fuel flow statistics to a SerializationStream as the counterpart of FuelFlowReader.
 * It writes an optional outer record, then an optional summary sensor, then an optional sensor
 * array. Each sensor is written as its number, its title, eight nullable measurements and an array
 * of value points.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sff
{
    internal class FuelFlowWriter : ICustomWriter<IStatistics>
    {
        public void Write(SerializationStream stream, IStatistics data)
        {
            // Anything that is not FuelFlowStatistics becomes null after the cast and is written
            // as a null record.
            stream.WriteNullableClass(data as FuelFlowStatistics, WriteStatistics);
        }

        private static void WriteStatistics(SerializationStream stream, FuelFlowStatistics data)
        {
            stream.WriteNullableClass(data.Summary, WriteSensor);
            stream.WriteNullableArray(data.Sensors, WriteSensor);
        }

        private static void WriteSensor(SerializationStream stream, FuelFlowStatisticsSensor data)
        {
            stream.Write(data.SensorNumber);
            stream.Write(data.SensorTitle);
            stream.WriteNullable(data.MovementConsumptionL, stream.Write);
            stream.WriteNullable(data.MovementConsumptionLPer100Km, stream.Write);
            stream.WriteNullable(data.EngineActiveWorkConsumptionL, stream.Write);
            stream.WriteNullable(data.EngineActiveWorkConsumptionLPerHour, stream.Write);
            stream.WriteNullable(data.EngineIdleConsumptionL, stream.Write);
            stream.WriteNullable(data.EngineIdleConsumptionLPerHour, stream.Write);
            stream.WriteNullable(data.TotalConsumptionVolumeL, stream.Write);
            stream.WriteNullable(data.TotalConsumptionWeightKg, stream.Write);
            // Null Points are written as an empty array because the reader reads a non-nullable
            // array at this position.
            stream.WriteArray(data.Points ?? new Ss.Analog.AnalogSensorValuePoint[0], WriteAnalogSensorData);
        }

        private static void WriteAnalogSensorData(SerializationStream stream, Ss.Analog.AnalogSensorValuePoint data)
        {
            // Timestamp, value, flag: this order must match ReadAnalogSensorData.
            stream.Write(data.Timestamp);
            stream.Write(data.Value);
            stream.Write(data.IsVirtual);
        }
    }
}
