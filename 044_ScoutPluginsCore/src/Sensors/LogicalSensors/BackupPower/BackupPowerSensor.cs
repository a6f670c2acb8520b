/*
 * Exposes the linked analog sensor's reading as backup power, shown divided by 1000 with three
 * decimals. The static GetValue hides the inherited one and reads a double straight from a stored
 * SensorValue.
 */
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.BackupPower
{
    public class BackupPowerSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType 
        { 
            get { return SensorType.BackupPower; } 
        }


        public static new double? GetValue(SensorValue value)
        {
            return Sensor<double>.GetValue<double>(value);
        }

        public override string GetDisplayText(double? value)
        {
            if (!value.HasValue)
                return string.Empty;

            // The unit text is part of the custom format string. For example, 12345 becomes 12.345
            // followed by that text.
            return (value.Value / 1000.0).ToString("0.000 " + Properties.Resources.BackupPowerSensor_MeasureText);
        }
    }
}
