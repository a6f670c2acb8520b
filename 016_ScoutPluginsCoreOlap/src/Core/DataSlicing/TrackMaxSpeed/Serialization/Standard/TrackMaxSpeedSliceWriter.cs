/*
 * Writes the layout the standard reader expects: version byte 1, a has-value flag, then the speed
 * as a double only when present. A null writer or null slice writes nothing, not even the version.
 */
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMaxSpeed.Serialization.Standard
{
    public class TrackMaxSpeedSliceWriter
    {
        private static readonly byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMaxSpeedSlice data)
        {
            if (writer == null || data == null)
            {
                return;
            }

            writer.WriteByte(Version);

            writer.WriteBoolean(data.MaxSpeedKmh.HasValue);
            if (data.MaxSpeedKmh.HasValue)
            {
                writer.WriteDouble(data.MaxSpeedKmh.Value);
            }
        }
    }
}
