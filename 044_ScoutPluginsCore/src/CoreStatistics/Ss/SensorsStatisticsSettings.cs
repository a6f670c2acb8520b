/*
 * Holds an array of SensorDefinition as statistics settings, and compares two settings objects by
 * their arrays.
 */
using System;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Ss
{
    public class SensorsStatisticsSettings : IStatisticsSettings, IEquatable<IStatisticsSettings>, IEquatable<SensorsStatisticsSettings>
    {
        public SensorsStatisticsSettings()
        {
            
        }

        public SensorsStatisticsSettings(SensorDefinition[] sensors)
            : this()
        {
            Sensors = sensors;
        }

        public SensorDefinition[] Sensors { get; set; }

        /// <summary>
        /// Arrays that are the same reference, including both null, are equal, while one null and
        /// one empty array are not. Otherwise the lengths must match and each pair is compared with
        /// static object.Equals, which defers to SensorDefinition's own equality, so element order
        /// matters.
        /// </summary>
        public bool Equals(SensorsStatisticsSettings other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (Sensors == other.Sensors)
                return true;

            if (Sensors == null || other.Sensors == null)
                return false;

            if (Sensors.Length != other.Sensors.Length)
                return false;

            for (var i = 0; i < Sensors.Length && i < other.Sensors.Length; i++)
            {
                if (!Equals(Sensors[i], other.Sensors[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Any other settings type becomes null through the as cast and compares as unequal.
        /// </summary>
        public bool Equals(IStatisticsSettings other)
        {
            return Equals(other as SensorsStatisticsSettings);
        }
    }
}
