/*
 * Rebuilds a point slice from the compact layout written by the Standard IxvozoPointSliceWriter.
 * After a version byte that must be 1 and a tank count read with ReadCount, each tank is read in
 * the same order as in the older layout: optional filtered initial point, filtered list, optional
 * earliest-and-initial pair, second list. Each list chooses its encoding by count. Fewer than five
 * points hold slice-relative offsets, while five or more start with bounds info, then one absolute
 * point and per-point deltas read within those bounds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints.Serialization.Standard
{
    /// <summary>
    /// Reader for the compact format; the byte layout must match IxvozoPointSliceWriter in
    /// Standard exactly.
    /// </summary>
    internal class IxvozoPointSliceReader
    {
        /// <summary>
        /// Must equal the writer's AdaptiveWriteMinPointsRequiered; if the two differ, a list at
        /// the boundary size is read with the wrong encoding and every field after it is misread.
        /// </summary>
        private const int AdaptiveReadMinPointsRequiered = 5;

        private static readonly byte Version = 1;

        public IxvozoPointSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
            {
                return null;
            }

            var version = reader.ReadByte();
            if (version != Version)
            {
                // Thrown before the tank count is read, so no partial slice is returned.
                throw new SerializationException("Version mismatch");
            }

            var tanksCount = reader.ReadCount();

            Dictionary<ushort, IxvozoPointSliceTank> tanks = new Dictionary<ushort, IxvozoPointSliceTank>(tanksCount);

            for (var i = 0; i < tanksCount; i++)
            {
                var tankUid = reader.ReadUInt16();
                var tank = ReadTank(reader, sliceTimestamp);
                // A repeated id overwrites the earlier tank rather than throwing.
                tanks[tankUid] = tank;
            }

            return new IxvozoPointSlice(tanks);
        }

        private static IxvozoPointSliceTank ReadTank(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            IxvozoPointSlicePoint? filteredInitial = null;
            if (reader.ReadBoolean())
            {
                DateTime timestampUtc = reader.ReadDateTime();
                var fuelVolumeL = reader.ReadDouble();
                filteredInitial = new IxvozoPointSlicePoint(timestampUtc, fuelVolumeL);
            }

            IReadOnlyList<IxvozoPointSlicePoint> filteredPoints = ReadPoints(reader, sliceTimestamp);

            IxvozoPointSlicePoint? initialIxvozoPoint = null, earliestIxvozoPoint = null;
            // One flag guards both points, read earliest first and then initial; when the flag is
            // false, both stay null.
            if (reader.ReadBoolean())
            {
                DateTime timestampUtc = reader.ReadDateTime();
                var fuelVolumeL = reader.ReadDouble();

                earliestIxvozoPoint = new IxvozoPointSlicePoint(timestampUtc, fuelVolumeL);

                timestampUtc = reader.ReadDateTime();
                fuelVolumeL = reader.ReadDouble();

                initialIxvozoPoint = new IxvozoPointSlicePoint(timestampUtc, fuelVolumeL);
            }

            IReadOnlyList<IxvozoPointSlicePoint> ixvozoPoints = ReadPoints(reader, sliceTimestamp);

            return new IxvozoPointSliceTank(
                filteredInitial,
                filteredPoints,
                initialIxvozoPoint,
                ixvozoPoints,
                earliestIxvozoPoint);
        }

        private static IReadOnlyList<IxvozoPointSlicePoint> ReadPoints(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            var pointsCount = reader.ReadCount();

            IxvozoPointSlicePoint[] points;
            // For example, 4 points take the ordinary path with offsets, while 5 points read the
            // bounds first and then the adaptive run.
            if (pointsCount >= AdaptiveReadMinPointsRequiered)
            {
                IxvozoPointSliceBoundsInfo bounds = ReadBoundsInfo(reader);
                points = ReadAdaptive(reader, bounds, pointsCount);
            }
            else
            {
                points = ReadOrdinary(reader, sliceTimestamp, pointsCount);
            }

            return points;
        }

        private static IxvozoPointSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            // Field order must match the writer's WriteBoundsInfo: both timestamp bounds, minimum
            // first, then both fuel bounds.
            return new IxvozoPointSliceBoundsInfo
            {
                TimestampMinChangeMs = reader.ReadInt64(),
                TimestampMaxChangeMs = reader.ReadInt64(),
                TotalFuelMinChangeL = reader.ReadDouble(),
                TotalFuelMaxChangeL = reader.ReadDouble()
            };
        }

        /// <summary>
        /// Rebuilds points as running sums: the first point is absolute, and each later one adds
        /// its delta to the previous rebuilt point. These times do not use the slice timestamp and
        /// keep only whole milliseconds, and the ticks constructor leaves their Kind as
        /// Unspecified.
        /// </summary>
        private static IxvozoPointSlicePoint[] ReadAdaptive(
            OlapReader reader,
            IxvozoPointSliceBoundsInfo boundsInfo,
            int pointsCount)
        {
            IxvozoPointSlicePoint[] points = new IxvozoPointSlicePoint[pointsCount];

            bool isFirst = true;
            long lastTimestampMs = 0L;
            double lastTotalFuelL = 0.0;

            // These bounds must be built from the same values the writer used, because the bounded
            // reads below decode each delta against them.
            var timestampBounds = new CoreValidationIntegerValueBounds(
                minValue: boundsInfo.TimestampMinChangeMs,
                maxValue: boundsInfo.TimestampMaxChangeMs);

            var totalFuelBounds = new CoreValidationRealValueBounds(
                minValue: boundsInfo.TotalFuelMinChangeL,
                maxValue: boundsInfo.TotalFuelMaxChangeL);

            for (var i = 0; i < points.Length; i++)
            {
                IxvozoPointSlicePoint point;
                if (isFirst)
                {
                    // Truncates the first time to whole milliseconds; for example, 10,000,005
                    // ticks becomes 1,000 ms and is rebuilt as 10,000,000 ticks, and the writer
                    // measures its first delta from that same truncated value.
                    lastTimestampMs = reader.ReadDateTime().Ticks/TimeSpan.TicksPerMillisecond;
                    lastTotalFuelL = reader.ReadDouble();

                    point = new IxvozoPointSlicePoint(
                        timestamp: new DateTime(lastTimestampMs*TimeSpan.TicksPerMillisecond),
                        fuelVolumeL: lastTotalFuelL);
                    points[i] = point;

                    isFirst = false;
                }
                else
                {
                    // For example, a previous time of 1,000 ms and a stored delta of 250 give
                    // 1,250 ms, which is 12,500,000 ticks.
                    var timestampMs = lastTimestampMs + reader.ReadInt64(timestampBounds);
                    // The volume delta is read with FuelPlacesCount decimals; the writer takes it
                    // from this rebuilt volume, so rounding errors do not accumulate.
                    var totalFuel = lastTotalFuelL + reader.ReadDouble(totalFuelBounds, CoreValdiationSliceDataBounds.FuelPlacesCount);

                    point = new IxvozoPointSlicePoint(
                        timestamp: new DateTime(timestampMs * TimeSpan.TicksPerMillisecond),
                        fuelVolumeL: totalFuel);
                    points[i] = point;

                    // Each delta is relative to the previous rebuilt point, not to the first, so
                    // the values must be read strictly in order.
                    lastTimestampMs = timestampMs;
                    lastTotalFuelL = totalFuel;
                }
            }
            return points;
        }

        private static IxvozoPointSlicePoint[] ReadOrdinary(OlapReader reader, SliceTimestamp sliceTimestamp, int pointsCount)
        {
            var points = new IxvozoPointSlicePoint[pointsCount];

            for (var i = 0; i < points.Length; i++)
            {
                // Same offset encoding as the older layout, added to the slice timestamp.
                DateTime point = sliceTimestamp + reader.ReadSliceTimeOffset();
                var fuelVolumeL = reader.ReadDouble();

                IxvozoPointSlicePoint ixvozoPoint = new IxvozoPointSlicePoint(point, fuelVolumeL);
                points[i] = ixvozoPoint;
            }

            return points;
        }
    }
}
