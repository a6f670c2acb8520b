/*
 * Writes a motor-period slice in the standard version-1 layout read by the standard
 * TrackMotorPeriodSliceReader. The period count is written before the periods and chooses the
 * encoding. Fewer than five periods use offsets from the slice timestamp. Five or more first get
 * the smallest and largest millisecond gap between consecutive part ends; those two bounds are
 * written, and then each later end is written as a delta within them. Later periods' begin times
 * are never written, because the reader sets them to the previous part end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods.Serialization.Standard
{
    public class TrackMotorPeriodSliceWriter
    {
        private static readonly byte Version = 1;
        /// <summary>
        /// Must equal the reader's threshold, because the reader uses the count alone to pick the
        /// encoding.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMotorPeriodSlice data)
        {
            // Nothing at all is written for a null writer or slice, so the resulting bytes have no
            // version byte.
            if (writer == null || data == null)
                return;

            writer.WriteByte(Version);

            writer.WriteBoolean(data.InitialPeriod != null);
            if (data.InitialPeriod != null)
            {
                writer.WriteDateTime(data.InitialPeriod.BeginTimeUtc);
                writer.WriteDateTime(data.InitialPeriod.PartRangeUtc.Begin);
                writer.WriteDateTime(data.InitialPeriod.PartRangeUtc.End);
                writer.WriteByte((byte) data.InitialPeriod.PeriodType);
                WritePeriodData(writer, data.InitialPeriod);
            }

            var periods = data.Periods;
            writer.WriteCount(periods.Count);
            // For example, 4 periods take WriteOrdinary, while 5 periods take the
            // bounds-plus-delta path.
            if (periods.Count < AdaptiveWriteMinPointsRequiered)
            {
                WriteOrdinary(writer, sliceTimestamp, periods);
            }
            else
            {
                var boundsInfo = CreateBoundsInfo(periods);
                WriteBoundsInfo(writer, boundsInfo);
                WriteAdaptive(writer, boundsInfo, periods);
            }
        }

        private static void WritePeriodData(OlapWriter writer, TrackMotorPeriodSlicePeriod period)
        {
            writer.WriteNullableBoolean(period.IsMotorOn);
            writer.WriteNullableBoolean(period.IsMotorIdle);
            writer.WriteNullableBoolean(period.IsWorkload);
            writer.WriteNullableBoolean(period.IsAdditionalConsumption);
        }

        /// <summary>
        /// Scans consecutive part ends in whole milliseconds to find the smallest and largest gap;
        /// for example, ends at 1 000, 4 000 and 5 000 ms give a minimum of 1 000 and a maximum of
        /// 3 000.
        /// </summary>
        private static TrackMotorPeriodSliceBoundsInfo CreateBoundsInfo(IReadOnlyList<TrackMotorPeriodSlicePeriod> periods)
        {
            long? minDiffVal = null;
            long? maxDiffVal = null;

            long? prevVal = null;
            foreach (var period in periods)
            {
                if (prevVal == null)
                {
                    // The first period only seeds the previous value, because a gap needs two
                    // ends.
                    prevVal = period.PartRangeUtc.End.Ticks / TimeSpan.TicksPerMillisecond;
                    continue;
                }
                // The gap is taken between truncated milliseconds, as the deltas are written; e.g.
                // ends at 0 and 30 000 000 ticks give 3000 ms.
                var diffVal = period.PartRangeUtc.End.Ticks / TimeSpan.TicksPerMillisecond - prevVal;

                // diffVal is nullable only because prevVal is, and from the second period on
                // prevVal is always set.
                if ((minDiffVal == null || minDiffVal > diffVal) && diffVal != null)
                    minDiffVal = diffVal;
                if ((maxDiffVal == null || maxDiffVal < diffVal) && diffVal != null)
                    maxDiffVal = diffVal;
                prevVal = period.PartRangeUtc.End.Ticks / TimeSpan.TicksPerMillisecond;
            }
            // With fewer than two periods no gap is found, so the minimum falls back to 0 and the
            // maximum to the maximum total duration in milliseconds.
            return new TrackMotorPeriodSliceBoundsInfo
            {
                TimestampMinChangeMs = minDiffVal != null ? minDiffVal.Value : 0,
                TimestampMaxChangeMs = maxDiffVal != null ? maxDiffVal.Value : (long)CoreValdiationSliceDataBounds.TotalDuration.Max.TotalMilliseconds,
            };
        }

        /// <summary>
        /// The bounds are written through WriteInt64 and read back through ReadInt64.
        /// </summary>
        private static void WriteBoundsInfo(OlapWriter writer, TrackMotorPeriodSliceBoundsInfo boundsInfo)
        {
            // The minimum is written first and then the maximum, the order ReadBoundsInfo expects.
            writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
            writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);
        }

        /// <summary>
        /// The bounds are passed to WriteInt64 for each delta, and the reader must build the same
        /// bounds to read them.
        /// </summary>
        private static void WriteAdaptive(OlapWriter writer, TrackMotorPeriodSliceBoundsInfo boundsInfo, IReadOnlyList<TrackMotorPeriodSlicePeriod> periods)
        {
            var valueBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);

            var prevCompatibleTimestamp = 0L;
            var i = 0;
            foreach (var period in periods)
            {
                if (i == 0)
                {
                    writer.WriteDateTime(period.BeginTimeUtc);
                    // The first period stores its begin and its part end as full DateTime values,
                    // so sub-millisecond ticks survive for this end only.
                    writer.WriteDateTime(period.PartRangeUtc.End);
                }
                else
                {
                    // This writes the gap in whole milliseconds, for example 4 000 minus 1 000 = 3
                    // 000. It lies within the bounds because CreateBoundsInfo measured these same
                    // gaps.
                    writer.WriteInt64(period.PartRangeUtc.End.Ticks / TimeSpan.TicksPerMillisecond - prevCompatibleTimestamp, valueBounds);
                }
                // The previous end is kept truncated to milliseconds so that each delta is
                // measured the same way CreateBoundsInfo measured it.
                prevCompatibleTimestamp = period.PartRangeUtc.End.Ticks / TimeSpan.TicksPerMillisecond;

                writer.WriteByte((byte) period.PeriodType);
                WritePeriodData(writer, period);
                ++i;
            }
        }

        /// <summary>
        /// Writes the small-count encoding: the first period's begin, then each part end as an
        /// offset from the slice timestamp, followed by the period's type and flags.
        /// </summary>
        private static void WriteOrdinary(OlapWriter writer, SliceTimestamp sliceTimestamp, IReadOnlyList<TrackMotorPeriodSlicePeriod> periods)
        {
            var i = 0;
            foreach (var period in periods)
            {
                if (i == 0)
                    writer.WriteDateTime(period.BeginTimeUtc);
                writer.WriteSliceTimeOffset(period.PartRangeUtc.End - sliceTimestamp);
                writer.WriteByte((byte) period.PeriodType);
                WritePeriodData(writer, period);
                ++i;
            }
        }
    }
}
