/*
 * Holds the four millisecond bounds the device sensor reader takes from the stream header: the
 * minimum and maximum timestamp for initial points, and the same pair for final points.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.DeviceSensors.Serialization.Standard
{
    internal class DeviceSensorSliceBoundsInfo
    {
        public long InitialTimestampMinMs
        {
            get;
            set;
        }

        public long InitialTimestampMaxMs
        {
            get;
            set;
        }

        public long FinalTimestampMinMs
        {
            get;
            set;
        }

        public long FinalTimestampMaxMs
        {
            get;
            set;
        }
    }
}
