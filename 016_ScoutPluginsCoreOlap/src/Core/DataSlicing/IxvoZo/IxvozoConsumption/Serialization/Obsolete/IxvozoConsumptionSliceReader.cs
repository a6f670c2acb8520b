/*
 * Decodes the obsolete version-1 layout: a version byte and an Int32 tank count, then for each
 * tank a UInt16 id, a flag, an optional initial point stored as an absolute DateTime and a double,
 * an Int32 point count, and the points as offsets from the slice timestamp plus fuel volume.
 * Reading must use the same slice timestamp that writing used, or every point shifts by the
 * difference.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption.Serialization.Obsolete
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

    internal class IxvozoConsumptionSliceReader
    {
        public IxvozoConsumptionSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
            {
                return null;
            }

            var version = reader.ReadByte();
            // Only version 1 is accepted; any other byte stops decoding with
            // SerializationException before any more bytes are read.
            if (version != 1)
            {
                throw new SerializationException();
            }

            var tanksCount = reader.ReadInt32();
            // A negative count makes the Dictionary constructor throw ArgumentOutOfRangeException;
            // zero yields an empty slice.
            var tanks = new Dictionary<ushort, IxvozoConsumptionSliceTank>(tanksCount);
            for (var i = 0; i < tanksCount; ++i)
            {
                var tankId = reader.ReadUInt16();
                var tankSlice = ReadTank(reader, sliceTimestamp);
                // The indexer overwrites, so a repeated tank id keeps the last tank read.
                tanks[tankId] = tankSlice;
            }

            return new IxvozoConsumptionSlice(tanks);
        }

        private static IxvozoConsumptionSliceTank ReadTank(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            var initialConsumptionPoint = default(IxvozoConsumptionSlicePoint?);
            if (reader.ReadBoolean())
            {
                var timestampUtc = reader.ReadDateTime();
                var totalFuel = reader.ReadDouble();
                initialConsumptionPoint = new IxvozoConsumptionSlicePoint(timestampUtc, totalFuel);
            }

            var points = ReadPoints(reader, sliceTimestamp);
            return new IxvozoConsumptionSliceTank(initialConsumptionPoint, points);
        }

        private static IReadOnlyList<IxvozoConsumptionSlicePoint> ReadPoints(
            OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            var pointsCount = reader.ReadInt32();
            var points = new IxvozoConsumptionSlicePoint[pointsCount];
            for (var i = 0; i < pointsCount; ++i)
            {
                var offset = reader.ReadSliceTimeOffset();
                var timestampUtc = sliceTimestamp + offset;
                var totalFuel = reader.ReadDouble();

                var point = new IxvozoConsumptionSlicePoint(timestampUtc, totalFuel);

                points[i] = point;
            }

            return points;
        }
    }
}
