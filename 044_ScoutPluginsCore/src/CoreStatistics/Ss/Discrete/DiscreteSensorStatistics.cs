/*
 * Converts generic sensor statistics into a series of boolean points for discrete sensors. Both
 * GetSensorValues overloads walk the source Points in order and keep each point's timestamp and
 * virtual flag. They skip points whose value is null or cannot be converted by Convert.ToBoolean.
 * The second overload can also place a caller-supplied point in front of the series.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Discrete
{
    public class DiscreteSensorStatistics
    {
        /// <summary>
        /// Returns null when the input or its Points array is null, and an empty Points array when
        /// nothing converts. Numeric values map non-zero to true, so 0 gives false and 5 gives
        /// true.
        /// </summary>
        public static DiscreteSensorStatistics GetSensorValues(SensorStatistics sensorStatistics)
        {
            if (sensorStatistics == null)
                return null;

            var sensorValues = sensorStatistics.Points;
            if (sensorValues == null)
                return null;

            var points = new List<DiscreteSensorValuePoint>(sensorValues.Length);
            foreach (var sensorValue in sensorValues)
            {
                if (sensorValue.Value == null)
                    continue;

                // A value Convert.ToBoolean rejects, such as a boxed DateTime, throws and is
                // caught here. That point is dropped rather than failing the whole conversion.
                try
                {
                    points.Add(new DiscreteSensorValuePoint(sensorValue.Timestamp, Convert.ToBoolean(sensorValue.Value), sensorValue.IsVirtual));
                }
                catch (Exception)
                {
                }
            }

            return new DiscreteSensorStatistics { Points = points.ToArray() };
        }

        public static DiscreteSensorStatistics GetSensorValues(SensorStatistics sensorStatistics, DiscreteSensorValuePoint defaultPoint)
        {
            if (sensorStatistics == null)
                return null;

            var sensorValues = sensorStatistics.Points;
            if (sensorValues == null)
                return null;

            var points = new List<DiscreteSensorValuePoint>(sensorValues.Length + 1);
            // The default point is prepended only if the raw first point, checked before null
            // filtering, is strictly later. A default at 08:00 with a first point at 09:00 is
            // added; equal timestamps or an empty source leave it out.
            if (sensorValues.Length > 0 && sensorValues[0].Timestamp > defaultPoint.Timestamp)
                points.Add(defaultPoint);

            foreach (var sensorValue in sensorValues)
            {
                if (sensorValue.Value == null)
                    continue;

                try
                {
                    points.Add(new DiscreteSensorValuePoint(sensorValue.Timestamp, Convert.ToBoolean(sensorValue.Value), sensorValue.IsVirtual));
                }
                catch (Exception)
                {
                }
            }

            return new DiscreteSensorStatistics { Points = points.ToArray() };
        }

        public DiscreteSensorValuePoint[] Points { get; set; }
    }

    /// <summary>
    /// Points are immutable: the setters are private, so values come only from the constructor.
    /// </summary>
    public struct DiscreteSensorValuePoint
    {
        public DiscreteSensorValuePoint(DateTime timestamp, bool value, bool isVirtual = false)
            : this()
        {
            Timestamp = timestamp;
            Value = value;
            IsVirtual = isVirtual;
        }
        public DateTime Timestamp { get; private set; }
        public bool Value { get; private set; }
        public bool IsVirtual { get; private set; }
    }
}
