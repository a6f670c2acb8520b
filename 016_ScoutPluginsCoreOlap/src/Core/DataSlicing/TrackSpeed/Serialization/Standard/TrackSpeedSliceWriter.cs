/*
 * Encodes a track speed slice in the standard version-1 layout: version byte, optional full
 * initial point, point count, then the points in one of two encodings. Slices with more than five
 * points get a bounds header from CreateBoundsInfo, holding the smallest and largest timestamp
 * gap, the speed range and a shared open flag. WriteAdaptive then writes each point against those
 * bounds. Shorter slices use WriteOrdinary with offsets from the slice timestamp. A reader must
 * apply the same count test to know which encoding follows the count.
 */
using System;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackSpeed.Serialization.Standard
{
    internal class TrackSpeedSliceWriter
    {
        private static readonly byte Version = 1;

        /// <summary>
        /// Used with a strict greater-than test, so 6 or more points are written adaptively and
        /// exactly 5 are written the ordinary way.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackSpeedSlice slice)
        {
            // Unlike the obsolete writer, a null slice writes nothing, not even the version byte.
            if (writer == null || slice == null)
                return;

            writer.WriteByte(Version);

            writer.WriteBoolean(slice.InitialPoint.HasValue);
            if (slice.InitialPoint.HasValue)
            {
                writer.WriteDateTime(slice.InitialPoint.Value.TimestampUtc);
                writer.WriteDouble(slice.InitialPoint.Value.SpeedKmh);
                writer.WriteBoolean(slice.InitialPoint.Value.IsOpenned);
            }

            if (slice.Points == null || slice.Points.Count == 0)
            {
                writer.WriteCount(0);
                return;
            }
                
            writer.WriteCount(slice.Points.Count);
            if (slice.Points.Count > AdaptiveWriteMinPointsRequiered)
            {
                var boundsInfo = CreateBoundsInfo(slice.Points);

                WriteBoundsInfo(writer, boundsInfo);

                WriteAdaptive(writer, boundsInfo, slice.Points);
            }
            else
            {
                WriteOrdinary(writer, sliceTimestamp, slice.Points);
            }
        }

        /// <summary>
        /// Makes one pass over the points in enumeration order, which is the same order
        /// WriteAdaptive uses. It collects the gap bounds, the speed range and whether every point
        /// shares one open flag.
        /// </summary>
        private static TrackSpeedSliceBoundsInfo CreateBoundsInfo(System.Collections.Generic.IReadOnlyCollection<TrackSpeedSlicePoint> points)
        {
            long? timestampMinChange = null;
            long? timestampMaxChange = null;

            double? speedMin = null;
            double? speedMax = null;

            // Starts non-null to mean the flag is constant, and becomes null as soon as any point
            // differs from the first one.
            bool? isOpennedConst = false;

            long? previousTimestampTicks = null;
            // Set from the first point only and never updated, so every later point is compared
            // with the first point's flag.
            bool? previousIsOpenned = null;

            foreach (var point in points)
            {
                if (previousTimestampTicks == null)
                    previousTimestampTicks = point.TimestampUtc.Ticks;
                else
                {
                    // For example, ticks 10_005 then 30_009 give (3 - 1) * 10_000 = 20_000 ticks,
                    // a 2 ms gap.
                    long newTimestampChange = (point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond -
                                               previousTimestampTicks.Value / TimeSpan.TicksPerMillisecond) *
                                              TimeSpan.TicksPerMillisecond;

                    if (timestampMinChange == null || newTimestampChange < timestampMinChange)
                        timestampMinChange = newTimestampChange;

                    if (timestampMaxChange == null || newTimestampChange > timestampMaxChange)
                        timestampMaxChange = newTimestampChange;

                    previousTimestampTicks = point.TimestampUtc.Ticks;
                }

                // Speeds are compared as doubles over every point, including the first.
                if (speedMin == null || point.SpeedKmh < speedMin)
                    speedMin = point.SpeedKmh;

                if (speedMax == null || point.SpeedKmh > speedMax)
                    speedMax = point.SpeedKmh;

                if (previousIsOpenned == null)
                    previousIsOpenned = point.IsOpenned;
                else if (previousIsOpenned != point.IsOpenned)
                    isOpennedConst = null;
            }

            // When still constant, the shared value is the first point's flag. For example, flags
            // true, true, true give IsOpened true, while true, false give null.
            if (isOpennedConst != null)
                isOpennedConst = previousIsOpenned;

            // Gaps are taken between timestamps cut down to whole milliseconds, as the written gaps
            // are, so the division here is exact. With a single point there is no gap and both
            // bounds are 0.
            return new TrackSpeedSliceBoundsInfo
                       {
                           TimestampMinChangeMs =
                               timestampMinChange == null
                                   ? 0
                                   : timestampMinChange.Value / TimeSpan.TicksPerMillisecond,
                           TimestampMaxChangeMs =
                               timestampMaxChange == null
                                   ? 0
                                   : timestampMaxChange.Value / TimeSpan.TicksPerMillisecond,
                           SpeedMinKmh = speedMin == null ? 0.0 : speedMin.Value,
                           SpeedMaxKmh = speedMax == null ? 0.0 : speedMax.Value,
                           IsOpened = isOpennedConst
                       };
        }

        private static void WriteBoundsInfo(OlapWriter writer, TrackSpeedSliceBoundsInfo boundsInfo)
        {
            writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
            writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);

            writer.WriteDouble(boundsInfo.SpeedMinKmh);
            writer.WriteDouble(boundsInfo.SpeedMaxKmh);

            // Nullable so the header can say either which flag every point shares or that the
            // flags vary and are written per point.
            writer.WriteNullableBoolean(boundsInfo.IsOpened);
        }

        private static void WriteAdaptive(OlapWriter writer, TrackSpeedSliceBoundsInfo boundsInfo, System.Collections.Generic.IReadOnlyCollection<TrackSpeedSlicePoint> points)
        {
            bool initial = true;
            long previousTimestampMs = 0;

            // Both bounds are built only from header values, so a reader can rebuild the same
            // bounds from the header before reading the points.
            var coreValidationIntegerValueBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs,
                boundsInfo.TimestampMaxChangeMs);
            var coreValidationRealValueBounds = new CoreValidationRealValueBounds(boundsInfo.SpeedMinKmh, boundsInfo.SpeedMaxKmh);

            foreach (var point in points)
            {
                if (initial)
                {
                    writer.WriteDateTime(point.TimestampUtc);
                    // Later gaps are measured from this first timestamp cut to whole milliseconds.
                    previousTimestampMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;

                    writer.WriteDouble(point.SpeedKmh, coreValidationRealValueBounds,
                        CoreValdiationSliceDataBounds.SpeedPlacesCount);

                    // The flag is written per point only when the flags vary; when they are
                    // shared, the header alone carries it.
                    if (!boundsInfo.IsOpened.HasValue)
                        writer.WriteBoolean(point.IsOpenned);

                    initial = false;
                }
                else
                {
                    // Gap from the previous point in milliseconds. For example, 12:00:00.250 then
                    // 12:00:01.000 writes 750.
                    writer.WriteInt64(point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - previousTimestampMs,
                        coreValidationIntegerValueBounds);

                    writer.WriteDouble(point.SpeedKmh, coreValidationRealValueBounds,
                        CoreValdiationSliceDataBounds.SpeedPlacesCount);

                    if (!boundsInfo.IsOpened.HasValue)
                        writer.WriteBoolean(point.IsOpenned);

                    previousTimestampMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;

                }
            }
        }

        /// <summary>
        /// Path for at most five points. Each point is written as a timestamp offset, an unbounded
        /// double speed and a flag, with no header.
        /// </summary>
        private static void WriteOrdinary(OlapWriter writer, SliceTimestamp sliceTimestamp, System.Collections.Generic.IReadOnlyCollection<TrackSpeedSlicePoint> points)
        {
            foreach (var point in points)
            {
                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);

                writer.WriteDouble(point.SpeedKmh);

                writer.WriteBoolean(point.IsOpenned);
            }
        }
    }
}
