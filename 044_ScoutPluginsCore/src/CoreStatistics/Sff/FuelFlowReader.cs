/*
 * Deserializes fuel flow statistics from a DeserializationStream, reading every field in the order
 * FuelFlowWriter writes it. Read unwraps a nullable outer record. ReadStatistics then reads an
 * optional summary sensor and an optional sensor array. Each sensor goes through ReadSensor, which
 * reads its value points with ReadAnalogSensorData. Any change to field order or nullability here
 * must be made in the writer too, or every later field in the stream is misread.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreStatistics.Ss.Analog;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sff
{
    internal class FuelFlowReader : ICustomReader<IStatistics>
    {
        /// <summary>
        /// Explicit interface implementation, so it is reached only through
        /// ICustomReader&lt;IStatistics&gt;; a null marker in the stream yields a null result.
        /// </summary>
        IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStatistics);
        }

        private static FuelFlowStatistics ReadStatistics(DeserializationStream stream)
        {
            // The summary is read before the sensor array because the writer emits it first.
            var summary = stream.ReadNullableClass(ReadSensor);
            var sensors = stream.ReadNullableArray(ReadSensor);

            return new FuelFlowStatistics
                   {
                       Summary = summary,
                       Sensors = sensors
                   };
        }

        private static FuelFlowStatisticsSensor ReadSensor(DeserializationStream stream)
        {
            var sensorNumber = stream.ReadInt32();
            var sensorTitle = stream.ReadString();
            // The eight measurements are all read through ReadNullable, matching the writer's
            // WriteNullable calls, whereas the sensor number and title before them have no
            // nullable wrapper.
            var movementConsumptionL = stream.ReadNullable(stream.ReadDouble);
            var movementConsumptionLPer100Km = stream.ReadNullable(stream.ReadDouble);
            var engineActiveWorkConsumptionL = stream.ReadNullable(stream.ReadDouble);
            var engineActiveWorkConsumptionLPerHour = stream.ReadNullable(stream.ReadDouble);
            var engineIdleConsumptionL = stream.ReadNullable(stream.ReadDouble);
            var engineIdleConsumptionLPerHour = stream.ReadNullable(stream.ReadDouble);
            var totalConsumptionVolume = stream.ReadNullable(stream.ReadDouble);
            var totalConsumptionWeight = stream.ReadNullable(stream.ReadDouble);
            // Points uses the non-nullable ReadArray because the writer replaces null Points with
            // an empty array before writing.
            var points = stream.ReadArray(ReadAnalogSensorData);

            return new FuelFlowStatisticsSensor
                   {
                       SensorNumber = sensorNumber,
                       SensorTitle = sensorTitle,
                       MovementConsumptionL = movementConsumptionL,
                       MovementConsumptionLPer100Km = movementConsumptionLPer100Km,
                       EngineActiveWorkConsumptionL = engineActiveWorkConsumptionL,
                       EngineActiveWorkConsumptionLPerHour = engineActiveWorkConsumptionLPerHour,
                       EngineIdleConsumptionL = engineIdleConsumptionL,
                       EngineIdleConsumptionLPerHour = engineIdleConsumptionLPerHour,
                       TotalConsumptionVolumeL = totalConsumptionVolume,
                       TotalConsumptionWeightKg = totalConsumptionWeight,
                       Points = points
                   };
        }

        private static AnalogSensorValuePoint ReadAnalogSensorData(DeserializationStream stream)
        {
            // Each point is a timestamp, a value and a virtual flag, in that order.
            DateTime timestamp = stream.ReadDateTime();
            double value = stream.ReadDouble();
            var isVirtual = stream.ReadBoolean();

            return new AnalogSensorValuePoint(timestamp, value, isVirtual);
        }
    }
}
