/*
 * Encodes a track speed slice in the version-1 obsolete layout that the obsolete reader decodes.
 * It writes a version byte, a presence flag and the full initial point, then a length and the
 * points. Each point is written as a slice timestamp offset, a raw double speed and an open flag.
 */
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackSpeed.Serialization.Obsolete
{
    internal class TrackSpeedSliceWriter
    {
        private const byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackSpeedSlice slice)
        {
            if (writer == null)
                return;

            writer.WriteByte(Version);

            // A null slice is written as an empty one, so the reader still gets a complete record
            // with no initial point and length 0.
            if (slice == null)
                slice = new TrackSpeedSlice(null, new TrackSpeedSlicePoint[0]);

            writer.WriteBoolean(slice.InitialPoint.HasValue);
            if (slice.InitialPoint.HasValue)
            {
                writer.WriteDateTime(slice.InitialPoint.Value.TimestampUtc);
                writer.WriteDouble(slice.InitialPoint.Value.SpeedKmh);
                writer.WriteBoolean(slice.InitialPoint.Value.IsOpenned);
            }
            // Null and empty point lists both end the record with length 0.
            if (slice.Points == null || slice.Points.Count == 0)
            {
                writer.WriteLength(0);
                return;
            }

            writer.WriteLength(slice.Points.Count);
            foreach (var point in slice.Points)
            {
                // The offset is taken from the same slice timestamp the reader adds back.
                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);

                writer.WriteDouble(point.SpeedKmh);

                writer.WriteBoolean(point.IsOpenned);
            }
        }
    }
}
