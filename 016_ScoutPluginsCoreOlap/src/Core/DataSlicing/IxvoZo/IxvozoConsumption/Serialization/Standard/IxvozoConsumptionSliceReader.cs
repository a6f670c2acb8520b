/*
 * Decodes the standard layout produced by the standard writer. The outer part matches the obsolete
 * one, except that counts go through ReadCount. For each tank the point count picks one of two
 * encodings: ReadPoints makes the choice, and ReadAdaptive or ReadOrdinary does the decoding.
 * Lists of five or more points carry a bounds header, then a first absolute point followed by
 * bounded deltas; shorter lists store each point as an offset from the slice timestamp. The
 * threshold, field order and version must stay equal to the writer's, since nothing in the stream
 * marks which encoding was used.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption.Serialization.Standard
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

    internal class IxvozoConsumptionSliceReader
    {
        /// <summary>
        /// The version.
        /// </summary>
        private static readonly byte Version = 1;

        /// <summary>
        /// Must equal AdaptiveWriteMinPointsRequiered in the standard writer: with 4 points both
        /// sides use the ordinary form, and with 5 both use the adaptive form.
        /// </summary>
        private const int AdaptiveReadMinPointsRequiered = 5;

        public IxvozoConsumptionSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
            {
                return null;
            }

            var version = reader.ReadByte();
            if (version != Version)
            {
                throw new SerializationException("Version mismatch");
            }

            var tanksCount = reader.ReadCount();
            var tanks = new Dictionary<ushort, IxvozoConsumptionSliceTank>(tanksCount);
            for (var i = 0; i < tanksCount; ++i)
            {
                var tankId = reader.ReadUInt16();
                var tankSlice = ReadTank(reader, sliceTimestamp);
                // A repeated tank id overwrites the earlier entry, so the last one read wins.
                tanks[tankId] = tankSlice;
            }

            return new IxvozoConsumptionSlice(tanks);
        }

        private static IxvozoConsumptionSliceTank ReadTank(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            var initialConsumptionPoint = default(IxvozoConsumptionSlicePoint?);
            if (reader.ReadBoolean())
            {
                var timestampUtc = reader.ReadDateTime();
                var totalFuel = reader.ReadDouble();
                initialConsumptionPoint = new IxvozoConsumptionSlicePoint(timestampUtc, totalFuel);
            }

            var points = ReadPoints(reader, sliceTimestamp);
            return new IxvozoConsumptionSliceTank(initialConsumptionPoint, points);
        }

        private static IReadOnlyList<IxvozoConsumptionSlicePoint> ReadPoints(
            OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            var countPoints = reader.ReadCount();
            IxvozoConsumptionSlicePoint[] points;
            if (countPoints >= AdaptiveReadMinPointsRequiered)
            {
                var boundsInfo = ReadBoundsInfo(reader);
                points = ReadAdaptive(reader, boundsInfo, countPoints);
            }
            else
            {
                points = ReadOrdinary(reader, sliceTimestamp, countPoints);
            }

            return points;
        }

        private static IxvozoConsumptionSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            // Read order is min and max timestamp change, then min and max fuel change, the same
            // order WriteBoundsInfo uses; object initializer assignments run top to bottom, which
            // keeps that order.
            return new IxvozoConsumptionSliceBoundsInfo
                       {
                           TimestampMinChangeMs = reader.ReadInt64(), // in millisecs
                           TimestampMaxChangeMs = reader.ReadInt64(), // in millisecs
                           TotalFuelMinChangeL = reader.ReadDouble(),
                           TotalFuelMaxChangeL = reader.ReadDouble()
                       };
        }

        /// <summary>
        /// The slice timestamp is not needed here, because the first point is stored as a full
        /// DateTime and every later point is relative to the one before it.
        /// </summary>
        private static IxvozoConsumptionSlicePoint[] ReadAdaptive(
            OlapReader reader, IxvozoConsumptionSliceBoundsInfo boundsInfo, int pointsCount)
        {
            var points = new IxvozoConsumptionSlicePoint[pointsCount];

            var isFirstPoint = true;
            var prevTimestampUtcMs = 0L;
            var prevTotalFuelL = 0.0d;
            var timestampChangeBounds = new Olap.Core.DataValidation.CoreValidationIntegerValueBounds(
                boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);
            var totalFuelLChangeBounds = new Olap.Core.DataValidation.CoreValidationRealValueBounds(
                boundsInfo.TotalFuelMinChangeL, boundsInfo.TotalFuelMaxChangeL);
            for (var i = 0; i < points.Length; i++)
            {
                IxvozoConsumptionSlicePoint point;

                if (isFirstPoint)
                {
                    // The first timestamp is cut to whole milliseconds, just as the writer's
                    // baseline is; for example 12,345,678 ticks becomes 1,234 ms and is rebuilt as
                    // 12,340,000 ticks, so sub-millisecond parts are dropped.
                    prevTimestampUtcMs = reader.ReadDateTime().Ticks / TimeSpan.TicksPerMillisecond;
                    prevTotalFuelL = reader.ReadDouble();
                    point = new IxvozoConsumptionSlicePoint(
                        new DateTime(prevTimestampUtcMs * TimeSpan.TicksPerMillisecond), prevTotalFuelL);
                    points[i] = point;
                    isFirstPoint = false;
                }
                else
                {
                    // Each delta is added to the previous decoded value, the one the writer took
                    // it from, so rounding does not carry forward through the series.
                    var timestampMs = prevTimestampUtcMs + reader.ReadInt64(timestampChangeBounds);
                    var totalFuelL = prevTotalFuelL + reader.ReadDouble(
                        totalFuelLChangeBounds, Olap.Core.DataValidation.CoreValdiationSliceDataBounds.FuelPlacesCount);
                    // A DateTime built from ticks has DateTimeKind.Unspecified, however the
                    // written value was marked.
                    point = new IxvozoConsumptionSlicePoint(
                        new DateTime(timestampMs * TimeSpan.TicksPerMillisecond), totalFuelL);

                    points[i] = point;

                    // Advancing both baselines means each next delta is applied to the value just
                    // rebuilt, not to the first point.
                    prevTimestampUtcMs = timestampMs;
                    prevTotalFuelL = totalFuelL;
                }
            }

            return points;
        }

        private static IxvozoConsumptionSlicePoint[] ReadOrdinary(OlapReader reader, SliceTimestamp sliceTimestamp,
                                                                   int pointsCount)
        {
            var points = new IxvozoConsumptionSlicePoint[pointsCount];

            for (var i = 0; i < points.Length; i++)
            {
                var offset = reader.ReadSliceTimeOffset();
                // Ordinary points keep full tick precision and full double fuel values, unlike the
                // adaptive path.
                var timestampUtc = sliceTimestamp + offset;
                var totalFuel = reader.ReadDouble();

                var point = new IxvozoConsumptionSlicePoint(timestampUtc, totalFuel);

                points[i] = point;
            }

            return points;
        }
    }
}
