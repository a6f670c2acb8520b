/*
 * Immutable record of six 16-bit readings, an amplitude and an increasing value for each of the X,
 * Y and Z axes. Values are set only through the constructor. The serialization reader and writer
 * pass them in the constructor's parameter order.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.Strike3D
{
    public class Strike3DInfo
    {
        /// <summary>
        /// Parameters are positional and all share one type, so reordering them silently shifts
        /// values between axes in the reader.
        /// </summary>
        public Strike3DInfo(short accelerationAmplitudeX,
                            short accelerationAmplitudeY,
                            short accelerationAmplitudeZ,
                            short accelerationIncreacingX,
                            short accelerationIncreacingY,
                            short accelerationIncreacingZ)
        {
            AccelerationAmplitudeX = accelerationAmplitudeX;
            AccelerationAmplitudeY = accelerationAmplitudeY;
            AccelerationAmplitudeZ = accelerationAmplitudeZ;
            AccelerationIncreacingX = accelerationIncreacingX;
            AccelerationIncreacingY = accelerationIncreacingY;
            AccelerationIncreacingZ = accelerationIncreacingZ;
        }

        /// <summary>
        /// Private setters keep every value fixed after construction.
        /// </summary>
        public short AccelerationAmplitudeX
        {
            get;
            private set;
        }

        public short AccelerationAmplitudeY
        {
            get;
            private set;
        }

        public short AccelerationAmplitudeZ
        {
            get;
            private set;
        }

        public short AccelerationIncreacingX
        {
            get;
            private set;
        }

        public short AccelerationIncreacingY
        {
            get;
            private set;
        }

        public short AccelerationIncreacingZ
        {
            get;
            private set;
        }
    }
}
