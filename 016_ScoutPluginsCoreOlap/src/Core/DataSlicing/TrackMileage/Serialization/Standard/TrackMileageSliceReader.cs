/*
 * Reads the standard version-1 track mileage slice format: a version byte, then a movement points
 * group and a break points group. Each group holds an optional initial point stored in full and a
 * count. Five or more points are preceded by a bounds block and stored as changes from the
 * previous point; fewer are stored plainly, with timestamps as offsets from the slice timestamp.
 * The bounds block can also carry one open flag shared by every point, in which case no per-point
 * flag is stored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using Scout.Plugins.Core.Olap.Core.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage.Serialization.Standard
{
    public class TrackMileageSliceReader
    {
        /// <summary>
        /// Groups with this many points or more use the bounds block and ReadAdaptive; the writer
        /// applies the same threshold of 5.
        /// </summary>
        private const int AdaptiveReadMinPointsRequiered = 5;

        private static readonly byte Version = 1;

        public TrackMileageSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            // A null reader yields a null slice rather than an exception.
            if (reader == null)
            {
                return null;
            }

            if (reader.ReadByte() != Version)
            {
                throw new SerializationException("Version mismatch");
            }

            TrackMileageSlicePoint? initialMovementPoint;
            IReadOnlyList<TrackMileageSlicePoint> movementPoints;
            // Movement points are read before break points, matching the writer; swapping these
            // calls would misread both groups.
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

            // A count of 0 reads nothing more and gives an empty array.
            int pointsCount = reader.ReadCount();
            if (pointsCount >= AdaptiveReadMinPointsRequiered)
            {
                TrackMileageSliceBoundsInfo boundsInfo = ReadBoundsInfo(reader);
                points = ReadAdaptive(reader, boundsInfo, pointsCount);
            }
            else
            {
                points = ReadOrdinary(reader, sliceTimestamp, pointsCount);
            }
        }

        private static TrackMileageSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            // Field order must match WriteBoundsInfo in the writer: two Int64 timestamp changes,
            // two double mileage changes, then a nullable open flag that is non-null only when
            // every point shares the same value.
            return new TrackMileageSliceBoundsInfo
            {
                TimestampMinChangeMs = reader.ReadInt64(),
                TimestampMaxChangeMs = reader.ReadInt64(),
                TotalMileageMinChangeKm = reader.ReadDouble(),
                TotalMileageMaxChangeKm = reader.ReadDouble(),
                IsOpened = reader.ReadNullableBoolean(),
            };
        }

        /// <summary>
        /// Needs no slice timestamp: the first point's time is absolute, and every later one is a
        /// millisecond change from the one before, bounded by the timestamp range.
        /// </summary>
        private static TrackMileageSlicePoint[] ReadAdaptive(
            OlapReader reader, TrackMileageSliceBoundsInfo boundsInfo, int pointsCount)
        {
            TrackMileageSlicePoint[] points = new TrackMileageSlicePoint[pointsCount];

            // firstPoint is true only on the first pass, the same as i being 0.
            var firstPoint = true;
            long previousTimestampMs = 0;
            double previousTotalMileageKm = 0;

            var timestampBounds = new CoreValidationIntegerValueBounds(
                boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);
            var totalMileageBounds = new CoreValidationRealValueBounds(
                boundsInfo.TotalMileageMinChangeKm, boundsInfo.TotalMileageMaxChangeKm);

            for (int i = 0; i < points.Length; ++i)
            {
                // The first point is stored in full: its timestamp is cut to whole milliseconds
                // and its mileage is read as is, and both become the base for the changes that
                // follow.
                if (firstPoint)
                {
                    // first
                    previousTimestampMs = reader.ReadDateTime().Ticks / TimeSpan.TicksPerMillisecond;
                    previousTotalMileageKm = reader.ReadDouble();
                    // When the bounds block holds a shared open flag, no flag was written per
                    // point, so the shared one is used instead of reading one.
                    bool isOpenned = boundsInfo.IsOpened != null ? boundsInfo.IsOpened.Value : reader.ReadBoolean();
                    var point = new TrackMileageSlicePoint(
                        new DateTime(previousTimestampMs * TimeSpan.TicksPerMillisecond), previousTotalMileageKm, isOpenned);
                    points[i] = point;
                    firstPoint = false;
                }
                else
                {
                    // other
                    var timestampMs = previousTimestampMs + reader.ReadInt64(timestampBounds);
                    // The mileage delta is read with MileagePlacesCount decimal places, so the
                    // rebuilt total can differ from the written value by rounding.
                    var totalMileageKm = previousTotalMileageKm + reader.ReadDouble(totalMileageBounds,
                        CoreValdiationSliceDataBounds.MileagePlacesCount);
                    var isOpenned = boundsInfo.IsOpened != null ? boundsInfo.IsOpened.Value : reader.ReadBoolean();
                    var point = new TrackMileageSlicePoint(
                        new DateTime(timestampMs * TimeSpan.TicksPerMillisecond), totalMileageKm, isOpenned);
                    points[i] = point;
                    // Example: a base of 10,000 ms and 12.5 km with read changes of 500 and 0.25
                    // gives a point at 10,500 ms and 12.75 km, which becomes the next base.
                    previousTimestampMs = timestampMs;
                    previousTotalMileageKm = totalMileageKm;
                }
            }

            return points;
        }

        private static TrackMileageSlicePoint[] ReadOrdinary(
            OlapReader reader, SliceTimestamp sliceTimestamp, int pointsCount)
        {
            TrackMileageSlicePoint[] points = new TrackMileageSlicePoint[pointsCount];

            for (int i = 0; i < points.Length; ++i)
            {
                // In the plain layout each timestamp is an offset from the slice timestamp, and
                // the mileage and open flag are stored in full for every point.
                DateTime timestampUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
                double totalMileageKm = reader.ReadDouble();
                bool isOpenned = reader.ReadBoolean();
                var point = new TrackMileageSlicePoint(timestampUtc, totalMileageKm, isOpenned);
                points[i] = point;
            }

            return points;
        }
    }
}
