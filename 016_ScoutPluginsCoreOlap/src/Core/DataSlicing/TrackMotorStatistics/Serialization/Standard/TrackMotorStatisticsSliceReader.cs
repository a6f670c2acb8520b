/*
 * Decodes a motor-statistics slice written by the standard TrackMotorStatisticsSliceWriter: a
 * version byte, then four series in the order motor on, motor idle, workload, additional
 * consumption. ReadPoints reads each series' optional initial point and its point count, then
 * picks the layout from the count. With five or more points it reads four bounds values and then
 * the points adaptively; with fewer it reads offsets from the slice timestamp and the initial
 * duration. The reader chooses the layout from the count alone, so the threshold, the field order
 * and the series order must all match the writer's.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorStatistics.Serialization.Standard {
    public class TrackMotorStatisticsSliceReader {
        #region Constants and Fields

        private static readonly byte Version = 1;

        /// <summary>
        /// Must equal the writer's AdaptiveWriteMinPointsRequiered, or a series at the threshold
        /// would be read in a different layout from the one it was written in.
        /// </summary>
        private const int AdaptiveReadMinPointsRequiered = 5;

        #endregion

        #region Public Methods and Operators

        public TrackMotorStatisticsSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp) {
            if (reader == null) {
                return null;
            }

            // A mismatch throws before any series is read.
            if (reader.ReadByte() != Version) {
                throw new SerializationException("Version mismatch");
            }

            TrackMotorStatisticsSlicePoint? initialMotorOnPoint;
            IReadOnlyList<TrackMotorStatisticsSlicePoint> motorOnPoints;
            ReadPoints(reader, sliceTimestamp, out initialMotorOnPoint, out motorOnPoints);
            
            TrackMotorStatisticsSlicePoint? initialMotorIdlePoint;
            IReadOnlyList<TrackMotorStatisticsSlicePoint> motorIdlePoints;
            ReadPoints(reader, sliceTimestamp, out initialMotorIdlePoint, out motorIdlePoints);
            
            TrackMotorStatisticsSlicePoint? initialWorkloadPoint;
            IReadOnlyList<TrackMotorStatisticsSlicePoint> workloadPoints;
            ReadPoints(reader, sliceTimestamp, out initialWorkloadPoint, out workloadPoints);

            TrackMotorStatisticsSlicePoint? initialAdditionalConsumption;
            IReadOnlyList<TrackMotorStatisticsSlicePoint> additionalConsumption;
            ReadPoints(reader, sliceTimestamp, out initialAdditionalConsumption, out additionalConsumption);

            return new TrackMotorStatisticsSlice(
                initialMotorOnPoint, motorOnPoints,
                initialMotorIdlePoint, motorIdlePoints,
                initialWorkloadPoint, workloadPoints,
                initialAdditionalConsumption, additionalConsumption);
        }

        #endregion

        #region Methods

        private static void ReadPoints(OlapReader reader, SliceTimestamp sliceTimestamp, out TrackMotorStatisticsSlicePoint? initialValue, out IReadOnlyList<TrackMotorStatisticsSlicePoint> points) {
            if (reader.ReadBoolean()) {
                var timestamp = reader.ReadDateTime();
                var moveDuration = reader.ReadTimeSpan();
                var openned = reader.ReadBoolean();
                
                initialValue = new TrackMotorStatisticsSlicePoint(timestamp, moveDuration, openned);
            } else {
                initialValue = null;
            }

            // A count of zero, which the writer stores for null or empty lists, goes to
            // ReadOrdinary and yields an empty array.
            var count = reader.ReadCount();
            var initialDuration = initialValue.HasValue ? initialValue.Value.TotalDuration : TimeSpan.Zero;

            TrackMotorStatisticsSlicePoint[] resultPoints;

            // For example, a count of 5 reads four Int64 bounds and then the adaptive points,
            // while a count of 4 reads no bounds.
            if (count >= AdaptiveReadMinPointsRequiered) {
                var boundsInfo = ReadBoundsInfo(reader);
                resultPoints = ReadAdaptive(reader, boundsInfo, count);
            } else {
                resultPoints = ReadOrdinary(reader, sliceTimestamp, initialDuration, count);
            }
            

            points = resultPoints;
        }
        
        /// <summary>
        /// Reads the four bounds in the order WriteBoundsInfo writes them: timestamp min, timestamp
        /// max, duration min, duration max.
        /// </summary>
        private static TrackMotorStatisticsSliceBoundsInfo ReadBoundsInfo(OlapReader reader) {
            return new TrackMotorStatisticsSliceBoundsInfo {
                TimestampMinChangeMs = reader.ReadInt64(),
                TimestampMaxChangeMs = reader.ReadInt64(),
                DurationMinChangeMs = reader.ReadInt64(),
                DurationMaxChangeMs = reader.ReadInt64()
            };
        }

        /// <summary>
        /// Rebuilds points from a first point stored in full and later points stored as millisecond
        /// changes from the previous one. The slice timestamp and the initial point take no part
        /// here, and every value comes back truncated to whole milliseconds.
        /// </summary>
        [SuppressMessage("ReSharper", "LoopVariableIsNeverChangedInsideLoop")]
        private static TrackMotorStatisticsSlicePoint[] ReadAdaptive(OlapReader reader, TrackMotorStatisticsSliceBoundsInfo boundsInfo, int count) {
            var result = new TrackMotorStatisticsSlicePoint[count];
            
            var init = true;

            long currentTimestamp = 0;
            long currentDurationMs = 0;
            
            // The bounds are built from the values the writer stored, which are the same ones it
            // encoded each change with.
            var timestampBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);
            var durationBounds = new CoreValidationIntegerValueBounds(boundsInfo.DurationMinChangeMs, boundsInfo.DurationMaxChangeMs);

            for (var i = 0; i < result.Length; i++) {
                if (init) {
                    // The first timestamp is cut to whole milliseconds, matching the writer, which
                    // measures the next change from the cut value.
                    currentTimestamp = reader.ReadDateTime().Ticks / TimeSpan.TicksPerMillisecond;
                    var firstPointTimestamp = new DateTime(currentTimestamp * TimeSpan.TicksPerMillisecond);
                    
                    currentDurationMs = reader.ReadInt64();
                    var firstPointDuration = new TimeSpan(currentDurationMs * TimeSpan.TicksPerMillisecond);

                    var firstPointOpenned = reader.ReadBoolean();

                    var firstPoint = new TrackMotorStatisticsSlicePoint(firstPointTimestamp, firstPointDuration, firstPointOpenned);
                    result[i] = firstPoint;
                    init = false;
                } else {
                    // Changes add to the previous point. With a first point at 10,000 ms and 1,000
                    // ms of duration, changes of 500 and 200 give 10,500 ms and 1,200 ms.
                    var timestampMs = currentTimestamp + reader.ReadInt64(timestampBounds);
                    var durationMs = reader.ReadInt64(durationBounds);
                    var duration = new TimeSpan((durationMs + currentDurationMs) * TimeSpan.TicksPerMillisecond);
                    
                    var openned = reader.ReadBoolean();

                    var point = new TrackMotorStatisticsSlicePoint(new DateTime(timestampMs * TimeSpan.TicksPerMillisecond), duration, openned);
                    result[i] = point;

                    // Keeping the rebuilt values lets each change chain onto the previous point
                    // rather than onto the first one.
                    currentTimestamp = timestampMs;
                    currentDurationMs = (long) duration.TotalMilliseconds;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Each timestamp is an offset from the slice timestamp. Each duration was stored minus the
        /// initial point's total, which is added back here.
        /// </summary>
        private static TrackMotorStatisticsSlicePoint[] ReadOrdinary(OlapReader reader, SliceTimestamp sliceTimestamp, TimeSpan initialDuration, int count) {
            var result = new TrackMotorStatisticsSlicePoint[count];
            for (var i = 0; i < result.Length; i++) {
                var timestamp = sliceTimestamp + reader.ReadSliceTimeOffset();
                var duration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
                var openned = reader.ReadBoolean();

                var currentDuration = initialDuration + duration;
               
                var point = new TrackMotorStatisticsSlicePoint(timestamp, currentDuration, openned);
                result[i] = point;
            }
            return result;
        }

        #endregion

    }
}
