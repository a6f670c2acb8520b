/*
 * Decodes a motor-statistics slice from the version-1 layout: a version byte, then four point
 * series in a fixed order (motor on, motor idle, workload, additional consumption). Read checks
 * the version and then calls ReadPoints once per series. Each call consumes exactly one series'
 * bytes, so the four calls must keep the writer's order. Every series is read the same way, with
 * no adaptive branch: an optional initial point, a length, then each point as offsets from the
 * slice timestamp and from the initial point's duration.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorStatistics.Serialization.Obsolete {
    public class TrackMotorStatisticsSliceReader {
        public TrackMotorStatisticsSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp) {
            // A null reader gives a null slice rather than an exception.
            if (reader == null) {
                return null;
            }
            
            // Only version byte 1 is accepted; any other value throws before any series is read.
            if (reader.ReadByte() != 1) {
                throw new System.Runtime.Serialization.SerializationException();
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

        private static void ReadPoints(OlapReader reader, SliceTimestamp sliceTimestamp, out TrackMotorStatisticsSlicePoint? initialValue, out IReadOnlyList<TrackMotorStatisticsSlicePoint> points) {
            // A true flag means the initial point follows in full: its absolute timestamp, its
            // total duration and its flag.
            if (reader.ReadBoolean()) {
                var timestamp = reader.ReadDateTime();
                var moveDuration = reader.ReadTimeSpan();
                var openned = reader.ReadBoolean();
                
                initialValue = new TrackMotorStatisticsSlicePoint(timestamp, moveDuration, openned);
            } else {
                initialValue = null;
            }

            var resultPoints = new TrackMotorStatisticsSlicePoint[reader.ReadLength()];
            // Stored durations are relative to the initial point's total, or to zero when there is
            // none. For example, an initial total of 2 h and a stored 10 min give 2 h 10 min.
            var initialDuration = initialValue.HasValue ? initialValue.Value.TotalDuration : TimeSpan.Zero;
            for (var i = 0; i < resultPoints.Length; i++) {
                // Each timestamp is an offset from the slice timestamp, not from the previous
                // point.
                var timestamp = sliceTimestamp + reader.ReadSliceTimeOffset();
                var duration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
                var openned = reader.ReadBoolean();

                var currentDuration = initialDuration + duration;
               
                var point = new TrackMotorStatisticsSlicePoint(timestamp, currentDuration, openned);
                resultPoints[i] = point;
            }
            points = resultPoints;
        }
    }
}
