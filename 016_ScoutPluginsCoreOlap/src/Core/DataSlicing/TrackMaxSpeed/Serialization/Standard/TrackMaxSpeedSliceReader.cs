/*
 * Reads the standard max-speed layout: a version byte that must be 1, a flag, and a double present
 * only when the flag is set; otherwise the speed is null. A null reader yields null, and a wrong
 * version throws SerializationException.
 */
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMaxSpeed.Serialization.Standard
{
    public class TrackMaxSpeedSliceReader
    {
        private static readonly byte Version = 1;

        public TrackMaxSpeedSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
            {
                return null;
            }

            if (reader.ReadByte() != Version)
            {
                throw new SerializationException("Version mismatch");
            }

            double? maxSpeedKmh = null;

            if (reader.ReadBoolean())
            {
                maxSpeedKmh = reader.ReadDouble();
            }

            return new TrackMaxSpeedSlice(maxSpeedKmh);
        }
    }
}
