/*
 * Encodes a period-statistics slice in the version-1 layout: a version byte, then the movement,
 * parking and break series. Each series is written as an optional initial point, a length, and
 * points relative to the slice timestamp and the initial duration.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization.Obsolete {
    public class TrackPeriodStatisticsSliceWriter {
        private const byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackPeriodStatisticsSlice slice) {
            if (writer == null) {
                return;
            }
            
            // The version byte is written even for a null slice, so any output from this writer
            // starts with it.
            writer.WriteByte(Version);

            // A null slice is written as three series with no initial point and no points, which
            // read back as empty arrays.
            if (slice == null) {
                slice = new TrackPeriodStatisticsSlice(null, new TrackPeriodStatisticsSlicePoint[0], null, new TrackPeriodStatisticsSlicePoint[0], null, new TrackPeriodStatisticsSlicePoint[0]);
            }
            
            WritePoints(writer, sliceTimestamp, slice.InitialMovementPoint, slice.MovementPoints);
            WritePoints(writer, sliceTimestamp, slice.InitialParkingPoint, slice.ParkingPoints);
            WritePoints(writer, sliceTimestamp, slice.InitialBreakPoint, slice.BreakPoints);
        }

        private static void WritePoints(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackPeriodStatisticsSlicePoint? initialValue, IReadOnlyCollection<TrackPeriodStatisticsSlicePoint> points) {
            writer.WriteBoolean(initialValue.HasValue);
            if (initialValue.HasValue) {
                writer.WriteDateTime(initialValue.Value.TimestampUtc);
                writer.WriteTimeSpan(initialValue.Value.TotalDuration);
                writer.WriteBoolean(initialValue.Value.IsOpenned);
            }

            if (points == null || points.Count == 0) {
                writer.WriteLength(0);
                return;
            }
            
            // Durations are stored minus the initial point's total, or unchanged when there is no
            // initial point; the reader adds the same base back.
            var initialDuration = !initialValue.HasValue ? TimeSpan.Zero : initialValue.Value.TotalDuration;

            writer.WriteLength(points.Count);
            foreach (var p in points) {
                writer.WriteSliceTimeOffset(p.TimestampUtc - sliceTimestamp);
                writer.WriteSliceTimeOffset(new SliceTimeOffset(p.TotalDuration - initialDuration));
                writer.WriteBoolean(p.IsOpenned);
            }
        }
    }
}
