/*
 * A configurable on/off sensor over one linked sensor. A discrete reading is used as is, while an
 * analog reading becomes true when it lies inside the inclusive range between
 * AnalogRangeLowerThreshold and AnalogRangeUpperThreshold. UseInversion set to true flips either
 * result. The filtered and raw value methods follow the same steps. Settings are saved only for
 * properties that are set, and loading accepts both short keys and longer UniversalSensor_ keys,
 * the longer one winning when both are present.
 */
using Scout.Infrastructure;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using System.Collections.Generic;
using System.Globalization;
using Single = System.Double;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Universal
{
    public class UniversalSensor : LogicalSensor<bool>
    {
        #region Sensor definition properties

        /// <summary>
        /// Source of the reading. Only Sensor&lt;bool&gt; and Sensor&lt;double&gt; are handled; any
        /// other type, or null, yields null.
        /// </summary>
        public Sensor DefiningSensor
        {
            get;
            set;
        }

        public string IndividualName
        {
            get;
            set;
        }

        /// <summary>
        /// Both thresholds must be set and the lower must not exceed the upper; otherwise analog
        /// readings map to null.
        /// </summary>
        public double? AnalogRangeLowerThreshold
        {
            get;
            set;
        }

        public double? AnalogRangeUpperThreshold
        {
            get;
            set;
        }

        /// <summary>
        /// Persisted in settings with surrounding whitespace trimmed on save.
        /// </summary>
        public string ActivatedDisplayText
        {
            get;
            set;
        }

        public string DeactivatedDisplayText
        {
            get;
            set;
        }

        /// <summary>
        /// Three-state flag: only true inverts; false and null leave results as they are, and null
        /// is not written to settings.
        /// </summary>
        public bool? UseInversion
        {
            get;
            set;
        }

        #endregion

        #region Overrides of LogicalSensor<bool>

        public override SensorType SensorType
        {
            get { return SensorType.UniversalSensor; }
        }

        public override bool? GetValue(IDeviceData data)
        {
            var definingSensor = this.DefiningSensor;
            if (definingSensor == null)
            {
                return null;
            }

            var discreteSensor = definingSensor as Sensor<bool>;
            if (discreteSensor != null)
            {
                var value = discreteSensor.GetValue(data);
                // Inversion applies only to a present reading, so null stays null.
                if (value.HasValue && UseInversion == true)
                {
                    return !value.Value;
                }

                return value;
            }

            // Single is aliased to double in this file, so this branch catches analog sensors.
            var analogSensor = definingSensor as Sensor<Single>;
            if (analogSensor != null)
            {
                var value = analogSensor.GetValue(data);
                // With a range of 10 to 20, a reading of 20 gives true and 20.5 gives false; with
                // UseInversion true those become false and true.
                var discretizedValue = DiscretizeAnalogValue(value);
                if (discretizedValue.HasValue && UseInversion == true)
                {
                    return !discretizedValue.Value;
                }

                return discretizedValue;
            }

            // A linked sensor of any other type gives no value.
            return null;
        }

        /// <summary>
        /// Mirrors GetValue step by step, but reads the linked sensor's raw value.
        /// </summary>
        public override bool? GetRawValue(IDeviceData data)
        {
            var definingSensor = this.DefiningSensor;
            if (definingSensor == null)
            {
                return null;
            }

            var discreteSensor = definingSensor as Sensor<bool>;
            if (discreteSensor != null)
            {
                var value = discreteSensor.GetRawValue(data);
                if (value.HasValue && UseInversion == true)
                {
                    return !value.Value;
                }

                return value;
            }

            var analogSensor = definingSensor as Sensor<Single>;
            if (analogSensor != null)
            {
                var value = analogSensor.GetRawValue(data);
                var discretizedValue = DiscretizeAnalogValue(value);
                if (discretizedValue.HasValue && UseInversion == true)
                {
                    return !discretizedValue.Value;
                }

                return discretizedValue;
            }
         
            return null;
        }

        /// <summary>
        /// Returns the generic discrete texts for true and false; null falls back to the base text.
        /// </summary>
        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Resources.DiscreteSensor_OnText;
            }

            if (value == false)
            {
                return Resources.DiscreteSensor_OffText;
            }

            return base.GetDisplayText(value);
        }

        public override IDictionary<string, string> SerializeSettings()
        {
            var settings = new Dictionary<string, string>(base.SerializeSettings());

            // Null properties are omitted, so loading leaves their current values in place rather
            // than clearing them.
            if (IndividualName != null)
            {
                settings["us_name"] = IndividualName;
            }

            if (AnalogRangeLowerThreshold.HasValue)
            {
                // Invariant culture keeps "." as the decimal separator, so the stored text does
                // not depend on the machine locale.
                settings["us_arange_from"] = AnalogRangeLowerThreshold.Value.ToString(CultureInfo.InvariantCulture);
            }

            if (AnalogRangeUpperThreshold.HasValue)
            {
                settings["us_arange_to"] = AnalogRangeUpperThreshold.Value.ToString(CultureInfo.InvariantCulture);
            }

            if (ActivatedDisplayText != null)
            {
                // Whitespace is trimmed on save only; texts loaded back are used exactly as
                // stored.
                settings["us_state_on"] = ActivatedDisplayText.Trim();
            }

            if (DeactivatedDisplayText != null)
            {
                settings["us_state_off"] = DeactivatedDisplayText.Trim();
            }

            if (UseInversion.HasValue)
            {
                // Written as "True" or "False"; a null flag writes nothing, so reloading keeps
                // whatever value the sensor already had.
                settings["us_inv"] = UseInversion.Value.ToString();
            }

            return settings;
        }

        public override void DeserializeSettings(IDictionary<string, string> data)
        {
            base.DeserializeSettings(data);

            // Base settings are applied before this check, so the base class still receives a null
            // dictionary.
            if (data == null)
            {
                return;
            }

            if (data.ContainsKey("us_name"))
            {
                IndividualName = data["us_name"];
            }

            // Checked after the short key, so this longer key overrides it when both exist; the
            // same order holds for every pair below.
            if (data.ContainsKey("UniversalSensor_IndividualName"))
            {
                IndividualName = data["UniversalSensor_IndividualName"];
            }

            double value;

            // A missing or unparseable value leaves the threshold unchanged rather than clearing
            // it.
            if (data.ContainsKey("us_arange_from") &&
                ConvertHelper.TryParseToDouble(data["us_arange_from"], out value))
            {
                this.AnalogRangeLowerThreshold = value;
            }

            if (data.ContainsKey("UniversalSensor_AnalogRangeLowerThreshold") &&
                ConvertHelper.TryParseToDouble(data["UniversalSensor_AnalogRangeLowerThreshold"], out value))
            {
                this.AnalogRangeLowerThreshold = value;
            }

            if (data.ContainsKey("us_arange_to") &&
                ConvertHelper.TryParseToDouble(data["us_arange_to"], out value))
            {
                this.AnalogRangeUpperThreshold = value;
            }

            if (data.ContainsKey("UniversalSensor_AnalogRangeUpperThreshold") &&
                ConvertHelper.TryParseToDouble(data["UniversalSensor_AnalogRangeUpperThreshold"], out value))
            {
                this.AnalogRangeUpperThreshold = value;
            }

            if (data.ContainsKey("us_state_on"))
            {
                ActivatedDisplayText = data["us_state_on"];
            }

            if (data.ContainsKey("UniversalSensor_ActivatedDisplayText"))
            {
                ActivatedDisplayText = data["UniversalSensor_ActivatedDisplayText"];
            }

            if (data.ContainsKey("us_state_off"))
            {
                DeactivatedDisplayText = data["us_state_off"];
            }

            if (data.ContainsKey("UniversalSensor_DeactivatedDisplayText"))
            {
                DeactivatedDisplayText = data["UniversalSensor_DeactivatedDisplayText"];
            }

            if (data.ContainsKey("us_inv"))
            {
                // Convert.ToBoolean throws a FormatException for text that is not a boolean
                // string.
                this.UseInversion = System.Convert.ToBoolean(data["us_inv"]);
            }
        }

        #endregion

        #region Implementation of ILinkedSensorsBehavior

        public override Sensor[] LinkedSensors
        {
            get { return new Sensor[] { DefiningSensor }; }
            set
            {
                // A null or empty array keeps the current DefiningSensor instead of clearing it;
                // elements after the first are ignored.
                if ((value == null) ||
                    (value.Length == 0))
                {
                    return;
                }

                DefiningSensor = value[0];
            }
        }

        #endregion
        /// <summary>
        /// Gets a value indicating whether specified analogValue lays in <see cref="UniversalSensor.AnalogRangeLowerThreshold"/> and 
        /// <see cref="UniversalSensor.AnalogRangeUpperThreshold"/>  or not.
        /// </summary>
        /// <remarks>If analogValue range is completely lies in Analog sensor range. Returns true, elase false.</remarks>
        private bool? DiscretizeAnalogValue(Single? analogValue)
        {
            // A missing reading gives null before any range check.
            if (analogValue == null)
            {
                return null;
            }

            var lowerThreshold = AnalogRangeLowerThreshold;
            var upperTreshold = AnalogRangeUpperThreshold;

            // An incomplete range gives null, not false.
            if (lowerThreshold == null || upperTreshold == null)
            {
                return null;
            }

            // A range with the lower bound above the upper, such as 20 to 10, gives null.
            if (lowerThreshold > upperTreshold)
            {
                return null;
            }

            // Both bounds are inclusive.
            return lowerThreshold <= analogValue && analogValue <= upperTreshold;
        }
    }
}
