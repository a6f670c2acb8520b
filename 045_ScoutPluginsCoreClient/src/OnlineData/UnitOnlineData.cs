/*
 * Holds a snapshot of one unit's online state: navigation, times, address, driver, hinged
 * equipment, custom sensor data and a list of sensor values. The lookup methods search that list
 * by sensor type and format, and also by sensor number when the definition gives one. The typed
 * overloads build such a definition from a sensor and convert the match with that sensor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.OnlineData;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Client.OnlineData
{
    public class UnitOnlineData
    {
        public UnitViewModel Unit { get; set; }

        public string Address { get; set; }

        public DateTime? ConnectionDateTime { get; set; }

        public DateTime? LastMessageTime { get; set; }

        public DateTime? NavigationTime { get; set; }

        public int? TotalMessages { get; set; }

        public Navigation? CurrentNavigation { get; set; }

        public Navigation? LastValidNavigation { get; set; }

        public IReadOnlyList<SensorValue> SensorValues { get; set; }

        public bool? IsCurrentNavigationValid { get; set; }

        /// <summary>
        /// False when the list is null as well as when it is empty.
        /// </summary>
        public bool HasSensorValues => SensorValues != null && SensorValues.Count > 0;

        /// <summary>
        /// Returns the first match, or null when the list is null or nothing matches. When the
        /// definition has no sensor number, a value with any number matches as long as its type and
        /// format match.
        /// </summary>
        public SensorValue? GetSensorValue(SensorDefinition sensorValueRequest)
        {
            if (SensorValues == null)
            {
                return null;
            }

            if (!sensorValueRequest.SensorNumber.HasValue)
            {
                return SensorValues.FirstOrDefault(val => sensorValueRequest.SensorType == val.SensorType && sensorValueRequest.Format == val.Format);
            }

            return SensorValues.FirstOrDefault(val => val.Number == sensorValueRequest.SensorNumber && val.SensorType == sensorValueRequest.SensorType && sensorValueRequest.Format == val.Format);
        }

        /// <summary>
        /// Uses the same matching as GetSensorValue but returns every match. It returns null when
        /// the list is null and an empty array when nothing matches.
        /// </summary>
        public SensorValue[] GetSensorValues(SensorDefinition sensorValueRequest)
        {
            if (SensorValues == null)
            {
                return null;
            }

            if (!sensorValueRequest.SensorNumber.HasValue)
            {
                return SensorValues.Where(val => sensorValueRequest.SensorType == val.SensorType && sensorValueRequest.Format == val.Format).ToArray();
            }

            return SensorValues.Where(val => val.Number == sensorValueRequest.SensorNumber && val.SensorType == sensorValueRequest.SensorType && sensorValueRequest.Format == val.Format).ToArray();
        }

        public T? GetSensorValue<T>(Sensor<T> sensor) where T : struct
        {
            // Looks up the converted value format, with the sensor's own type and number, and
            // converts the match through the sensor.
            var sensorVal = this.GetSensorValue(new SensorDefinition(sensor.SensorType, sensor.Number, SensorValueFormat.Value));
            if (sensorVal.HasValue)
            {
                return sensor.GetValue(sensorVal.Value);
            }

            return null;
        }

        public T? GetSensorRawValue<T>(Sensor<T> sensor) where T : struct
        {
            // The same as the typed GetSensorValue, except that it searches the raw value format.
            var sensorVal = this.GetSensorValue(new SensorDefinition(sensor.SensorType, sensor.Number, SensorValueFormat.RawValue));
            if (sensorVal.HasValue)
            {
                return sensor.GetValue(sensorVal.Value);
            }

            return null;
        }

        public DriverOnlineData DriverOnlineData { get; set; }

        public string HingedEquipment { get; set; }

        public IReadOnlyList<SensorCustomData> SensorCustomDatas { get; set; }
    }
}
