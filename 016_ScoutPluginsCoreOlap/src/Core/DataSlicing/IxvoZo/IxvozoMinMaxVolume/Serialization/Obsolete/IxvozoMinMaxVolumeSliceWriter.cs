/*
 * Writes the version-1 min/max volume slice layout read by the matching Obsolete reader. It writes
 * a version byte and an Int32 tank count, then each tank's key followed by WriteTank's flag and
 * two points. Point times are stored as offsets from the slice timestamp.
 */
using System;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume.Serialization.Obsolete
{
    internal class IxvozoMinMaxVolumeSliceWriter
    {
        private const Byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoMinMaxVolumeSlice slice)
        {
            // With a null writer nothing is written, not even the version byte.
            if (writer == null) return;

            writer.WriteByte(Version);

            // A null slice or null Tanks still produces a valid stream: version plus count 0,
            // which reads back as an empty slice.
            if (slice == null || slice.Tanks == null)
            {
                writer.WriteInt32(0);
                return;
            }

            var count = slice.Tanks.Count;
            writer.WriteInt32(count);

            foreach (var pair in slice.Tanks)
            {
                writer.WriteUInt16(pair.Key);
                WriteTank(writer, sliceTimestamp, pair.Value);
            }
        }

        private static void WriteTank(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoMinMaxVolumeSliceTank tank)
        {
            // Points are written only when both exist. A tank with just one point is stored as the
            // false flag and reads back with both points null.
            var hasPoints = tank.MaxPoint != null && tank.MinPoint != null;
            writer.WriteBoolean(hasPoints);
            if (!hasPoints) return;

            // Min is written before max; the reader depends on this order.
            writer.WriteSliceTimeOffset(tank.MinPoint.Value.Timestamp - sliceTimestamp);
            writer.WriteDouble(tank.MinPoint.Value.FuelVolumeL);

            writer.WriteSliceTimeOffset(tank.MaxPoint.Value.Timestamp - sliceTimestamp);
            writer.WriteDouble(tank.MaxPoint.Value.FuelVolumeL);
        }
    }
}
