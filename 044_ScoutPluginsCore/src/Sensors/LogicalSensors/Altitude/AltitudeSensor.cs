/*
 * Reads altitude in metres from a device record's navigation fix, optionally checked and
 * normalized by a NavigationValidator; the filtered and raw values are computed the same way.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Altitude
{
    /// <summary>
    /// Represents altitude sensor.
    /// </summary>
    public class AltitudeSensor : Sensor<double>
    {
        /// <summary>
        /// Gets or sets navigation data validator.
        /// </summary>
        public NavigationValidator NavigationValidator { get; set; }

        #region Overrides of Sensor<double>

        public override SensorType SensorType
        {
            get { return SensorType.Altitude; }
        }

        public override double? GetValue(IDeviceData data)
        {
            // There is no separate filtering step: the processed value is the raw one.
            return GetRawValue(data);
        }

        public override double? GetRawValue(IDeviceData data)
        {
            // Without device data or a navigation fix there is no altitude to report.
            if ((data == null) ||
                (!data.Navigation.HasValue))
            {
                return null;
            }

            var validator = this.NavigationValidator;

            // When a validator is set and rejects the whole fix, the altitude is dropped too, even
            // if present.
            if (validator != null && (!validator.ValidateNavigation(data.Navigation.Value)))
            {
                return null;
            }

            var result = data.Navigation.Value.AltitudeM;

            // Normalization runs only with a validator and a present altitude; without a validator
            // the fix's altitude is returned unchanged.
            if ((validator != null) &&
                (result.HasValue))
            {
                return validator.NormalizeAltitudeM(result.Value);
            }

            return result;
        }

        #endregion

        public new static double? GetValue(SensorValue value)
        {
            return GetValue<double>(value);
        }
    }
}
