/*
 * Discrete sensor that groups six linked sensors and exposes them both as typed properties and as
 * one positional array. The array order is fixed: forward collision, pedestrian, the third boolean
 * warning, lane departure, headway, then tamper. Its own display text is always empty, so any
 * readable output has to come from the linked sensors.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Mobileye
{
    public class MobileyeSensor : DiscreteWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.Mobileye; }
        }

        public Sensor<bool> FcwSensor { get; set; }
        public Sensor<bool> PcwSensor { get; set; }
        public Sensor<bool> UfwcSensor { get; set; }

        public Sensor<double> LdwSensor { get; set; }
        public Sensor<double> HmwSensor { get; set; }

        public Sensor<bool> TamperSensor { get; set; }

        /// <summary>
        /// The getter builds a new array on every call, holding null for any unset link.
        /// </summary>
        public override Sensor[] LinkedSensors
        {
            get
            {
                return new Sensor[]{FcwSensor, PcwSensor, UfwcSensor, LdwSensor, HmwSensor, TamperSensor};
            }
            set
            {
                // Clearing first means a null or shorter array leaves the links it does not reach
                // as null, e.g. a length-4 array leaves HmwSensor and TamperSensor null.
                FcwSensor = null;
                PcwSensor = null;
                UfwcSensor = null;
                LdwSensor = null;
                HmwSensor = null;
                TamperSensor = null;
                if (value == null)
                {
                    return;
                }
                
                if (value.Length > 0)
                {
                    // The as-cast gives null instead of throwing when an element has the wrong
                    // value type.
                    FcwSensor = value[0] as Sensor<bool>;
                }
                if (value.Length > 1)
                {
                    PcwSensor = value[1] as Sensor<bool>;
                }
                if (value.Length > 2)
                {
                    UfwcSensor = value[2] as Sensor<bool>;
                }
                if (value.Length > 3)
                {
                    LdwSensor = value[3] as Sensor<double>;
                }
                if (value.Length > 4)
                {
                    HmwSensor = value[4] as Sensor<double>;
                }
                if (value.Length > 5)
                {
                    TamperSensor = value[5] as Sensor<bool>;
                }
            }
        }

        /// <summary>
        /// Returns an empty string for every input, including null.
        /// </summary>
        public override string GetDisplayText(bool? value)
        {
            return string.Empty;
        }
    }
}
