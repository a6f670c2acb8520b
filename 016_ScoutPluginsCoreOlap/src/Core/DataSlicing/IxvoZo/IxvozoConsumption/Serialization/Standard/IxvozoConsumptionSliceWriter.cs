/*
 * Encodes a fuel-balance slice in the standard layout that the standard reader decodes: a version
 * byte and a tank count, then for each tank an id, an optional initial point and the point list.
 * For lists of five or more points, CreateBoundsInfo first scans for the smallest and largest
 * millisecond and fuel deltas, WriteBoundsInfo stores them, and WriteAdaptive writes the first
 * point in full and each later one as a delta bounded by them. Shorter lists use offsets from the
 * slice timestamp. CreateBoundsInfo and WriteAdaptive must compute deltas the same way, or a
 * written delta could fall outside the stored bounds.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption.Serialization.Standard
{
    using System;
    using System.Collections.Generic;

    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
    using Scout.Plugins.Core.Olap.Core.DataValidation;

    internal class IxvozoConsumptionSliceWriter
    {
        /// <summary>
        /// The version.
        /// </summary>
        private static readonly byte Version = 1;

        private const int AdaptiveWriteMinPointsRequiered = 5;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoConsumptionSlice slice)
        {
            // A null writer or slice writes nothing at all, not even the version byte, so the
            // output stays empty.
            if (writer == null || slice == null)
            {
                return;
            }

            writer.WriteByte(Version);

            // Tanks is not null for slices built through the constructor, which replaces null with
            // an empty dictionary.
            var tanksCount = slice.Tanks.Count;
            writer.WriteCount(tanksCount);
            foreach (var pair in slice.Tanks)
            {
                writer.WriteUInt16(pair.Key);
                WriteTank(writer, sliceTimestamp, pair.Value);
            }
        }

        private static void WriteTank(OlapWriter writer, SliceTimestamp sliceTimestamp,
                                      IxvozoConsumptionSliceTank tank)
        {
            writer.WriteBoolean(tank.InitialConsumptionPoint.HasValue);
            if (tank.InitialConsumptionPoint.HasValue)
            {
                writer.WriteDateTime(tank.InitialConsumptionPoint.Value.TimestampUtc);
                writer.WriteDouble(tank.InitialConsumptionPoint.Value.TotalFuelVolumeL);
            }

            // A null point list is written as a zero count.
            WritePoints(writer, sliceTimestamp, tank.ConsumptionPoints ?? new IxvozoConsumptionSlicePoint[0]);
        }

        private static void WritePoints(
            OlapWriter writer, SliceTimestamp sliceTimestamp, IReadOnlyList<IxvozoConsumptionSlicePoint> points)
        {
            var pointsCount = points.Count;
            writer.WriteCount(pointsCount);

            // Must match AdaptiveReadMinPointsRequiered in the standard reader, which compares
            // against the count written just above.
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
        /// Example: points at 0, 1000, 3000, 3500 and 4500 ms holding 100, 98, 97, 99 and 95 L give
        /// timestamp deltas of 1000, 2000, 500 and 1000, so the bounds are 500 to 2000 ms. The fuel
        /// deltas are -2, -1, 2 and -4, so those bounds are -4 to 2 L. Time and fuel each have
        /// their own nullable baseline, and both are set from the first point.
        /// </summary>
        private static IxvozoConsumptionSliceBoundsInfo CreateBoundsInfo(
            IReadOnlyCollection<IxvozoConsumptionSlicePoint> points)
        {
            var lastTimestampUtcMs = default(long?);
            var minTimestampChangeBoundMs = default(long?);
            var maxTimestampChangeBoundMs = default(long?);
            var lastTotalFuelL = default(double?);
            var minTotalFuelLChangeBoundL = default(double?);
            var maxTotalFuelLChangeBoundL = default(double?);
            foreach (var point in points)
            {
                if (lastTimestampUtcMs == null)
                {
                    // Timestamps are truncated to milliseconds first, as the adaptive writer does,
                    // so the bounds cover the deltas actually written.
                    lastTimestampUtcMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
                }
                else
                {
                    // Both operands are truncated millisecond values, and lastTimestampUtcMs is
                    // already set on this branch, so the nullable delta always has a value when
                    // compared.
                    var timestampChangeMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - lastTimestampUtcMs;

                    if (!minTimestampChangeBoundMs.HasValue || minTimestampChangeBoundMs.Value > timestampChangeMs)
                    {
                        minTimestampChangeBoundMs = timestampChangeMs;
                    }

                    if (!maxTimestampChangeBoundMs.HasValue || maxTimestampChangeBoundMs.Value < timestampChangeMs)
                    {
                        maxTimestampChangeBoundMs = timestampChangeMs;
                    }

                    lastTimestampUtcMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
                }

                if (lastTotalFuelL == null)
                {
                    lastTotalFuelL = point.TotalFuelVolumeL;
                }
                else
                {
                    var consumption = point.TotalFuelVolumeL - lastTotalFuelL.Value;

                    if (!minTotalFuelLChangeBoundL.HasValue || minTotalFuelLChangeBoundL.Value > consumption)
                    {
                        minTotalFuelLChangeBoundL = consumption;
                    }

                    if (!maxTotalFuelLChangeBoundL.HasValue || maxTotalFuelLChangeBoundL.Value < consumption)
                    {
                        maxTotalFuelLChangeBoundL = consumption;
                    }

                    // The baseline advances by the delta rounded to FuelPlacesCount decimal places
                    // instead of jumping to the point's exact value, which is the same running
                    // value WriteAdaptive keeps, so every later delta measured here is the one
                    // actually written.
                    lastTotalFuelL += Math.Round(consumption, (int)CoreValdiationSliceDataBounds.FuelPlacesCount);
                }
            }

            // Deltas are already in milliseconds, computed from truncated timestamps.
            // Values left null fall back to 0, which happens only with fewer than two points.
            var boundsInfo = new IxvozoConsumptionSliceBoundsInfo
                {
                    TimestampMinChangeMs =
                        minTimestampChangeBoundMs != null
                            ? minTimestampChangeBoundMs.Value
                            : 0,
                    TimestampMaxChangeMs =
                        maxTimestampChangeBoundMs != null
                            ? maxTimestampChangeBoundMs.Value
                            : 0,
                    TotalFuelMinChangeL =
                        minTotalFuelLChangeBoundL != null ? minTotalFuelLChangeBoundL.Value : 0.0, 
                    TotalFuelMaxChangeL =
                        maxTotalFuelLChangeBoundL != null ? maxTotalFuelLChangeBoundL.Value : 0.0
                };
            return boundsInfo;
        }

        /// <summary>
        /// Field order must stay the one ReadBoundsInfo reads: min and max milliseconds, then min
        /// and max fuel.
        /// </summary>
        private static void WriteBoundsInfo(OlapWriter writer, IxvozoConsumptionSliceBoundsInfo boundsInfo)
        {
            writer.WriteInt64(boundsInfo.TimestampMinChangeMs); // in millisecs
            writer.WriteInt64(boundsInfo.TimestampMaxChangeMs); // in millisecs
            writer.WriteDouble(boundsInfo.TotalFuelMinChangeL);
            writer.WriteDouble(boundsInfo.TotalFuelMaxChangeL);
        }

        /// <summary>
        /// Relies on CreateBoundsInfo having run on the same points, since every delta here is
        /// written against those bounds.
        /// </summary>
        private static void WriteAdaptive(
            OlapWriter writer, IxvozoConsumptionSliceBoundsInfo boundsInfo, IReadOnlyCollection<IxvozoConsumptionSlicePoint> points)
        {
            var isFirstPoint = true;
            var prevTimestampUtcMs = 0L;
            var prevTotalFuelL = 0.0d;
            var timestampChangeBounds = new CoreValidationIntegerValueBounds(
                boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);
            var totalFuelLChangeBounds = new CoreValidationRealValueBounds(
                boundsInfo.TotalFuelMinChangeL,
                boundsInfo.TotalFuelMaxChangeL);

            foreach (var point in points)
            {
                if (isFirstPoint)
                {
                    writer.WriteDateTime(point.TimestampUtc);
                    // The full DateTime is written, but the baseline is truncated to milliseconds,
                    // the same truncation the reader applies after reading it.
                    prevTimestampUtcMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
                    writer.WriteDouble(point.TotalFuelVolumeL);
                    prevTotalFuelL = point.TotalFuelVolumeL;

                    isFirstPoint = false;
                }
                else
                {
                    // Timestamp deltas are exact integers between truncated values, so they carry
                    // no drift and equal the ones measured in CreateBoundsInfo.
                    writer.WriteInt64(
                        point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - prevTimestampUtcMs,
                        timestampChangeBounds);
                    // The fuel delta is taken from the same rounded running value that
                    // CreateBoundsInfo used, so it falls inside the stored min and max bounds.
                    writer.WriteDouble(
                        point.TotalFuelVolumeL - prevTotalFuelL,
                        totalFuelLChangeBounds,
                        CoreValdiationSliceDataBounds.FuelPlacesCount);

                    // The previous fuel is the one the reader rebuilds from decoded deltas, as in
                    // the bounds, so fuel rounding does not carry forward.
                    prevTimestampUtcMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
                    prevTotalFuelL += Math.Round(point.TotalFuelVolumeL - prevTotalFuelL, (int)CoreValdiationSliceDataBounds.FuelPlacesCount);
                }
            }
        }

        private static void WriteOrdinary(
            OlapWriter writer, SliceTimestamp sliceTimestamp, IReadOnlyList<IxvozoConsumptionSlicePoint> points)
        {
            for (var i = 0; i < points.Count; ++i)
            {
                var point = points[i];
                // Short lists keep full tick precision by storing each timestamp as an offset from
                // the slice timestamp, with the fuel volume unchanged.
                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                writer.WriteDouble(point.TotalFuelVolumeL);
            }
        }
    }
}
