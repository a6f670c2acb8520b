/*
 * Decodes a period-statistics slice in the version-1 layout written by the matching
 * TrackPeriodStatisticsSliceWriter: a version byte, then three series read in the order movement,
 * parking, break. Each series is an optional initial point, a length, and that many points. Each
 * point is stored as an offset from the slice timestamp, with its duration relative to the initial
 * point's total.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization.Obsolete {
    public class TrackPeriodStatisticsSliceReader {
        public TrackPeriodStatisticsSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp) {
            if (reader == null) {
                return null;
            }
            
            // Only version byte 1 is accepted; other values throw before any series is read.
            if (reader.ReadByte() != 1) {
                throw new System.Runtime.Serialization.SerializationException();
            }

            TrackPeriodStatisticsSlicePoint? initialMovementPoint;
            IReadOnlyList<TrackPeriodStatisticsSlicePoint> movementPoints;
            ReadPoints(reader, sliceTimestamp, out initialMovementPoint, out movementPoints);
            
            TrackPeriodStatisticsSlicePoint? initialParkingPoint;
            IReadOnlyList<TrackPeriodStatisticsSlicePoint> parkingPoints;
            ReadPoints(reader, sliceTimestamp, out initialParkingPoint, out parkingPoints);
            
            TrackPeriodStatisticsSlicePoint? initialBreakPoint;
            IReadOnlyList<TrackPeriodStatisticsSlicePoint> breakPoints;
            ReadPoints(reader, sliceTimestamp, out initialBreakPoint, out breakPoints);

            return new TrackPeriodStatisticsSlice(
                initialMovementPoint, movementPoints,
                initialParkingPoint, parkingPoints,
                initialBreakPoint, breakPoints);
        }

        private static void ReadPoints(OlapReader reader, SliceTimestamp sliceTimestamp, out TrackPeriodStatisticsSlicePoint? initialValue, out IReadOnlyList<TrackPeriodStatisticsSlicePoint> points) {
            // A true flag is followed by the initial point in full; the writer writes that point
            // only when it exists.
            if (reader.ReadBoolean()) {
                var timestamp = reader.ReadDateTime();
                var moveDuration = reader.ReadTimeSpan();
                var openned = reader.ReadBoolean();
                
                initialValue = new TrackPeriodStatisticsSlicePoint(timestamp, moveDuration, openned);
            } else {
                initialValue = null;
            }

            // A length of 0, which the writer emits for null or empty lists, yields an empty
            // array.
            var resultPoints = new TrackPeriodStatisticsSlicePoint[reader.ReadLength()];
            var initialDuration = initialValue.HasValue ? initialValue.Value.TotalDuration : TimeSpan.Zero;
            for (var i = 0; i < resultPoints.Length; i++) {
                var timestamp = sliceTimestamp + reader.ReadSliceTimeOffset();
                var duration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
                var openned = reader.ReadBoolean();

                // Adds back the base the writer subtracted: an initial total of 30 min and a
                // stored 12 min give 42 min. Without an initial point the base is zero.
                var currentDuration = initialDuration + duration;
               
                var point = new TrackPeriodStatisticsSlicePoint(timestamp, currentDuration, openned);
                resultPoints[i] = point;
            }
            points = resultPoints;
        }
    }
}
