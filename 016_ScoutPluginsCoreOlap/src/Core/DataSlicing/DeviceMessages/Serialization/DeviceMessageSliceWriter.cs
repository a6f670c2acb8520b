/*
 * Encodes a device-message slice in the version 1 layout read by DeviceMessageSliceReader: a
 * version byte, a presence flag with the optional initial timestamp and count, then the point
 * count and each point as an offset from the slice timestamp plus its count.
 */
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.DeviceMessages.Serialization
{
    internal class DeviceMessageSliceWriter
    {
        private const byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, DeviceMessageSlice slice)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteByte(Version);
            
            // A null slice is written as an empty one, with no initial point and zero points, so
            // the reader still finds a complete record.
            if (slice == null) slice = new DeviceMessageSlice(null, new DeviceMessagesSlicePoint[0]);
     
            writer.WriteBoolean(slice.InitialPoint.HasValue); 
            if (slice.InitialPoint.HasValue)
            {
                writer.WriteDateTime(slice.InitialPoint.Value.TimestampUtc);
                writer.WriteInt64(slice.InitialPoint.Value.MessagesCount);
            }

            // A null Points list is written as length 0 and reads back as an empty list.
            if (slice.Points == null || slice.Points.Count == 0)
            {
                writer.WriteLength(0);
                return;
            }

            writer.WriteLength(slice.Points.Count);
            foreach (var point in slice.Points)
            {
                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                writer.WriteInt64(point.MessagesCount);
            }
        }

    }
}
