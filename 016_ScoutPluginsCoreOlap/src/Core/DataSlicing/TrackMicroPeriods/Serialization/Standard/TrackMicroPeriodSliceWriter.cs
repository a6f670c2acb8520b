/*
 * Encodes a micro-period slice as version 3 of the standard layout: a version byte, an optional
 * initial period with full timestamps and a latitude/longitude location, then a count of periods.
 * Lists of five or more periods are written adaptively: CreateBoundsInfo scans them for the range
 * of end-to-end time changes and of each coordinate, WriteBoundsInfo stores those ranges, and
 * WriteAdaptive writes each value against them. Shorter lists go through WriteOrdinary, which
 * writes the first begin time and then each end as an offset from the slice timestamp. A null
 * writer or null slice writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMicroPeriods.Serialization.Standard
{
    public class TrackMicroPeriodSliceWriter
    {
        /// <summary>
        /// Shorter lists skip the bounds header, which always takes two longs and six doubles
        /// before any period is written.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;

        /// <summary>
        /// Readers of this layout must find 3 here; the obsolete reader accepts only 1 and 2.
        /// </summary>
        private static readonly byte Version = 3;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMicroPeriodSlice data)
        {
            if (writer == null || data == null)
            {
                return;
            }

            writer.WriteByte(Version);

            var initialPeriod = data.InitialPeriod;
            var periods = data.Periods;

            writer.WriteBoolean(initialPeriod != null);
            if (initialPeriod != null)
            {
                writer.WriteDateTime(initialPeriod.BeginTimeUtc);
                writer.WriteDateTime(initialPeriod.PartRangeUtc.Begin);
                writer.WriteDateTime(initialPeriod.PartRangeUtc.End);

                writer.WriteByte((byte) initialPeriod.PeriodType);
                // Only the Location part is passed, so the initial period's altitude is not stored
                // in this layout.
                writer.WriteLocation(initialPeriod.FirstLocation.Location);
            }

            // A null or empty list writes count 0 and stops, so no bounds header or begin time
            // follows.
            if (periods == null || periods.Count == 0)
            {
                writer.WriteCount(0);
                return;
            }

            writer.WriteCount(periods.Count);
            // With five periods the adaptive branch is taken; with four, the ordinary one.
            if (periods.Count >= AdaptiveWriteMinPointsRequiered)
            {
                var boundsInfo = CreateBoundsInfo(periods);
                WriteBoundsInfo(writer, boundsInfo);

                WriteAdaptive(writer, boundsInfo, periods);
            }
            else
            {
                WriteOrdinary(writer, sliceTimestamp, periods);
            }
        }

        /// <summary>
        /// Makes one pass over the periods. Time bounds come from differences between consecutive
        /// part ends, so n periods give n - 1 differences; coordinate bounds come from every
        /// period, and altitude bounds only from periods that have an altitude.
        /// </summary>
        private static TrackMicroPeriodSliceBoundsInfo CreateBoundsInfo(IReadOnlyList<TrackMicroPeriodSlicePeriod> periods)
        {
            long? timeMin = null, timeMax = null, timeMaxBefore = null;
            double? latMin = null, latMax = null;
            double? lngMin = null, lngMax = null;
            double? altMin = null, altMax = null;

            foreach (var period in periods)
            {
                if (! timeMaxBefore.HasValue)
                {
                    // Integer division then multiplication by TicksPerMillisecond drops
                    // sub-millisecond ticks: 12,345,678 ticks becomes 12,340,000.
                    timeMaxBefore = period.PartRangeUtc.End.Ticks / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond;
                }
                else
                {
                    // Deltas are in ticks between ends cut to whole milliseconds here and turned
                    // into milliseconds below. Ends 1,500 ms and 4,000 ms apart give a minimum of
                    // 1,500 and a maximum of 4,000.
                    var timeChange = period.PartRangeUtc.End.Ticks / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond - timeMaxBefore;
                    // A comparison with a null nullable is false, so the HasValue test is what
                    // seeds the first value; later values only replace it when smaller or larger.
                    if (!timeMin.HasValue || timeMin > timeChange) timeMin = timeChange;
                    if (!timeMax.HasValue || timeMax < timeChange) timeMax = timeChange;

                    timeMaxBefore = period.PartRangeUtc.End.Ticks / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond;
                }

                var location = period.FirstLocation.Location;
                if (!latMin.HasValue || latMin > location.Latitude) latMin = location.Latitude;
                if (!latMax.HasValue || latMax < location.Latitude) latMax = location.Latitude;
                if (!lngMin.HasValue || lngMin > location.Longitude) lngMin = location.Longitude;
                if (!lngMax.HasValue || lngMax < location.Longitude) lngMax = location.Longitude;

                // If no period has an altitude, both altitude bounds stay null and become 0 below.
                if (period.FirstLocation.AltitudeM.HasValue)
                {
                    if (!altMin.HasValue || altMin > period.FirstLocation.AltitudeM.Value) altMin = period.FirstLocation.AltitudeM.Value;
                    if (!altMax.HasValue || altMax < period.FirstLocation.AltitudeM.Value) altMax = period.FirstLocation.AltitudeM.Value;
                }
            }

            // Dividing by TicksPerMillisecond turns the tick differences into milliseconds. The
            // fallbacks apply only when a value was never set: time bounds need at least two
            // periods, coordinates at least one, and Write calls this only with five or more.
            return new TrackMicroPeriodSliceBoundsInfo
            {
                TimestampMinChangeMs = timeMin.HasValue ? timeMin.Value/TimeSpan.TicksPerMillisecond : 0,
                TimestampMaxChangeMs = timeMax.HasValue ? timeMax.Value / TimeSpan.TicksPerMillisecond : (long)CoreValdiationSliceDataBounds.TotalDuration.Max.TotalMilliseconds,
                
                LatitudeMin = latMin.HasValue ? latMin.Value : 0,
                LatitudeMax = latMax.HasValue ? latMax.Value : 0,

                LongitudeMin = lngMin.HasValue ? lngMin.Value : 0,
                LongitudeMax = lngMax.HasValue ? lngMax.Value : 0,

                AltitudeMin = altMin.HasValue ? altMin.Value : 0,
                AltitudeMax = altMax.HasValue ? altMax.Value : 0,
            };
        }

        /// <summary>
        /// The header order is min then max time change in milliseconds, then latitude, longitude
        /// and altitude min/max; a reader has to consume them in the same order.
        /// </summary>
        private static void WriteBoundsInfo(OlapWriter writer, TrackMicroPeriodSliceBoundsInfo boundsInfo)
        {
            writer.WriteInt64(boundsInfo.TimestampMinChangeMs);
            writer.WriteInt64(boundsInfo.TimestampMaxChangeMs);

            writer.WriteDouble(boundsInfo.LatitudeMin);
            writer.WriteDouble(boundsInfo.LatitudeMax);

            writer.WriteDouble(boundsInfo.LongitudeMin);
            writer.WriteDouble(boundsInfo.LongitudeMax);

            writer.WriteDouble(boundsInfo.AltitudeMin);
            writer.WriteDouble(boundsInfo.AltitudeMax);
        }

        private static void WriteAdaptive(OlapWriter writer, TrackMicroPeriodSliceBoundsInfo boundsInfo, IReadOnlyList<TrackMicroPeriodSlicePeriod> periods)
        {
            // The bounds handed to each write are the same values just stored in the header, so
            // the header alone is enough to rebuild them.
            var timeIntegerBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);

            var latitudeRealBounds = new CoreValidationRealValueBounds(boundsInfo.LatitudeMin, boundsInfo.LatitudeMax);
            var longitudeRealBounds = new CoreValidationRealValueBounds(boundsInfo.LongitudeMin, boundsInfo.LongitudeMax);
            var altitudeRealBounds = new CoreValidationRealValueBounds(boundsInfo.AltitudeMin, boundsInfo.AltitudeMax);

            // Holds the previous end in whole milliseconds; its starting 0 is never used, because
            // the first period writes full DateTimes instead of a delta.
            var timestampUtcFromMsPrevious = 0L;

            int index = 0;
            foreach (var period in periods)
            {
                if (index == 0)
                {
                    // The first period writes its begin and part end in full; its part begin is
                    // not written.
                    writer.WriteDateTime(period.BeginTimeUtc);
                    writer.WriteDateTime(period.PartRangeUtc.End);
                }
                else
                {
                    // This delta is cut to whole milliseconds per end, the same way the bounds
                    // were taken, so it stays within the range computed above.
                    writer.WriteInt64(period.PartRangeUtc.End.Ticks/TimeSpan.TicksPerMillisecond - timestampUtcFromMsPrevious, timeIntegerBounds);
                }
                // Updated for every period, including the first, so the second period's delta is
                // measured from the first period's end.
                timestampUtcFromMsPrevious = period.PartRangeUtc.End.Ticks / TimeSpan.TicksPerMillisecond;

                writer.WriteByte((byte) period.PeriodType);

                // Each coordinate is written against the header's min/max for that axis, together
                // with the places count the validation bounds define for it.
                writer.WriteDouble(period.FirstLocation.Location.Latitude, latitudeRealBounds, CoreValdiationSliceDataBounds.LatitudePlacesCount);
                writer.WriteDouble(period.FirstLocation.Location.Longitude, longitudeRealBounds, CoreValdiationSliceDataBounds.LongitudePlacesCount);

                // Altitude keeps a presence flag per period because its header range was built
                // only from periods that have one.
                writer.WriteBoolean(period.FirstLocation.AltitudeM.HasValue);
                if (period.FirstLocation.AltitudeM.HasValue)
                {
                    writer.WriteDouble(period.FirstLocation.AltitudeM.Value, altitudeRealBounds, CoreValdiationSliceDataBounds.AltitudePlacesCount);
                }

                ++index;
            }
        }

        /// <summary>
        /// Writes times as the obsolete writer does, the first begin and then each part end as an
        /// offset from the slice timestamp, with no part begins, and each location through
        /// WriteLocation3D.
        /// </summary>
        private static void WriteOrdinary(OlapWriter writer, SliceTimestamp sliceTimestamp, IReadOnlyList<TrackMicroPeriodSlicePeriod> periods)
        {
            var first = true;
            foreach (var period in periods)
            {
                if (first)
                {
                    writer.WriteDateTime(period.BeginTimeUtc);
                    first = false;
                }

                writer.WriteSliceTimeOffset(period.PartRangeUtc.End - sliceTimestamp);

                writer.WriteByte((byte) period.PeriodType);
                writer.WriteLocation3D(period.FirstLocation);
            }
        }
    }
}
