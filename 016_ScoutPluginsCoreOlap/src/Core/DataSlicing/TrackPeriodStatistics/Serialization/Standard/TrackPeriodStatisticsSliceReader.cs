/*
 * Decodes the standard version-1 slice layout for track period statistics. Read checks the version
 * byte and calls ReadPoints for the movement, parking and break groups in that order. ReadPoints
 * reads an optional absolute initial point and a count, then picks one of two point encodings by
 * the count. From five points on, it reads a bounds header with ReadBoundsInfo and delta-coded
 * points with ReadAdaptive; below five, ReadOrdinary reads offsets from the slice timestamp and
 * the initial duration. The threshold must agree with the writer's, because nothing else in the
 * stream says which encoding follows.
 */
using System;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization.Standard
{
    public class TrackPeriodStatisticsSliceReader
    {
        /// <summary>
        /// Compared with the first byte of the stream; any other value throws.
        /// </summary>
        private static readonly byte Version = 1;

        /// <summary>
        /// Counts at or above this use the adaptive encoding. For example, 5 points are read
        /// adaptively and 4 the ordinary way.
        /// </summary>
        private const int AdaptiveReadMinPointsRequiered = 5;

        public TrackPeriodStatisticsSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
                return null;

            if (reader.ReadByte() != Version)
                throw new System.Runtime.Serialization.SerializationException("Version mismatch");

            TrackPeriodStatisticsSlicePoint? movementInitialValue;
            TrackPeriodStatisticsSlicePoint[] movements;

            ReadPoints(reader, sliceTimestamp, out movementInitialValue, out movements);

            TrackPeriodStatisticsSlicePoint? parkingInitialValue;
            TrackPeriodStatisticsSlicePoint[] parkings;

            ReadPoints(reader, sliceTimestamp, out parkingInitialValue, out parkings);

            TrackPeriodStatisticsSlicePoint? breakInitialValue;
            TrackPeriodStatisticsSlicePoint[] breaks;

            ReadPoints(reader, sliceTimestamp, out breakInitialValue, out breaks);

            return new TrackPeriodStatisticsSlice(movementInitialValue, movements, parkingInitialValue, parkings, breakInitialValue, breaks);
        }

        /// <summary>
        /// Reads one group. The initial point is always stored in full, whichever encoding the
        /// following points use.
        /// </summary>
        private static void ReadPoints(OlapReader reader, SliceTimestamp sliceTimestamp, out TrackPeriodStatisticsSlicePoint? initialValue, out TrackPeriodStatisticsSlicePoint[] points)
        {
            if (reader.ReadBoolean())
            {
                var timestamp = reader.ReadDateTime();
                var totalDuration = reader.ReadTimeSpan();
                var isOpenned = reader.ReadBoolean();
                initialValue = new TrackPeriodStatisticsSlicePoint(timestamp, totalDuration, isOpenned);
            }
            else
            {
                initialValue = null;
            }

            int count = reader.ReadCount();

            // This base is added back to ordinary durations only. Adaptive points carry absolute
            // durations, so ReadAdaptive does not use it.
            TimeSpan initialDuration = initialValue == null ? TimeSpan.Zero : initialValue.Value.TotalDuration;
            if (count >= AdaptiveReadMinPointsRequiered)
            {
                var boundsInfo = ReadBoundsInfo(reader);

                points = ReadAdaptive(reader, initialDuration, boundsInfo, count);
            }
            else
            {
                points = ReadOrdinary(reader, sliceTimestamp, initialDuration, count);
            }
        }

        /// <summary>
        /// The field order must match the writer's WriteBoundsInfo: minimum and maximum timestamp
        /// change, then minimum and maximum duration, all as Int64 milliseconds.
        /// </summary>
        private static TrackPeriodStatisticsSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            return new TrackPeriodStatisticsSliceBoundsInfo
            {
                TimestampMinChangeMs = reader.ReadInt64(),
                TimestampMaxChangeMs = reader.ReadInt64(),
                DurationMinMs = reader.ReadInt64(),
                DurationMaxMs = reader.ReadInt64()
            };
        }

        /// <summary>
        /// The first point has an absolute DateTime, and each later point a millisecond gap from
        /// the previous timestamp, read within timestampBounds. Durations are absolute milliseconds
        /// read within durationBounds. For example, a first point at 12:00:00.000 with gaps of 1000
        /// and 1500 ms gives 12:00:01.000 and 12:00:02.500.
        /// </summary>
        private static TrackPeriodStatisticsSlicePoint[] ReadAdaptive(OlapReader reader, TimeSpan initialDuration, TrackPeriodStatisticsSliceBoundsInfo boundsInfo, int count)
        {
            var points = new TrackPeriodStatisticsSlicePoint[count];

            bool initial = true;
            long previousTimestampMs = 0;

            var timestampBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);
            var durationBounds = new CoreValidationIntegerValueBounds(boundsInfo.DurationMinMs, boundsInfo.DurationMaxMs);

            for (int i = 0; i < points.Length; i++)
            {
                if (initial)
                {
                    // The first timestamp is cut to whole milliseconds, so its sub-millisecond
                    // ticks are dropped and later gaps add up from that base.
                    previousTimestampMs = reader.ReadDateTime().Ticks / TimeSpan.TicksPerMillisecond;
                    var duration = new TimeSpan(reader.ReadInt64(durationBounds) * TimeSpan.TicksPerMillisecond);
                    bool isOpenned = reader.ReadBoolean();

                    var timestamp = new DateTime(previousTimestampMs * TimeSpan.TicksPerMillisecond);
                    var point = new TrackPeriodStatisticsSlicePoint(timestamp, duration, isOpenned);

                    points[i] = point;

                    initial = false;
                }
                else
                {
                    // Running sum: each gap is added to the previous rebuilt time, so one gap read
                    // wrongly shifts every later point.
                    var timestamp = previousTimestampMs + reader.ReadInt64(timestampBounds);
                    var duration = new TimeSpan(reader.ReadInt64(durationBounds) * TimeSpan.TicksPerMillisecond);
                    bool isOpenned = reader.ReadBoolean();

                    var point = new TrackPeriodStatisticsSlicePoint(new DateTime(timestamp * TimeSpan.TicksPerMillisecond), duration, isOpenned);

                    points[i] = point;

                    previousTimestampMs = timestamp;
                }
            }

            return points;
        }

        /// <summary>
        /// Path for fewer than five points; only this path needs the slice timestamp.
        /// </summary>
        private static TrackPeriodStatisticsSlicePoint[] ReadOrdinary(OlapReader reader, SliceTimestamp sliceTimestamp, TimeSpan initialDuration, int count)
        {
            var points = new TrackPeriodStatisticsSlicePoint[count];

            for (int i = 0; i < points.Length; i++)
            {
                var timestamp = sliceTimestamp + reader.ReadSliceTimeOffset();
                // The duration is stored as a slice time offset and turned back into a TimeSpan
                // through its TotalMilliseconds.
                var duration = TimeSpan.FromMilliseconds(reader.ReadSliceTimeOffset().TotalMilliseconds);
                bool isOpenned = reader.ReadBoolean();

                // For example, an initial duration of 2 h plus a stored 15 min restores a total of
                // 2 h 15 min.
                var point = new TrackPeriodStatisticsSlicePoint(timestamp, initialDuration + duration, isOpenned);

                points[i] = point;
            }

            return points;
        }
    }
}
