/*
 * Reads a motor-period slice from the standard version-1 layout made by the standard
 * TrackMotorPeriodSliceWriter. After the version byte and an optional initial period written in
 * full comes a count, and that count picks one of two encodings for the periods. With fewer than
 * five periods, each part end is an offset from the slice timestamp. With five or more, two 64-bit
 * gap bounds come first, then the first end as a full DateTime, then each later end as a
 * millisecond delta from the previous one, read within those bounds. In both encodings only the
 * first period stores its begin, and later periods start at the previous part end.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods.Serialization.Standard
{
    public class TrackMotorPeriodSliceReader
    {
        /// <summary>
        /// Must equal the standard writer's Version; a mismatch makes Read throw.
        /// </summary>
        private static readonly byte Version = 1;
        /// <summary>
        /// Must equal the writer's threshold, because the count alone decides which encoding is
        /// read and different values would misparse the stream.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;

        public TrackMotorPeriodSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
                return null;

            var version = reader.ReadByte();
            if (version != Version)
                throw new SerializationException("Version mismatch");

            TrackMotorPeriodSlicePeriod initialPeriod;
            if (reader.ReadBoolean())
            {
                var periodBegin = reader.ReadDateTime();
                var partBeginUtc = reader.ReadDateTime();
                var partEndUtc = reader.ReadDateTime();
                initialPeriod = new TrackMotorPeriodSlicePeriod((TrackMotorPeriodOlapType) reader.ReadByte(), periodBegin, new DateTimeRange(partBeginUtc, partEndUtc));
                ReadPeriodData(reader, initialPeriod);
            }
            else initialPeriod = null;
            // The count is read through ReadCount, matching the writer's WriteCount, and it is
            // read before any period data.
            var count = reader.ReadCount();
            TrackMotorPeriodSlicePeriod[] periods;
            // Counts 0 to 4 take the ordinary encoding; a count of 5, for example, reads the
            // bounds first and then the adaptive encoding.
            if (count < AdaptiveWriteMinPointsRequiered)
            {
                periods = ReadOrdinary(reader, sliceTimestamp, count);
            }
            else
            {
                var boundsInfo = ReadBoundsInfo(reader);
                periods = ReadAdaptive(reader, boundsInfo, sliceTimestamp, count);
            }
            return new TrackMotorPeriodSlice(initialPeriod, periods);
        }

        private static void ReadPeriodData(OlapReader reader, TrackMotorPeriodSlicePeriod period)
        {
            var motorOn = reader.ReadNullableBoolean();
            var motorIdle = reader.ReadNullableBoolean();
            var workload = reader.ReadNullableBoolean();
            var addConsumption = reader.ReadNullableBoolean();

            period.IsMotorOn = motorOn;
            period.IsMotorIdle = motorIdle;
            period.IsWorkload = workload;
            period.IsAdditionalConsumption = addConsumption;
        }

        /// <summary>
        /// Reads the minimum and then the maximum, the order in which WriteBoundsInfo wrote them.
        /// </summary>
        private static TrackMotorPeriodSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            return new TrackMotorPeriodSliceBoundsInfo
            {
                TimestampMinChangeMs = reader.ReadInt64(),
                TimestampMaxChangeMs = reader.ReadInt64()
            };
        }

        private static TrackMotorPeriodSlicePeriod[] ReadAdaptive(OlapReader reader, TrackMotorPeriodSliceBoundsInfo boundsInfo, SliceTimestamp sliceTimestamp, int count)
        {
            // The deltas are read with these bounds and must use the same bounds the writer used
            // for WriteInt64.
            var valueBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);

            // This starts at zero but is only used from the second period on, after the first part
            // end has set it.
            long prevCompatibleTimestamp = 0;
            var result = new TrackMotorPeriodSlicePeriod[count];
            for (int i = 0; i < result.Length; ++i)
            {
                DateTime periodBeginUtc, partBeginUtc, partEndUtc;
                if (i == 0)
                {
                    periodBeginUtc = reader.ReadDateTime();
                    partBeginUtc = periodBeginUtc > sliceTimestamp.Range.Begin ? periodBeginUtc : sliceTimestamp.Range.Begin;
                    // Unlike the ordinary encoding, the first part end here is a full DateTime,
                    // not a slice-relative offset.
                    partEndUtc = reader.ReadDateTime();
                }
                else
                {
                    partBeginUtc = result[i - 1].PartRangeUtc.End;
                    periodBeginUtc = partBeginUtc;
                    // The end is the delta in milliseconds plus the previous end in milliseconds,
                    // converted to ticks; for example, previous 1 000 ms and delta 3 000 give 4
                    // 000 ms, or 40 000 000 ticks. Ends after the first therefore come back at
                    // whole-millisecond precision.
                    partEndUtc = new DateTime((reader.ReadInt64(valueBounds) + prevCompatibleTimestamp) * TimeSpan.TicksPerMillisecond);
                }

                // This truncates to whole milliseconds the same way the writer does, so both sides
                // compute identical deltas.
                prevCompatibleTimestamp = partEndUtc.Ticks / TimeSpan.TicksPerMillisecond;
                var period = new TrackMotorPeriodSlicePeriod((TrackMotorPeriodOlapType) reader.ReadByte(), periodBeginUtc, new DateTimeRange(partBeginUtc, partEndUtc));
                ReadPeriodData(reader, period);
                result[i] = period;
            }
            return result;
        }

        /// <summary>
        /// Reads the small-count encoding, where the first period stores its begin and every part
        /// end is an offset from the slice timestamp.
        /// </summary>
        private static TrackMotorPeriodSlicePeriod[] ReadOrdinary(OlapReader reader, SliceTimestamp sliceTimestamp, int count)
        {
            var result = new TrackMotorPeriodSlicePeriod[count];
            for (int i = 0; i < result.Length; ++i)
            {
                DateTime periodBeginUtc, partBeginUtc;
                if (i == 0)
                {
                    periodBeginUtc = reader.ReadDateTime();
                    partBeginUtc = periodBeginUtc > sliceTimestamp.Range.Begin ? periodBeginUtc : sliceTimestamp.Range.Begin;
                }
                else
                {
                    partBeginUtc = result[i - 1].PartRangeUtc.End;
                    periodBeginUtc = partBeginUtc;
                }
                // As in the first period, the part end comes from the slice timestamp plus a
                // stored offset.
                var partEndUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
                var period = new TrackMotorPeriodSlicePeriod((TrackMotorPeriodOlapType) reader.ReadByte(), periodBeginUtc, new DateTimeRange(partBeginUtc, partEndUtc));
                ReadPeriodData(reader, period);
                result[i] = period;
            }
            return result;
        }
    }
}
