/*
 * Writes a point slice in the compact layout that the Standard IxvozoPointSliceReader reads, using
 * the same tank and optional-point order as the older format but writing counts with WriteCount.
 * Each list of five or more points is encoded adaptively: CreateBoundsInfo scans the list for the
 * smallest and largest millisecond and volume steps, WriteBoundsInfo stores them, and
 * WriteAdaptive writes one absolute point followed by bounded deltas. Shorter lists keep
 * slice-relative offsets. CreateBoundsInfo and WriteAdaptive step through the points in the same
 * way, so each delta written is one of the values the bounds were taken from.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints.Serialization.Standard
{
    /// <summary>
    /// Writer for the compact format. Every field order here has to match IxvozoPointSliceReader
    /// in Standard.
    /// </summary>
    internal class IxvozoPointSliceWriter
    {
        /// <summary>
        /// Must equal the reader's AdaptiveReadMinPointsRequiered, or a list at the boundary size
        /// is decoded with the wrong encoding.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;

        private static readonly byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoPointSlice slice)
        {
            // A null slice writes nothing at all, not even the version byte, whereas the older
            // writer writes a version byte and a zero count.
            if (writer == null || slice == null)
            {
                return;
            }

            writer.WriteByte(Version);

            var tanksCount = slice.Tanks.Count;
            writer.WriteCount(tanksCount);

            foreach (var tankEntry in slice.Tanks)
            {
                writer.WriteUInt16(tankEntry.Key);
                WriteTank(writer, sliceTimestamp, tankEntry.Value);
            }
        }

        private static void WriteTank(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoPointSliceTank tank)
        {
            writer.WriteBoolean(tank.InitialFilteredPoint.HasValue);
            if (tank.InitialFilteredPoint.HasValue)
            {
                writer.WriteDateTime(tank.InitialFilteredPoint.Value.TimestampUtc);
                writer.WriteDouble(tank.InitialFilteredPoint.Value.FuelVolumeL);
            }

            // A null list becomes a zero count and reads back as an empty array.
            WritePoints(writer, sliceTimestamp, tank.FilteredPoints ?? new IxvozoPointSlicePoint[0]);

            // The flag is true only when both points are present; otherwise neither point is
            // written, which matches the reader's single flag.
            writer.WriteBoolean(tank.InitialIxvozoPoint.HasValue && tank.EarliestIxvozoPoint.HasValue);

            if (tank.InitialIxvozoPoint.HasValue)
            {
                if (tank.EarliestIxvozoPoint.HasValue)
                {
                    writer.WriteDateTime(tank.EarliestIxvozoPoint.Value.TimestampUtc);
                    writer.WriteDouble(tank.EarliestIxvozoPoint.Value.FuelVolumeL);

                    writer.WriteDateTime(tank.InitialIxvozoPoint.Value.TimestampUtc);
                    writer.WriteDouble(tank.InitialIxvozoPoint.Value.FuelVolumeL);
                }
            }

            WritePoints(writer, sliceTimestamp, tank.IxvozoPoints ?? new IxvozoPointSlicePoint[0]);                  
        }

        private static void WritePoints(
            OlapWriter writer,
            SliceTimestamp sliceTimestamp,
            IReadOnlyList<IxvozoPointSlicePoint> points)
        {
            var pointsCount = points.Count;
            writer.WriteCount(pointsCount);

            // For example, a list of 5 writes its count, four bounds values, one absolute point
            // and four deltas.
            if (pointsCount >= AdaptiveWriteMinPointsRequiered)
            {
                var boundsInfo = CreateBoundsInfo(points);
                WriteBoundsInfo(writer, boundsInfo);

                WriteAdaptive(writer, boundsInfo, points);
            }
            else
            {
                WriteOrdinary(writer, sliceTimestamp, points);
            }            
        }

        /// <summary>
        /// Returns zero for all four bounds when there are fewer than two points; this cannot
        /// happen on the adaptive path, which needs at least five.
        /// </summary>
        private static IxvozoPointSliceBoundsInfo CreateBoundsInfo(IReadOnlyCollection<IxvozoPointSlicePoint> points)
        {
            long? lastTicks = null;
            long? minTimestampChangeTicks = null;
            long? maxTimestampChangeTicks = null;

            double? lastTotalFuelL = null;
            double? minTotalFuelChangeL = null;
            double? maxTotalFuelChangeL = null;

            foreach (var point in points)
            {
                if (!lastTicks.HasValue)
                {
                    lastTicks = point.TimestampUtc.Ticks;
                }
                else
                {
                    // Truncates both times to whole milliseconds before subtracting. For example,
                    // 10,000,009 and 10,020,001 ticks give 10,020,000 minus 10,000,000, which is
                    // 20,000 ticks or 2 ms, the same value WriteAdaptive writes for that pair.
                    var timestampChange = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond
                        - lastTicks.Value / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond;

                    if (!minTimestampChangeTicks.HasValue
                        || minTimestampChangeTicks > timestampChange)
                    {
                        minTimestampChangeTicks = timestampChange;
                    }

                    if (!maxTimestampChangeTicks.HasValue
                        || maxTimestampChangeTicks < timestampChange)
                    {
                        maxTimestampChangeTicks = timestampChange;
                    }

                    // Stores the raw ticks; the next subtraction truncates them.
                    lastTicks = point.TimestampUtc.Ticks;
                }

                if (!lastTotalFuelL.HasValue)
                {
                    lastTotalFuelL = point.FuelVolumeL;
                }
                else
                {
                    // Measured from the rebuilt previous volume, so this is exactly the unrounded
                    // delta that WriteAdaptive will write for this point.
                    var totalFuelL = point.FuelVolumeL - lastTotalFuelL.Value;

                    if (!minTotalFuelChangeL.HasValue
                        || minTotalFuelChangeL > totalFuelL)
                    {
                        minTotalFuelChangeL = totalFuelL;
                    }

                    if (!maxTotalFuelChangeL.HasValue
                        || maxTotalFuelChangeL < totalFuelL)
                    {
                        maxTotalFuelChangeL = totalFuelL;
                    }

                    // Advances by the rounded delta, just as WriteAdaptive and the reader do, so
                    // the later deltas seen here match the ones written.
                    lastTotalFuelL += Math.Round(totalFuelL, (int)CoreValdiationSliceDataBounds.FuelPlacesCount);
                }
            }

            return new IxvozoPointSliceBoundsInfo
            {
                TimestampMinChangeMs = minTimestampChangeTicks.HasValue ? minTimestampChangeTicks.Value / TimeSpan.TicksPerMillisecond : 0,
                TimestampMaxChangeMs = maxTimestampChangeTicks.HasValue ? maxTimestampChangeTicks.Value / TimeSpan.TicksPerMillisecond : 0,
                TotalFuelMinChangeL = minTotalFuelChangeL ?? 0.0,
                TotalFuelMaxChangeL = maxTotalFuelChangeL ?? 0.0
            };
        }

        private static void WriteBoundsInfo(
            OlapWriter writer,
            IxvozoPointSliceBoundsInfo boundsInfo)
        {
            // Order must match the reader's ReadBoundsInfo.
            writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
            writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);
            writer.WriteDouble(boundsInfo.TotalFuelMinChangeL);
            writer.WriteDouble(boundsInfo.TotalFuelMaxChangeL);
        }

        /// <summary>
        /// Must visit the points in the same order as CreateBoundsInfo, because the bounds only
        /// cover deltas taken in that order.
        /// </summary>
        private static void WriteAdaptive(
            OlapWriter writer,
            IxvozoPointSliceBoundsInfo boundsInfo,
            IReadOnlyCollection<IxvozoPointSlicePoint> points)
        {
            bool isFirst = true;
            long lastTimestampMs = 0L;
            double lastTotalFuelL = 0.0;

            var timestampBounds = new CoreValidationIntegerValueBounds(
                minValue: boundsInfo.TimestampMinChangeMs,
                maxValue: boundsInfo.TimestampMaxChangeMs);

            var totalFuelBounds = new CoreValidationRealValueBounds(
                minValue: boundsInfo.TotalFuelMinChangeL,
                maxValue: boundsInfo.TotalFuelMaxChangeL);

            foreach (var point in points)
            {
                if (isFirst)
                {
                    // The first point goes out with its full DateTime, but only its whole
                    // milliseconds serve as the base for the next delta, matching the reader's
                    // truncation.
                    writer.WriteDateTime(point.TimestampUtc);
                    lastTimestampMs = point.TimestampUtc.Ticks/TimeSpan.TicksPerMillisecond;

                    writer.WriteDouble(point.FuelVolumeL);
                    lastTotalFuelL = point.FuelVolumeL;

                    isFirst = false;
                    continue;
                }

                // Deltas come from the previous value as the reader rebuilds it from rounded
                // deltas, as in the bounds above, so rounding errors do not add up.
                writer.WriteInt64(point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - lastTimestampMs, timestampBounds);
                writer.WriteDouble(point.FuelVolumeL - lastTotalFuelL, totalFuelBounds, CoreValdiationSliceDataBounds.FuelPlacesCount);

                // The truncated time becomes the base for the next delta; for example, a point at
                // 10,020,001 ticks leaves a base of 1,002 ms.
                lastTimestampMs = point.TimestampUtc.Ticks/TimeSpan.TicksPerMillisecond;
                lastTotalFuelL += Math.Round(point.FuelVolumeL - lastTotalFuelL, (int)CoreValdiationSliceDataBounds.FuelPlacesCount);
            }
        }

        /// <summary>
        /// Used for fewer than five points; each time is stored as an offset from the slice
        /// timestamp, which the reader adds back.
        /// </summary>
        private static void WriteOrdinary(
            OlapWriter writer,
            SliceTimestamp sliceTimestamp,
            IReadOnlyList<IxvozoPointSlicePoint> points)
        {
            for (var i = 0; i < points.Count; i++)
            {
                IxvozoPointSlicePoint point = points[i];

                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                writer.WriteDouble(point.FuelVolumeL);
            }
        }
    }
}
