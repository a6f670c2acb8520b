/*
 * Encodes a TrackPeriodStatisticsSlice in the standard version-1 layout that the standard reader
 * decodes. Write emits the version byte, then one group each for movement, parking and break
 * points through WritePoints. Each group has an optional full initial point and a count. From five
 * points on, CreateBoundsInfo finds the smallest and largest timestamp gap and duration,
 * WriteBoundsInfo stores those four values, and WriteAdaptive writes the points against them.
 * Fewer points go through WriteOrdinary as offsets from the slice timestamp and the initial
 * duration.
 */
using System;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization.Standard
{
    public class TrackPeriodStatisticsSliceWriter
    {
        private static readonly byte Version = 1;

        /// <summary>
        /// Must equal the reader's threshold. At 5 or more points, the bounds header and delta
        /// coding are used.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackPeriodStatisticsSlice data)
        {
            // Nothing is written for a null writer or slice, so the output then has no version
            // byte.
            if (writer == null || data == null)
                return;

            writer.WriteByte(Version);

            WritePoints(writer, sliceTimestamp, data.InitialMovementPoint, data.MovementPoints);

            WritePoints(writer, sliceTimestamp, data.InitialParkingPoint, data.ParkingPoints);

            WritePoints(writer, sliceTimestamp, data.InitialBreakPoint, data.BreakPoints);
        }

        private static void WritePoints(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackPeriodStatisticsSlicePoint? initialValue, System.Collections.Generic.IReadOnlyCollection<TrackPeriodStatisticsSlicePoint> points)
        {
            // The presence flag comes first so the reader knows whether the three initial-point
            // fields follow.
            writer.WriteBoolean(initialValue != null);
            if (initialValue != null)
            {
                writer.WriteDateTime(initialValue.Value.TimestampUtc);
                writer.WriteTimeSpan(initialValue.Value.TotalDuration);
                writer.WriteBoolean(initialValue.Value.IsOpenned);
            }

            // Null and empty lists both become count 0, with no further bytes for the group.
            if (points == null || points.Count == 0)
            {
                writer.WriteCount(0);
                return;
            }

            writer.WriteCount(points.Count);

            // For example, 5 points take this branch and 4 points take the ordinary one below.
            if (points.Count >= AdaptiveWriteMinPointsRequiered)
            {
                var boundsInfo = CreateBoundsInfo(points);

                WriteBoundsInfo(writer, boundsInfo);

                WriteAdaptive(writer, boundsInfo, points);
            }
            else
            {
                // Only the ordinary encoding subtracts the initial duration; the adaptive encoding
                // writes absolute durations.
                var initialDuration = initialValue == null ? TimeSpan.Zero : initialValue.Value.TotalDuration;
                WriteOrdinary(writer, sliceTimestamp, initialDuration, points);
            }
        }

        /// <summary>
        /// Makes one pass over the points in enumeration order, which is the same order
        /// WriteAdaptive uses. Gaps are measured only between consecutive points, so a single point
        /// gives no gap and both timestamp bounds come out 0.
        /// </summary>
        private static TrackPeriodStatisticsSliceBoundsInfo CreateBoundsInfo(System.Collections.Generic.IReadOnlyCollection<TrackPeriodStatisticsSlicePoint> points)
        {
            long? timestampMinChange = null;
            long? timestampMaxChange = null;

            long? durationMin = null;
            long? durationMax = null;

            long? previousTimestampTicks = null;

            foreach (var point in points)
            {
                if (previousTimestampTicks == null)
                    previousTimestampTicks = point.TimestampUtc.Ticks;
                else
                {
                    // Both timestamps are cut to whole milliseconds before subtracting, then the
                    // difference is scaled back to ticks. For example, ticks 10_005 and 30_009
                    // give (3 - 1) * 10_000 = 20_000 ticks.
                    long newTimestampChange = (point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - previousTimestampTicks.Value / TimeSpan.TicksPerMillisecond) * TimeSpan.TicksPerMillisecond;

                    if (timestampMinChange == null || newTimestampChange < timestampMinChange)
                        timestampMinChange = newTimestampChange;

                    if (timestampMaxChange == null || newTimestampChange > timestampMaxChange)
                        timestampMaxChange = newTimestampChange;

                    previousTimestampTicks = point.TimestampUtc.Ticks;
                }

                // Durations are bounded over every point, including the first, since WriteAdaptive
                // writes a duration for each point.
                var duration = point.TotalDuration.Ticks;

                if (durationMax == null || durationMax < duration)
                    durationMax = duration;

                if (durationMin == null || durationMin > duration)
                    durationMin = duration;
            }

            // Ticks become milliseconds by integer division, so 15_000 ticks yields 1 ms. A bound
            // that was never set is written as 0.
            return new TrackPeriodStatisticsSliceBoundsInfo
                       {
                           TimestampMinChangeMs =
                               timestampMinChange == null
                                   ? 0
                                   : timestampMinChange.Value / TimeSpan.TicksPerMillisecond,
                           TimestampMaxChangeMs =
                               timestampMaxChange == null
                                   ? 0
                                   : timestampMaxChange.Value / TimeSpan.TicksPerMillisecond,
                           DurationMinMs = durationMin == null ? 0 : durationMin.Value / TimeSpan.TicksPerMillisecond,
                           DurationMaxMs = durationMax == null ? 0 : durationMax.Value / TimeSpan.TicksPerMillisecond,
                       };
        }

        /// <summary>
        /// Writes four Int64 values in the order ReadBoundsInfo reads them back.
        /// </summary>
        private static void WriteBoundsInfo(OlapWriter writer, TrackPeriodStatisticsSliceBoundsInfo boundsInfo)
        {
            writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
            writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);
            writer.WriteInt64(boundsInfo.DurationMinMs);
            writer.WriteInt64(boundsInfo.DurationMaxMs);
        }

        /// <summary>
        /// Walks the points in the same order CreateBoundsInfo did, so each gap and duration
        /// written here is measured the same way as the bounds passed to the bounded WriteInt64
        /// calls.
        /// </summary>
        private static void WriteAdaptive(OlapWriter writer, TrackPeriodStatisticsSliceBoundsInfo boundsInfo, System.Collections.Generic.IReadOnlyCollection<TrackPeriodStatisticsSlicePoint> points)
        {
            bool initial = true;
            long previousTimestampMs = 0;

            var timestampBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);
            var durationBounds = new CoreValidationIntegerValueBounds(boundsInfo.DurationMinMs, boundsInfo.DurationMaxMs);

            foreach (var point in points)
            {
                if (initial)
                {
                    writer.WriteDateTime(point.TimestampUtc);

                    // The first timestamp is written in full, but later gaps are measured from it
                    // cut to whole milliseconds, the same base the reader rebuilds.
                    previousTimestampMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;

                    // Durations are absolute whole milliseconds; the cast drops any fraction.
                    writer.WriteInt64((long)point.TotalDuration.TotalMilliseconds, durationBounds);
                    writer.WriteBoolean(point.IsOpenned);

                    initial = false;
                }
                else
                {
                    // Gap in milliseconds from the previous point. For example, 12:00:01.000 after
                    // 12:00:00.000 writes 1000.
                    writer.WriteInt64(
                        point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - previousTimestampMs,
                        timestampBounds);
                    writer.WriteInt64((long)point.TotalDuration.TotalMilliseconds, durationBounds);
                    writer.WriteBoolean(point.IsOpenned);

                    previousTimestampMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
                }
            }
        }

        /// <summary>
        /// Used for fewer than five points. Each point costs two slice time offsets and a flag,
        /// with no bounds header.
        /// </summary>
        private static void WriteOrdinary(OlapWriter writer, SliceTimestamp sliceTimestamp, TimeSpan initialDuration, System.Collections.Generic.IReadOnlyCollection<TrackPeriodStatisticsSlicePoint> points)
        {
            foreach (var point in points)
            {
                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                // Stored as the delta from the initial duration; the reader adds the same base
                // back.
                writer.WriteSliceTimeOffset(new SliceTimeOffset(point.TotalDuration - initialDuration));
                writer.WriteBoolean(point.IsOpenned);
            }
        }
    }
}
