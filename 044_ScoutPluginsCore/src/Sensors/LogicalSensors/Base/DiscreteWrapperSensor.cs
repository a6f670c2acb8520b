/*
 * Base for boolean logical sensors that pass through one discrete sensor. A non-empty link array
 * sets DiscreteSensor from its first element, or to null when that element is not discrete. A null
 * or empty array changes nothing. Values are returned unchanged, or null when unlinked. Display
 * text maps true and false to localized on and off strings.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Base
{
    public abstract class DiscreteWrapperSensor : LogicalSensor<bool>
    {
        public DiscreteSensor DiscreteSensor { get; set; }

        public override Sensor[] LinkedSensors
        {
            get { return new Sensor[] { DiscreteSensor }; }
            set 
            {
                if (value == null)
                    return;
                
                if (value.Length != 0)
                    DiscreteSensor = value[0] as DiscreteSensor;
            }
        }

        public override bool? GetValue(IDeviceData data)
        {
            if (DiscreteSensor != null)
                return DiscreteSensor.GetValue(data);
            return null;
        }

        public override bool? GetRawValue(IDeviceData data)
        {
            if (DiscreteSensor != null)
                return DiscreteSensor.GetRawValue(data);
            return null;
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
                return Properties.Resources.DiscreteSensor_OnText;

            if (value == false)
                return Properties.Resources.DiscreteSensor_OffText;

            // A null value falls back to the base display text.
            return base.GetDisplayText(value);
        }
    }
}
