/*
 * Turns one linked sensor into an on/off work state. A discrete sensor's reading is passed
 * through, while an analog reading counts as on only when it is strictly above
 * MinDefiningSensorValue. The linked sensor is assigned through LinkedSensors. The threshold and
 * an optional specific name are stored as string settings through SerializeSettings and
 * DeserializeSettings. True and false readings get this sensor's own display texts.
 */
using Scout.Infrastructure;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using Single = System.Double;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ActiveWork
{
    /// <summary>
    /// Represents active work subsystem sensor.
    /// </summary>
    public class ActiveWorkSensor : LogicalSensor<bool>
    {
        /// <summary>
        /// Gets the type of the sensor.
        /// </summary>
        public override SensorType SensorType
        {
            get { return SensorType.ActiveWork; }
        } 

        /// <summary>
        /// The linked source sensor. Only Sensor&lt;bool&gt; and Sensor&lt;double&gt; instances
        /// produce a value; any other type, or null, makes both value methods return null.
        /// </summary>
        public Sensor DefiningSensor
        {
            get;
            set;
        }

        /// <summary>
        /// Analog threshold compared with a strict greater-than, so a reading equal to it counts as
        /// off.
        /// </summary>
        public double MinDefiningSensorValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the specific name of attached attribute.
        /// </summary>
        /// <value>The specific sensor name.</value>

        public string SpecificName
        {
            get;
            set;
        }

        #region Implementation of ILinkedSensorsBehavior.

        public override Sensor[] LinkedSensors
        {
            // Always a one-element array, whose element is null when no defining sensor is set.
            get { return new Sensor[] { DefiningSensor }; }
            set
            {
                // Cleared first so that a null or empty array unlinks the sensor; only the first
                // element is used.
                this.DefiningSensor = null;
                if (value == null)
                {
                    return;
                }

                if (value.Length > 0)
                {
                    this.DefiningSensor = value[0];
                }
            }
        }

        #endregion

        #region Overrides of LogicalSensor<bool>

        public override bool? GetValue(IDeviceData data)
        {
            bool? state = null;

            if (this.DefiningSensor is Sensor<bool>)
            {
                state = (this.DefiningSensor as Sensor<bool>).GetValue(data);
            }

            // Single is aliased to double in this file, so this branch handles analog double
            // sensors.
            if (this.DefiningSensor is Sensor<Single>)
            {
                Single? state2 = (this.DefiningSensor as Sensor<Single>).GetValue(data);
                // With a threshold of 5, a reading of 5 gives false, 5.1 gives true, and a missing
                // reading stays null.
                state = state2.HasValue ? state2.Value > this.MinDefiningSensorValue : (bool?)null;
            }

            return state.HasValue ? state.Value : (bool?)null;
        }

        /// <summary>
        /// Same mapping as GetValue, but built on the linked sensor's raw reading.
        /// </summary>
        public override bool? GetRawValue(IDeviceData data)
        {
            bool? state = null;

            if (this.DefiningSensor is Sensor<bool>)
            {
                state = (this.DefiningSensor as Sensor<bool>).GetRawValue(data);
            }

            if (this.DefiningSensor is Sensor<Single>)
            {
                Single? state2 = (this.DefiningSensor as Sensor<Single>).GetRawValue(data);
                state = state2.HasValue ? state2.Value > this.MinDefiningSensorValue : (bool?)null;
            }

            return state.HasValue ? state.Value : (bool?)null;
        }

        /// <summary>
        /// Reads a stored SensorValue back as a nullable bool through the generic
        /// GetValue&lt;bool&gt; helper.
        /// </summary>
        public new static bool? GetValue(SensorValue value)
        {
            return GetValue<bool>(value);
        }

        #endregion

        #region Implementation of ISerializable.

        public override IDictionary<string, string> SerializeSettings()
        {
            Dictionary<string, string> data = new Dictionary<string, string>(base.SerializeSettings());
            // Invariant culture keeps the decimal point as "." whatever the machine locale. Add
            // throws if the base settings already hold this key.
            data.Add("actwork_min", this.MinDefiningSensorValue.ToString(CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(this.SpecificName))
            {
                // A null or empty name is not written, so it reads back as null.
                data["actwork_spn"] = this.SpecificName;
            }
            return data;
        }

        public override void DeserializeSettings(IDictionary<string, string> data)
        {
            base.DeserializeSettings(data);

            // Reset before reading, so settings without the key yield 0 rather than a value left
            // from an earlier load.
            this.MinDefiningSensorValue = 0;
            if (data.ContainsKey("actwork_min"))
            {
                this.MinDefiningSensorValue = ConvertHelper.ParseToDouble(data["actwork_min"]);
            }

            string sensorName;

            // A missing key leaves sensorName null through TryGetValue, and an empty value is
            // turned into null too, so SpecificName is never an empty string after loading.
            if (data.TryGetValue("actwork_spn", out sensorName) &&
                string.IsNullOrEmpty(sensorName))
            {
                sensorName = null;
            }

            this.SpecificName = sensorName;
        }

        #endregion

        #region Overrides of LogicalSensor<bool>.

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Resources.ActiveWorkSensor_DisplayText_On;
            }

            if (value == false)
            {
                return Resources.ActiveWorkSensor_DisplayText_Off;
            }

            // A null value falls back to the base class's text.
            return base.GetDisplayText(value);
        }

        #endregion
    }
}
