/*
 * Exposes the linked analog reading as battery level, rounded to a whole number before the
 * localized unit. Math.Round uses banker's rounding, so 42.5 shows as 42.
 */
using System;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.BatteryLevel
{
    public class BatteryLevelSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType 
        { 
            get { return SensorType.BatteryLevel; }
        }

        public override string GetDisplayText(double? value)
        {
            if (!value.HasValue)
                return string.Empty;            
            return string.Format("{0} {1}", Math.Round(value.Value), Properties.Resources.Sensors_BatteryLevelMeasureUnit);
        }
    }
}
