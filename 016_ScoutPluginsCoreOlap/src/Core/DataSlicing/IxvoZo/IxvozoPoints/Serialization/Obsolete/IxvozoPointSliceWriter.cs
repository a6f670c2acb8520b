/*
 * Writes a point slice in the older layout that the Obsolete IxvozoPointSliceReader reads: version
 * byte 1, an Int32 tank count, then each tank's ushort key and data. Each tank writes an optional
 * filtered initial point, the filtered list, an optional earliest-and-initial pair and the second
 * list, with list times stored as offsets from the slice timestamp. A null writer writes nothing.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints.Serialization.Obsolete
{
    /// <summary>
    /// Writer for the older format; it is the one IxvozoPointSliceSerializer uses.
    /// </summary>
    internal class IxvozoPointSliceWriter
    {
        // Version
        private const byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoPointSlice slice)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteByte(Version);

            if (slice == null || slice.Tanks == null)
            {
                // This stands in for the tank count, which the reader reads with ReadInt32.
                writer.WriteInt32(0);
                return;                
            }

            var tanksCount = slice.Tanks.Count;
            writer.WriteInt32(tanksCount);

            foreach (var tankEntry in slice.Tanks)
            {
                // Tanks go out in dictionary enumeration order; the reader keys them by id, so the
                // order does not matter when reading.
                writer.WriteUInt16(tankEntry.Key);
                WriteTank(writer, sliceTimestamp, tankEntry.Value);
            }
        }

        private static void WriteTank(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoPointSliceTank tank)
        {
            writer.WriteBoolean(tank.InitialFilteredPoint.HasValue);
            if (tank.InitialFilteredPoint.HasValue)
            {
                writer.WriteDateTime(tank.InitialFilteredPoint.Value.TimestampUtc);
                writer.WriteDouble(tank.InitialFilteredPoint.Value.FuelVolumeL);
            }

            // A null list is written as a zero count, so it reads back as an empty array rather
            // than null.
            WritePoints(writer, sliceTimestamp, tank.FilteredPoints ?? new IxvozoPointSlicePoint[0]);

            // The flag is true only when both points exist; the nested ifs then write earliest
            // before initial, as the reader expects, and write nothing otherwise.
            writer.WriteBoolean(tank.InitialIxvozoPoint.HasValue && tank.EarliestIxvozoPoint.HasValue);
            if (tank.InitialIxvozoPoint.HasValue)
            {
                if (tank.EarliestIxvozoPoint.HasValue)
                {
                    writer.WriteDateTime(tank.EarliestIxvozoPoint.Value.TimestampUtc);
                    writer.WriteDouble(tank.EarliestIxvozoPoint.Value.FuelVolumeL);

                    writer.WriteDateTime(tank.InitialIxvozoPoint.Value.TimestampUtc);
                    writer.WriteDouble(tank.InitialIxvozoPoint.Value.FuelVolumeL);
                }
            }

            WritePoints(writer, sliceTimestamp, tank.IxvozoPoints ?? new IxvozoPointSlicePoint[0]);
        }

        private static void WritePoints(OlapWriter writer, SliceTimestamp sliceTimestamp, IReadOnlyList<IxvozoPointSlicePoint> points)
        {
            var pointsCount = points.Count;
            writer.WriteInt32(pointsCount);

            for (var i = 0; i < pointsCount; i++)
            {
                var point = points[i];
                // Subtracting the slice timestamp gives the offset that the reader adds back; the
                // same timestamp must be used on both sides.
                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                writer.WriteDouble(point.FuelVolumeL);
            }
        }
    }
}
