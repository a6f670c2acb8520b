/*
 * Pairs a sensor definition with its series of timestamped points. Each point stores its value
 * boxed as System.ValueType, and the definition's ValueType tells the serializers how to encode
 * it.
 */
using System;

namespace Scout.Plugins.Core.CoreStatistics.Ss
{
    public class SensorStatistics
    {
        public SensorValueDefinition Sensor { get; set; }

        public SensorValuePoint[] Points { get; set; }
    }

    public struct SensorValuePoint
    {
        public SensorValuePoint(DateTime timestamp, ValueType value, bool isVirtual = false)
            : this()
        {
            Timestamp = timestamp;
            Value = value;
            IsVirtual = isVirtual;
        }
        public DateTime Timestamp { get; private set; }
        public ValueType Value { get; private set; }
        public bool IsVirtual { get; private set; }
    }
}
