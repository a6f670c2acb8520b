/*
 * Holds the per-sensor statistics for one result as an array of SensorStatistics and offers
 * lookups over it. All three searches scan the array linearly, skip null entries, and return null
 * when the array itself is null.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Ss
{
    public class SensorsStatistics : IStatistics
    {
        public SensorsStatistics()
        {
            
        }

        public SensorsStatistics(SensorStatistics[] sensors)
        {
            Sensors = sensors;
        }
        
        public SensorStatistics[] Sensors { get; set; }

        /// <summary>
        /// Matches on sensor type and format only; ValueType is not compared. A null SensorNumber
        /// in the definition accepts any number, so when two sensors share type and format, the
        /// first in the array wins.
        /// </summary>
        public SensorStatistics FindSensor(SensorDefinition sensorDefinition)
        {
            if (Sensors == null)
                return null;

            foreach (var sensor in Sensors)
            {
                if (sensor == null)
                    continue;

                if (sensor.Sensor.SensorType != sensorDefinition.SensorType)
                    continue;

                if (sensor.Sensor.Format != sensorDefinition.Format)
                    continue;

                if (sensorDefinition.SensorNumber != null && sensorDefinition.SensorNumber.Value != sensor.Sensor.SensorNumber)
                    continue;

                return sensor;
            }

            return null;
        }

        /// <summary>
        /// Requires an exact match of all four fields through SensorValueDefinition.Equals and
        /// returns the first such entry.
        /// </summary>
        public SensorStatistics FindSensor(SensorValueDefinition sensorDefinition)
        {
            if (Sensors == null)
                return null;

            foreach (var sensor in Sensors)
            {
                if (sensor == null)
                    continue;

                if (!sensor.Sensor.Equals(sensorDefinition))
                    continue;

                return sensor;
            }

            return null;
        }

        /// <summary>
        /// Returns every entry of the given type in array order, or an empty array when none match.
        /// </summary>
        public SensorStatistics[] FindSensors(SensorType sensorType)
        {
            if (Sensors == null)
                return null;

            var sensors = new List<SensorStatistics>(Sensors.Length);
            foreach (var sensor in Sensors)
            {
                if (sensor == null)
                    continue;

                if (sensor.Sensor.SensorType != sensorType)
                    continue;

                sensors.Add(sensor);
            }

            return sensors.ToArray();
        }

    }
}
