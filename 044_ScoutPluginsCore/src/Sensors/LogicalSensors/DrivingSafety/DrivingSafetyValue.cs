/*
 * Holds one driving-safety reading (two doubles and three nullable on/off flags) and classifies
 * the first double by sign.
 */
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.DrivingSafety
{
    public struct DrivingSafetyValue
    {
        /// <summary>
        /// Magnitudes below this count as zero, so 0.00005 gives None.
        /// </summary>
        private const double Epsilon = 0.0001;

        /// <summary>
        /// Chaining to this() zeroes all fields first, so the auto-properties can then be set.
        /// </summary>
        public DrivingSafetyValue(double accelerationsBrakingsValue, double accelToSideBrakingsValue, bool? areMainBeamsOn, bool? areDippedBeamsOn, bool? isSeatBeltOn) : this()
        {
            AccelerationsBrakingsValue = accelerationsBrakingsValue;
            AccelToSideBrakingsValue = accelToSideBrakingsValue;
            AreMainBeamsOn = areMainBeamsOn;
            AreDippedBeamsOn = areDippedBeamsOn;
            IsSeatBeltOn = isSeatBeltOn;
        }

        public double AccelerationsBrakingsValue { get; set; }
        public double AccelToSideBrakingsValue { get; set; }
        public bool? AreMainBeamsOn { get; set; }
        public bool? AreDippedBeamsOn { get; set; }
        public bool? IsSeatBeltOn { get; set; }

        public AccelerationsBrakingsState AccelerationsBrakingsState
        {
            get
            {
                if (Math.Abs(AccelerationsBrakingsValue) < Epsilon)
                {
                    return AccelerationsBrakingsState.None;
                }
                // Negative values give Braking, and so does NaN because the comparison is false.
                if (!(AccelerationsBrakingsValue > 0))
                {
                    return AccelerationsBrakingsState.Braking;
                }
                return AccelerationsBrakingsState.Acceleration;
            }
        }

        /// <summary>
        /// Both readings are 0, giving None, and all flags are null.
        /// </summary>
        public static DrivingSafetyValue Empty = new DrivingSafetyValue();
    }
}
