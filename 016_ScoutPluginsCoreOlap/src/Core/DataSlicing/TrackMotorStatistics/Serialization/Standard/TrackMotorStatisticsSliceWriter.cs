/*
 * Encodes a motor-statistics slice as a version byte followed by four point series in a fixed
 * order; it is the counterpart of the standard reader. WritePoints stores each series' optional
 * initial point and its count, then picks a layout by count. With five or more points it computes
 * the range of changes between consecutive points, writes that range, and then writes the points
 * as changes. Otherwise it writes offsets from the slice timestamp and from the initial point's
 * duration. The adaptive path truncates timestamps and durations to whole milliseconds, so
 * sub-millisecond detail is not kept there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorStatistics.Serialization.Standard {
    public class TrackMotorStatisticsSliceWriter {
        #region Constants and Fields

        private static readonly byte Version = 1;

        private const int AdaptiveWriteMinPointsRequiered = 5;

        #endregion

        #region Public Methods and Operators

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMotorStatisticsSlice data) {
            // A null writer or a null slice writes nothing, not even the version byte, so the
            // output is empty.
            if (writer == null || data == null) {
                return;
            }

            writer.WriteByte(Version);

            // The four calls must stay in this order, which the reader follows.
            WritePoints(writer, sliceTimestamp, data.InitialMotorOnPoint, data.MotorOnPoints);
            WritePoints(writer, sliceTimestamp, data.InitialMotorIdlePoint, data.MotorIdlePoints);
            WritePoints(writer, sliceTimestamp, data.InitialWorkloadPoint, data.WorkloadPoints);
            WritePoints(writer, sliceTimestamp, data.InitialAdditionalConsumptionPoint, data.AdditionalConsumptionPoints);
        }

        #endregion

        #region Methods

        private static void WritePoints(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMotorStatisticsSlicePoint? initialValue, IReadOnlyCollection<TrackMotorStatisticsSlicePoint> points) {
            writer.WriteBoolean(initialValue.HasValue);
            if (initialValue.HasValue) {
                writer.WriteDateTime(initialValue.Value.TimestampUtc);
                writer.WriteTimeSpan(initialValue.Value.TotalDuration);
                writer.WriteBoolean(initialValue.Value.IsOpenned);
            }

            // Null and empty lists both give a count of 0 with no points, and both read back as an
            // empty array.
            if (points == null || points.Count == 0) {
                writer.WriteCount(0);
                return;
            }

            writer.WriteCount(points.Count);
            // The threshold has to equal the reader's AdaptiveReadMinPointsRequiered, since the
            // reader picks the layout from the count alone.
            if (points.Count >= AdaptiveWriteMinPointsRequiered) {
                var boundsInfo = CreateBoundsInfo(points);
                WriteBoundsInfo(writer, boundsInfo);
                WriteAdaptive(writer, boundsInfo, points);
            } else {
                var initialDuration = !initialValue.HasValue ? TimeSpan.Zero : initialValue.Value.TotalDuration;
                WriteOrdinary(writer, sliceTimestamp, initialDuration, points);
            }
        }

        /// <summary>
        /// Scans consecutive pairs and keeps the smallest and largest change in timestamp and in
        /// duration, held in ticks until the end. durationMsMinChange and durationMsMaxChange hold
        /// tick counts too, like the timestamp ones.
        /// </summary>
        [SuppressMessage("ReSharper", "LoopVariableIsNeverChangedInsideLoop")]
        private static TrackMotorStatisticsSliceBoundsInfo CreateBoundsInfo(IReadOnlyCollection<TrackMotorStatisticsSlicePoint> points) {
            long? tickTimestampMinChange = null, tickTimestampMaxChange = null;
            long? durationMsMinChange = null, durationMsMaxChange = null;
            
            long? currentTimestampTicks = null;
            long? currentDurationTicks = null;
            
            foreach (var p in points) {
                
                #region Compute current timestamp and duration in ticks
                
                if (currentTimestampTicks == null) {
                    currentTimestampTicks = p.TimestampUtc.Ticks;
                } else {
                    // For example, timestamps at 1,000.7 ms and 1,002.3 ms truncate to 1,000 and
                    // 1,002, a change of 2 ms kept as 20,000 ticks. Points out of time order give
                    // a negative change, which lowers the minimum.
                    var currentTimestampTicksChange = (p.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - currentTimestampTicks.Value / TimeSpan.TicksPerMillisecond) * TimeSpan.TicksPerMillisecond;
                    if (tickTimestampMinChange == null || currentTimestampTicksChange < tickTimestampMinChange) {
                        tickTimestampMinChange = currentTimestampTicksChange;
                    }
                    if (tickTimestampMaxChange == null || currentTimestampTicksChange > tickTimestampMaxChange) {
                        tickTimestampMaxChange = currentTimestampTicksChange;
                    }
                    currentTimestampTicks = p.TimestampUtc.Ticks;
                }

                if (currentDurationTicks == null) {
                    currentDurationTicks = p.TotalDuration.Ticks;
                } else {
                    // The cast to long truncates toward zero, as WriteAdaptive's casts do, so
                    // every duration change WriteAdaptive writes falls within these bounds. For
                    // example, 1,500.9 ms then 1,800.2 ms gives 300 ms.
                    var currentDurationTicksChange = ((long) p.TotalDuration.TotalMilliseconds - (long) TimeSpan.FromTicks(currentDurationTicks.Value).TotalMilliseconds) * TimeSpan.TicksPerMillisecond;
                    if (durationMsMaxChange == null || currentDurationTicksChange > durationMsMaxChange) {
                        durationMsMaxChange = currentDurationTicksChange;
                    }
                    if (durationMsMinChange == null || currentDurationTicksChange < durationMsMinChange) {
                        durationMsMinChange = currentDurationTicksChange;
                    }

                    currentDurationTicks = p.TotalDuration.Ticks;
                }
                
                #endregion
            }

            // Changes are taken between values truncated to whole milliseconds, as WriteAdaptive
            // does, so the division is exact. A series with a single point would get bounds of 0.
            return new TrackMotorStatisticsSliceBoundsInfo {
                TimestampMinChangeMs = tickTimestampMinChange == null ? 0 : tickTimestampMinChange.Value / TimeSpan.TicksPerMillisecond,
                TimestampMaxChangeMs = tickTimestampMaxChange == null ? 0 : tickTimestampMaxChange.Value / TimeSpan.TicksPerMillisecond,
                
                DurationMinChangeMs = durationMsMinChange == null ? 0 : durationMsMinChange.Value / TimeSpan.TicksPerMillisecond,
                DurationMaxChangeMs = durationMsMaxChange == null ? 0 : durationMsMaxChange.Value / TimeSpan.TicksPerMillisecond
            };
        }

        /// <summary>
        /// Writes the four bounds in the order ReadBoundsInfo reads them.
        /// </summary>
        private static void WriteBoundsInfo(OlapWriter writer, TrackMotorStatisticsSliceBoundsInfo boundsInfo) {
            writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
            writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);
            
            writer.WriteInt64(boundsInfo.DurationMinChangeMs);
            writer.WriteInt64(boundsInfo.DurationMaxChangeMs);
        }

        /// <summary>
        /// Writes the first point in full, with its timestamp at tick precision and its duration in
        /// whole milliseconds. Each later point is written as millisecond changes from the previous
        /// point's truncated values.
        /// </summary>
        [SuppressMessage("ReSharper", "LoopVariableIsNeverChangedInsideLoop")]
        private static void WriteAdaptive(OlapWriter writer, TrackMotorStatisticsSliceBoundsInfo boundsInfo, IReadOnlyCollection<TrackMotorStatisticsSlicePoint> points) {
            var init = true;

            long currentTimestamp = 0;
            long currentDurationMs = 0;

            var timestampBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);
            var durationBounds = new CoreValidationIntegerValueBounds(boundsInfo.DurationMinChangeMs, boundsInfo.DurationMaxChangeMs);

            foreach (var p in points) {
                if (init) {
                    writer.WriteDateTime(p.TimestampUtc);
                    // Keeping the truncated value means each change is measured from what the
                    // reader rebuilds, not from the exact first timestamp.
                    currentTimestamp = p.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
                    
                    writer.WriteInt64((long) p.TotalDuration.TotalMilliseconds);
                    currentDurationMs = (long) p.TotalDuration.TotalMilliseconds;

                    writer.WriteBoolean(p.IsOpenned);
                    init = false;
                } else {
                    // For example, points at 10,000 ms and 10,500 ms with durations of 1,000 ms
                    // and 1,200 ms write changes of 500 and 200.
                    writer.WriteInt64(p.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - currentTimestamp, timestampBounds);
                    writer.WriteInt64((long) p.TotalDuration.TotalMilliseconds - currentDurationMs, durationBounds);
                    writer.WriteBoolean(p.IsOpenned);

                    currentTimestamp = p.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
                    currentDurationMs = (long) p.TotalDuration.TotalMilliseconds;
                }
            }
        }

        /// <summary>
        /// Durations are written minus the initial point's total. An initial 1 h and a point at 1 h
        /// 5 min write 5 min, which the reader adds back.
        /// </summary>
        private static void WriteOrdinary(OlapWriter writer, SliceTimestamp sliceTimestamp, TimeSpan initialDuration, IReadOnlyCollection<TrackMotorStatisticsSlicePoint> points) {
            foreach (var p in points) {
                writer.WriteSliceTimeOffset(p.TimestampUtc - sliceTimestamp);
                writer.WriteSliceTimeOffset(new SliceTimeOffset(p.TotalDuration - initialDuration));
                writer.WriteBoolean(p.IsOpenned);
            }
        }
        #endregion
    }
}
