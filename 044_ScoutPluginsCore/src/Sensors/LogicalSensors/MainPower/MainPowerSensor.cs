/*
 * Analog sensor whose display divides the raw value by 1000. A static helper reads a stored
 * SensorValue as a nullable double.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.MainPower
{
    public class MainPowerSensor : AnalogWrapperSensor
    {
        #region Public methods

        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.MainPower; }
        }

        public static double? GetValue(SensorValue value)
        {
            return Sensor<double>.GetValue<double>(value);
        }

        #endregion Public methods
        public override string GetDisplayText(double? value)
        {

            if (!value.HasValue)
            {
                return string.Empty;
            }

            // Example: 12450 becomes "12.450 " plus the unit text, with three decimals always
            // shown and the current culture's separator.
            return ((double)value/1000).ToString("0.000 " + Resources.Sensors_MainPowerMeasureText);
        }
    }
}
