/*
 * Reads the version-1 track mileage slice format: a version byte followed by two point groups,
 * movement points first and break points second, each read by ReadPoints in the same layout. Every
 * point carries a timestamp, a total mileage in kilometres and an open flag. The optional initial
 * point stores its timestamp in full, while listed points store theirs as offsets from the slice
 * timestamp. The read order must match TrackMileageSliceWriter in the same namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage.Serialization.Obsolete
{
    public class TrackMileageSliceReader
    {
        public TrackMileageSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            // A null reader yields a null slice instead of an exception.
            if (reader == null)
            {
                return null;
            }

            // Only version 1 is accepted; any other byte throws.
            if (reader.ReadByte() != 1)
            {
                throw new SerializationException();
            }

            TrackMileageSlicePoint? initialMovementPoint;
            IReadOnlyList<TrackMileageSlicePoint> movementPoints;
            ReadPoints(reader, sliceTimestamp, out initialMovementPoint, out movementPoints);

            TrackMileageSlicePoint? initialBreakPoint;
            IReadOnlyList<TrackMileageSlicePoint> breakPoints;
            ReadPoints(reader, sliceTimestamp, out initialBreakPoint, out breakPoints);

            return new TrackMileageSlice(initialMovementPoint, movementPoints, initialBreakPoint, breakPoints);
        }

        private static void ReadPoints(OlapReader reader, SliceTimestamp sliceTimestamp,
            out TrackMileageSlicePoint? initialPoint, out IReadOnlyList<TrackMileageSlicePoint> points)
        {
            if (reader.ReadBoolean())
            {
                DateTime timestampUtc = reader.ReadDateTime();
                double totalMileageKm = reader.ReadDouble();
                bool isOpenned = reader.ReadBoolean();
                initialPoint = new TrackMileageSlicePoint(timestampUtc, totalMileageKm, isOpenned);
            }
            else
            {
                initialPoint = null;
            }

            // The array is sized from the stored length, and points refers to the same array while
            // it is filled.
            TrackMileageSlicePoint[] pointsInternal = new TrackMileageSlicePoint[reader.ReadLength()];
            points = pointsInternal;
            for (int i = 0; i < pointsInternal.Length; ++i)
            {
                DateTime timestampUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
                double totalMileageKm = reader.ReadDouble();
                bool isOpenned = reader.ReadBoolean();
                var point = new TrackMileageSlicePoint(timestampUtc, totalMileageKm, isOpenned);
                pointsInternal[i] = point;
            }
        }
    }
}
