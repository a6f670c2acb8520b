/*
 * Encodes the layout that the obsolete logical reader decodes: a version byte, the item count, and
 * then per item the sensor number, value-type byte, optional initial point, point count and points
 * stored as slice-time offsets.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors.Serialization.Obsolete
{
    using System;
    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

    internal class LogicalSensorSliceWriter
    {
        private const byte Version = 0x01;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, LogicalSensorSlice slice)
        {
            if (writer == null)
            {
                return;
            }

            // The version byte is written even for a missing slice, so readers always find it
            // first.
            writer.WriteByte(Version);

            // A null slice or null item list is written as zero items, which reads back as an
            // empty slice rather than null.
            if (slice == null || slice.Items == null)
            {
                writer.WriteLength(0);
                return;
            }

            writer.WriteLength(slice.Items.Count);

            foreach (var item in slice.Items)
            {
                writer.WriteUInt16(item.SensorNumber);
                writer.WriteByte((byte)item.ValueType);
                writer.WriteBoolean(item.InitialPoint.HasValue);

                if (item.InitialPoint.HasValue)
                {
                    writer.WriteDateTime(item.InitialPoint.Value.TimestampUtc);
                    writer.WriteValueType(item.InitialPoint.Value.Value, item.ValueType);
                }

                writer.WriteLength(item.Points.Count);

                foreach (var point in item.Points)
                {
                    // Point times are stored relative to the slice timestamp. The reader adds the
                    // same timestamp back, so both sides must use the same value.
                    writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                    writer.WriteValueType(point.Value, item.ValueType);
                }
            }
        }
    }
}
