/*
 * Writes a motor-statistics slice as four series in a fixed order: motor on, motor idle, workload
 * and additional consumption. Each series has an optional initial point written in full, then a
 * length, then its points. Each point is stored as a slice-time offset for its timestamp, a
 * duration and an opened flag. A null slice is replaced by one with no initial points and four
 * empty series, so the output still has the version byte and four empty series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorStatistics.Serialization.Obsolete
{
    public class TrackMotorStatisticsSliceWriter
    {
        private const byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMotorStatisticsSlice slice)
        {
            if (writer == null)
                return;

            writer.WriteByte(Version);

            if (slice == null)
                slice = new TrackMotorStatisticsSlice(null, new TrackMotorStatisticsSlicePoint[0], null, new TrackMotorStatisticsSlicePoint[0], null, new TrackMotorStatisticsSlicePoint[0], null, new TrackMotorStatisticsSlicePoint[0]);

            WritePoints(writer, sliceTimestamp, slice.InitialMotorOnPoint, slice.MotorOnPoints);
            WritePoints(writer, sliceTimestamp, slice.InitialMotorIdlePoint, slice.MotorIdlePoints);
            WritePoints(writer, sliceTimestamp, slice.InitialWorkloadPoint, slice.WorkloadPoints);
            WritePoints(writer, sliceTimestamp, slice.InitialAdditionalConsumptionPoint, slice.AdditionalConsumptionPoints);
        }

        private static void WritePoints(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMotorStatisticsSlicePoint? initialValue, IReadOnlyCollection<TrackMotorStatisticsSlicePoint> points)
        {
            // The presence flag comes first, so a reader knows whether the timestamp, duration and
            // flag follow.
            writer.WriteBoolean(initialValue.HasValue);
            if (initialValue.HasValue)
            {
                writer.WriteDateTime(initialValue.Value.TimestampUtc);
                writer.WriteTimeSpan(initialValue.Value.TotalDuration);
                writer.WriteBoolean(initialValue.Value.IsOpenned);
            }
            // A null list and an empty list both produce a length of 0 and no point data.
            if (points == null || points.Count == 0)
            {
                writer.WriteLength(0);
                return;
            }
            writer.WriteLength(points.Count);
            // The counter is not changed inside the loop, so each point is compared against the
            // same base: the initial point's total duration, or zero when there is no initial
            // point.
            var totalDurationCounter = initialValue.HasValue ? initialValue.Value.TotalDuration : TimeSpan.Zero;
            foreach (var point in points)
            {
                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                // The duration is stored relative to that base; for example, an initial 2 h and a
                // point with 2 h 30 min write 30 min.
                writer.WriteSliceTimeOffset(new SliceTimeOffset(point.TotalDuration - totalDurationCounter));
                writer.WriteBoolean(point.IsOpenned);
            }
        }
    }
}
