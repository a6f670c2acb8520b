/*
 * Rebuilds a point slice from the older layout: a version byte that must be 1, an Int32 tank
 * count, then a ushort id and the tank data for each tank. Tank data is read in a fixed order that
 * must match the Obsolete writer: optional filtered initial point, filtered list, optional
 * earliest-and-initial pair, then the second list. List times are offsets added to the slice
 * timestamp, while the optional single points hold absolute DateTimes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints.Serialization.Obsolete
{
    internal class IxvozoPointSliceReader
    {
        public IxvozoPointSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
            {
                return null;
            }

            // Version
            const byte expectedVersion = 1;
            if (reader.ReadByte() != expectedVersion)
            {
                // Any other version byte throws before anything else is read, so no partial slice
                // is returned.
                throw new SerializationException();
            }

            var tanksCount = reader.ReadInt32();

            // A negative count from corrupt data makes this capacity argument throw
            // ArgumentOutOfRangeException.
            Dictionary<ushort, IxvozoPointSliceTank> tanks = new Dictionary<ushort, IxvozoPointSliceTank>(tanksCount);

            for (var i = 0; i < tanksCount; i++)
            {
                var tankUid = reader.ReadUInt16();
                var tank = ReadTank(reader, sliceTimestamp);
                // Indexer assignment, so a repeated id keeps the last tank read instead of
                // throwing.
                tanks[tankUid] = tank;
            }

            return new IxvozoPointSlice(tanks);
        }

        private static IxvozoPointSliceTank ReadTank(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            IxvozoPointSlicePoint? filteredInitial = null;
            if (reader.ReadBoolean())
            {
                DateTime timestampUtc = reader.ReadDateTime();
                var fuelVolumeL = reader.ReadDouble();
                filteredInitial = new IxvozoPointSlicePoint(timestampUtc, fuelVolumeL);
            }
            
            IReadOnlyList<IxvozoPointSlicePoint> filteredPoints = ReadPoints(reader, sliceTimestamp);

            IxvozoPointSlicePoint? initialIxvozoPoint = null, earliestIxvozoPoint = null;
            // One flag covers both points, read earliest first and then initial, so the pair is
            // either fully present or both null.
            if (reader.ReadBoolean())
            {
                DateTime timestampUtc = reader.ReadDateTime();
                var fuelVolumeL = reader.ReadDouble();

                earliestIxvozoPoint = new IxvozoPointSlicePoint(timestampUtc, fuelVolumeL);
                
                timestampUtc = reader.ReadDateTime();
                fuelVolumeL = reader.ReadDouble();

                initialIxvozoPoint = new IxvozoPointSlicePoint(timestampUtc, fuelVolumeL);                
            }

            IReadOnlyList<IxvozoPointSlicePoint> ixvozoPoints = ReadPoints(reader, sliceTimestamp);

            return new IxvozoPointSliceTank(
                filteredInitial, 
                filteredPoints, 
                initialIxvozoPoint, 
                ixvozoPoints, 
                earliestIxvozoPoint);
        }

        private static IReadOnlyList<IxvozoPointSlicePoint> ReadPoints(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            var pointsCount = reader.ReadInt32();
            // A count of zero gives an empty array, which is how a null list from the writer comes
            // back.
            var points = new IxvozoPointSlicePoint[pointsCount];

            for (var i = 0; i < points.Length; i++)
            {
                SliceTimeOffset sliceTimeOffset = reader.ReadSliceTimeOffset();
                // Adds the stored offset back to the slice timestamp, undoing the writer's
                // subtraction; a different slice timestamp shifts every point.
                DateTime point = sliceTimestamp + sliceTimeOffset;
                var fuelVolumeL = reader.ReadDouble();

                IxvozoPointSlicePoint ixvozoPoint = new IxvozoPointSlicePoint(point, fuelVolumeL);
                points[i] = ixvozoPoint;
            }

            return points;
        }
    }
}
