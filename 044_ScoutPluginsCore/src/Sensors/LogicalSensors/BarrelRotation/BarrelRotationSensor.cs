/*
 * Combines two linked discrete sensors, one for forward and one for backward movement, into a
 * single BarrelRotationState. LinkedSensors assigns them by position. Both value methods apply the
 * same truth table, to filtered or to raw readings. IsInverted swaps the Forward and Backward
 * results, and it is the only setting this class persists, as a "True"/"False" string.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.BarrelRotation
{
    /// <summary>
    /// Represents barrel rotating subsystem sensor.
    /// </summary>
    public class BarrelRotationSensor : LogicalSensor<BarrelRotationState>
    {
        #region Overrides of Sensor<BarrelRotationState>.

        public override SensorType SensorType
        {
            get { return SensorType.BarrelRotation; }
        }

        #endregion

        #region Implementation of ILinkedSensorsBehavior.

        public override Sensor[] LinkedSensors
        {
            // Order matters: index 0 is the forward sensor and index 1 the backward one; either
            // slot may be null.
            get { return new Sensor[] { ForwardSensor, BackwardSensor }; }
            set
            {
                // Both are cleared first, so a shorter or null array unlinks the missing
                // positions; elements beyond the second are ignored.
                ForwardSensor = null;
                BackwardSensor = null;

                if (value == null)
                {
                    return;
                }

                if (value.Length > 0)
                {
                    // The as cast turns a linked sensor that is not a DiscreteSensor into null,
                    // which later makes both value methods return null.
                    ForwardSensor = (value[0] as DiscreteSensor);
                }

                if (value.Length > 1)
                {
                    BackwardSensor = (value[1] as DiscreteSensor);
                }
            }
        }

        #endregion

        #region Overrides of LogicalSensor<BarrelRotationState>.

        /// <summary>
        /// Maps the two discrete inputs to a state: false/false is Stopped, true/false Forward,
        /// false/true Backward (these two swapped when IsInverted is set), and true/true Error. A missing sensor or a missing reading on
        /// either side gives null.
        /// </summary>
        public override BarrelRotationState? GetValue(IDeviceData data)
        {
            var forwardStateValue = ForwardSensor != null ? ForwardSensor.GetValue(data) : null;
            var backwardStateValue = BackwardSensor != null ? BackwardSensor.GetValue(data) : null;

            // Both readings are required; one missing side makes the whole state unknown rather
            // than guessing from the other.
            if (!forwardStateValue.HasValue || !backwardStateValue.HasValue)
            {
                return null;
            }

            if (forwardStateValue == false && backwardStateValue == false)
            {
                return BarrelRotationState.Stopped;
            }

            if (forwardStateValue == true && backwardStateValue == false)
            {
                // Forward true and backward false with IsInverted set gives Backward.
                return IsInverted ? BarrelRotationState.Backward : BarrelRotationState.Forward;
            }

            if (forwardStateValue == false && backwardStateValue == true)
            {
                return IsInverted ? BarrelRotationState.Forward : BarrelRotationState.Backward;
            }

            // Only the true/true case reaches here, since every other combination of two present
            // booleans has already returned.
            return BarrelRotationState.Error;
        }

        /// <summary>
        /// Same truth table as GetValue, applied to the linked sensors' raw readings.
        /// </summary>
        public override BarrelRotationState? GetRawValue(IDeviceData data)
        {
            var forwardStateValue = ForwardSensor != null ? ForwardSensor.GetRawValue(data) : null;
            var backwardStateValue = BackwardSensor != null ? BackwardSensor.GetRawValue(data) : null;

            if (!forwardStateValue.HasValue || !backwardStateValue.HasValue)
            {
                return null;
            }

            if (forwardStateValue == false && backwardStateValue == false)
            {
                return BarrelRotationState.Stopped;
            }

            if (forwardStateValue == true && backwardStateValue == false)
            {
                return IsInverted ? BarrelRotationState.Backward : BarrelRotationState.Forward;
            }

            if (forwardStateValue == false && backwardStateValue == true)
            {
                return IsInverted ? BarrelRotationState.Forward : BarrelRotationState.Backward;
            }

            return BarrelRotationState.Error;
        }

        public override string GetDisplayText(BarrelRotationState? value)
        {
            // Null, and any state outside the four listed values, falls through to the base text.
            switch (value)
            {
                case BarrelRotationState.Backward:
                    return Resources.SensorBarrelState_BackwardText;
                case BarrelRotationState.Forward:
                    return Resources.SensorBarrelState_ForwardText;
                case BarrelRotationState.Stopped:
                    return Resources.SensorBarrelState_StoppedText;
                case BarrelRotationState.Error:
                    return Resources.SensorBarrelState_ErrorText;
            }

            return base.GetDisplayText(value);
        }

        #endregion

        #region Implementation of ISerializable.

        public override IDictionary<string, string> SerializeSettings()
        {
            var data = new Dictionary<string, string>(base.SerializeSettings());
            // bool.ToString writes "True" or "False", which Convert.ToBoolean reads back
            // regardless of case.
            data.Add("barrot_inv", IsInverted.ToString());
            return data;
        }

        public override void DeserializeSettings(IDictionary<string, string> data)
        {
            base.DeserializeSettings(data);

            // Reset first, so settings without the key leave the sensor non-inverted. A value that
            // is not a boolean string makes Convert.ToBoolean throw a FormatException.
            IsInverted = false;
            if (data.ContainsKey("barrot_inv"))
            {
                IsInverted = System.Convert.ToBoolean(data["barrot_inv"]);
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether forward and backward states should be swapped or not.
        /// </summary>
        public bool IsInverted
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a sensor to check if barrel rotates forward.
        /// </summary>
        public DiscreteSensor ForwardSensor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a sensor to check if barrel rotates backward.
        /// </summary>
        public DiscreteSensor BackwardSensor
        {
            get;
            set;
        }

        /// <summary>
        /// Reads a stored SensorValue back as a nullable BarrelRotationState through the generic
        /// helper.
        /// </summary>
        public static BarrelRotationState? GetValue(SensorValue value)
        {
            return GetValue<BarrelRotationState>(value);
        }
    }
}
