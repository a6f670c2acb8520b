/*
 * Writes the standard version-1 track mileage slice format that the standard
 * TrackMileageSliceReader decodes: a version byte, then the movement points group and the break
 * points group. For each group WritePoints stores an optional initial point and a count. For five
 * or more points it then computes a bounds block with CreateBoundsInfo, writes it and writes each
 * point as a bounded change from the one before; shorter lists are written plainly.
 * CreateBoundsInfo and WriteAdaptive walk the points with the same rounding, so the bounds cover
 * every change actually written.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using Scout.Plugins.Core.Olap.Core.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage.Serialization.Standard
{
    public class TrackMileageSliceWriter
    {
        /// <summary>
        /// Must equal the reader's threshold of 5, since the reader picks its layout from the count
        /// alone.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;

        private static readonly byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMileageSlice data)
        {
            // Unlike the obsolete writer, a null slice writes nothing at all, not even the version
            // byte.
            if (writer == null || data == null)
            {
                return;
            }

            writer.WriteByte(Version);

            WritePoints(writer, sliceTimestamp, data.InitialMovementPoint, data.MovementPoints);
            WritePoints(writer, sliceTimestamp, data.InitialBreakPoint, data.BreakPoints);
        }

        private void WritePoints(OlapWriter writer, SliceTimestamp sliceTimestamp,
            TrackMileageSlicePoint? initialPoint, IReadOnlyList<TrackMileageSlicePoint> points)
        {
            writer.WriteBoolean(initialPoint != null);
            if (initialPoint != null)
            {
                writer.WriteDateTime(initialPoint.Value.TimestampUtc);
                writer.WriteDouble(initialPoint.Value.TotalMileageKm);
                writer.WriteBoolean(initialPoint.Value.IsOpenned);
            }

            if (points == null)
            {
                // A null list is written as a count of 0, which the reader reads back as an empty
                // array.
                writer.WriteCount(0);
            }
            else
            {
                writer.WriteCount(points.Count);
                // The count is written before the layout choice so that the reader can make the
                // same choice from it.
                if (points.Count >= AdaptiveWriteMinPointsRequiered)
                {
                    TrackMileageSliceBoundsInfo boundsInfo = CreateBoundsInfo(points);
                    WriteBoundsInfo(writer, boundsInfo);
                    WriteAdaptive(writer, boundsInfo, points);
                }
                else
                {
                    WriteOrdinary(writer, sliceTimestamp, points);
                }
            }
        }

        /// <summary>
        /// Finds the smallest and largest change between consecutive points for timestamps and
        /// mileage, and whether all points share one open flag. With fewer than two points both
        /// changes default to 0, and with no points the shared flag is null.
        /// </summary>
        private static TrackMileageSliceBoundsInfo CreateBoundsInfo(
            IReadOnlyCollection<TrackMileageSlicePoint> points)
        {
            long? timestampMinChange = null;
            long? timestampMaxChange = null;
            double? totalMileageMinChange = null;
            double? totalMileageMaxChange = null;
            // Starts non-null so that a later null means a differing flag was seen; once null it
            // stays null.
            bool? sameOpened = false;

            long? previousTimestampTicks = null;
            double? previousTotalMileageKm = null;
            bool? previousIsOpened = null;
            foreach (var point in points)
            {
                if (previousTimestampTicks == null)
                {
                    previousTimestampTicks = point.TimestampUtc.Ticks;
                }
                else
                {
                    // Both timestamps are cut to whole milliseconds before subtracting, matching
                    // WriteAdaptive; for example, 1,000.7 ms and 1,250.2 ms give 250 ms, held here
                    // in ticks as 2,500,000.
                    long timestampChange =
                        (point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - previousTimestampTicks.Value / TimeSpan.TicksPerMillisecond) * TimeSpan.TicksPerMillisecond;
                    if (timestampMinChange == null || timestampChange < timestampMinChange)
                    {
                        timestampMinChange = timestampChange;
                    }
                    if (timestampMaxChange == null || timestampChange > timestampMaxChange)
                    {
                        timestampMaxChange = timestampChange;
                    }
                    previousTimestampTicks = point.TimestampUtc.Ticks;
                }

                if (previousTotalMileageKm == null)
                {
                    previousTotalMileageKm = point.TotalMileageKm;
                }
                else
                {
                    double totalMileageChange = point.TotalMileageKm - previousTotalMileageKm.Value;
                    if (totalMileageMinChange == null || totalMileageChange < totalMileageMinChange)
                    {
                        totalMileageMinChange = totalMileageChange;
                    }
                    if (totalMileageMaxChange == null || totalMileageChange > totalMileageMaxChange)
                    {
                        totalMileageMaxChange = totalMileageChange;
                    }
                    // The running total grows by the rounded change, the way the reader rebuilds
                    // it, so the changes measured here equal those WriteAdaptive writes later.
                    previousTotalMileageKm += Math.Round(totalMileageChange, (int)CoreValdiationSliceDataBounds.MileagePlacesCount);
                }

                if (previousIsOpened == null)
                {
                    previousIsOpened = point.IsOpenned;
                }
                else
                {
                    if (previousIsOpened != point.IsOpenned)
                    {
                        sameOpened = null;
                    }
                }
            }

            // If no difference was seen, the shared flag is the last point's, which equals every
            // point's.
            if (sameOpened != null)
            {
                sameOpened = previousIsOpened;
            }

            // Tick changes are turned back into whole milliseconds, the unit WriteAdaptive writes
            // and the reader adds.
            return new TrackMileageSliceBoundsInfo
            {
                TimestampMinChangeMs = timestampMinChange != null ? timestampMinChange.Value / TimeSpan.TicksPerMillisecond : 0,
                TimestampMaxChangeMs = timestampMaxChange != null ? timestampMaxChange.Value / TimeSpan.TicksPerMillisecond : 0,
                TotalMileageMinChangeKm = totalMileageMinChange != null ? totalMileageMinChange.Value : 0,
                TotalMileageMaxChangeKm = totalMileageMaxChange != null ? totalMileageMaxChange.Value : 0,
                IsOpened = sameOpened,
            };
        }

        private static void WriteBoundsInfo(OlapWriter writer, TrackMileageSliceBoundsInfo boundsInfo)
        {
            // Field order must match ReadBoundsInfo in the reader.
            writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
            writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);
            writer.WriteDouble(boundsInfo.TotalMileageMinChangeKm);
            writer.WriteDouble(boundsInfo.TotalMileageMaxChangeKm);
            writer.WriteNullableBoolean(boundsInfo.IsOpened);
        }

        private static void WriteAdaptive(OlapWriter writer, TrackMileageSliceBoundsInfo boundsInfo,
            IReadOnlyCollection<TrackMileageSlicePoint> points)
        {
            var firstPoint = true;
            long previousTimestampMs = 0;
            double previousTotalMileageKm = 0;

            var timestampBounds = new CoreValidationIntegerValueBounds(
                boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);
            var totalMileageBounds = new CoreValidationRealValueBounds(
                boundsInfo.TotalMileageMinChangeKm, boundsInfo.TotalMileageMaxChangeKm);

            foreach (var point in points)
            {
                // The first point is stored in full; the reader cuts its timestamp to whole
                // milliseconds, just as previousTimestampMs does here.
                if (firstPoint)
                {
                    // first
                    writer.WriteDateTime(point.TimestampUtc);
                    previousTimestampMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
                    writer.WriteDouble(point.TotalMileageKm);
                    previousTotalMileageKm = point.TotalMileageKm;
                    // A per-point open flag is written only when the points do not all share one.
                    if (boundsInfo.IsOpened == null)
                    {
                        writer.WriteBoolean(point.IsOpenned);
                    }
                    firstPoint = false;
                }
                else
                {
                    // other
                    writer.WriteInt64(point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond - previousTimestampMs, timestampBounds);
                    // The mileage delta is taken from the total the reader rebuilds, as in the
                    // bounds, so rounding error does not add up across the points.
                    writer.WriteDouble(point.TotalMileageKm - previousTotalMileageKm, totalMileageBounds,
                        CoreValdiationSliceDataBounds.MileagePlacesCount);
                    if (boundsInfo.IsOpened == null)
                    {
                        writer.WriteBoolean(point.IsOpenned);
                    }
                    // The base is the current timestamp in whole milliseconds, which the reader
                    // also reaches by adding the change to its own base.
                    previousTimestampMs = point.TimestampUtc.Ticks / TimeSpan.TicksPerMillisecond;
                    previousTotalMileageKm += Math.Round(point.TotalMileageKm - previousTotalMileageKm, (int)CoreValdiationSliceDataBounds.MileagePlacesCount);
                }
            }
        }

        private static void WriteOrdinary(
            OlapWriter writer, SliceTimestamp sliceTimestamp, IReadOnlyCollection<TrackMileageSlicePoint> points)
        {
            foreach (var point in points)
            {
                // In the plain layout every point stores its timestamp as an offset from the slice
                // timestamp, plus its full mileage and open flag.
                writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                writer.WriteDouble(point.TotalMileageKm);
                writer.WriteBoolean(point.IsOpenned);
            }
        }
    }
}
