/*
 * Decodes a version-3 track micro-period slice from an OlapReader: a version byte, an optional
 * initial period, a count, then the periods. Five or more periods are preceded by a bounds block
 * and stored compactly, with each end after the first held as a bounded millisecond change from
 * the previous end and coordinates read against the declared ranges. Fewer periods are stored
 * plainly, with ends as offsets from the slice timestamp. In both layouts each period after the
 * first begins exactly where the previous one ended, so the list has no gaps.
 */
using System;
using System.Runtime.Serialization;

using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMicroPeriods.Serialization.Standard
{
    public class TrackMicroPeriodSliceReader
    {
        /// <summary>
        /// Period counts at or above this value use the bounds block and the adaptive layout;
        /// whatever produced the bytes must use the same threshold, or everything after the count
        /// is misread.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;

        private static readonly byte Version = 3;

        public TrackMicroPeriodSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            // A wrong version byte stops reading at once with a SerializationException rather than
            // misreading the rest of the stream.
            if (reader.ReadByte() != Version)
            {
                throw new SerializationException("Version mismatch");
            }

            TrackMicroPeriodSlicePeriod initialPeriod;
            if (reader.ReadBoolean())
            {
                // The initial period stores its begin time and both range ends in full,
                // independent of the slice timestamp.
                var beginTimeUtc = reader.ReadDateTime();
                var beginRangeUtc = reader.ReadDateTime();
                var endRangeUtc = reader.ReadDateTime();
                var periodType = reader.ReadByte();
                // The initial period's location is stored without altitude, so its Location3D
                // carries a null altitude.
                var firstPoint = new Location3D(reader.ReadLocation(), null);
                initialPeriod = new TrackMicroPeriodSlicePeriod(
                    (TrackPeriodOlapType)periodType, beginTimeUtc, new DateTimeRange(beginRangeUtc, endRangeUtc), firstPoint);
            }
            else
            {
                initialPeriod = null;
            }

            int periodCount = reader.ReadCount();
            TrackMicroPeriodSlicePeriod[] periods;
            // A count of 0 goes to ReadOrdinary and yields an empty array with nothing more read.
            if (periodCount >= AdaptiveWriteMinPointsRequiered)
            {
                TrackMicroPeriodSliceBoundsInfo boundsInfo = ReadBoundsInfo(reader);
                periods = ReadAdaptive(reader, boundsInfo, sliceTimestamp, periodCount);
            }
            else
            {
                periods = ReadOrdinary(reader, sliceTimestamp, periodCount);
            }

            return new TrackMicroPeriodSlice(initialPeriod, periods);
        }

        private static TrackMicroPeriodSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            return new TrackMicroPeriodSliceBoundsInfo
            {
                TimestampMinChangeMs = reader.ReadInt64(),
                TimestampMaxChangeMs = reader.ReadInt64(),
                LatitudeMin = reader.ReadDouble(),
                LatitudeMax = reader.ReadDouble(),
                LongitudeMin = reader.ReadDouble(),
                LongitudeMax = reader.ReadDouble(),
                AltitudeMin = reader.ReadDouble(),
                AltitudeMax = reader.ReadDouble(),
            };
        }

        private static TrackMicroPeriodSlicePeriod[] ReadAdaptive(OlapReader reader,
            TrackMicroPeriodSliceBoundsInfo boundsInfo, SliceTimestamp sliceTimestamp, int count)
        {
            // Period ends after the first are read as millisecond changes within the timestamp
            // range, while latitude, longitude and altitude are read as values within their own
            // ranges, not as changes.
            var timestampBounds = new CoreValidationIntegerValueBounds(
                boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);
            var latitudeBounds = new CoreValidationRealValueBounds(boundsInfo.LatitudeMin, boundsInfo.LatitudeMax);
            var longitudeBounds = new CoreValidationRealValueBounds(boundsInfo.LongitudeMin, boundsInfo.LongitudeMax);
            var altitudeBounds = new CoreValidationRealValueBounds(boundsInfo.AltitudeMin, boundsInfo.AltitudeMax);

            TrackMicroPeriodSlicePeriod[] periods = new TrackMicroPeriodSlicePeriod[count];
            // Holds the previous period end in whole milliseconds; it is set after every period,
            // including the first, before any later period needs it.
            long previousEndMs = 0;
            for (int i = 0; i < periods.Length; ++i)
            {
                DateTime beginTimeUtc;
                DateTime beginRangeUtc;
                DateTime endRangeUtc;
                if (i == 0)
                {
                    beginTimeUtc = reader.ReadDateTime();
                    // The first period's range is clipped to the slice: it begins at the later of
                    // the period's begin time and the slice range begin, while BeginTimeUtc keeps
                    // the actual start.
                    beginRangeUtc = beginTimeUtc > sliceTimestamp.Range.Begin ? beginTimeUtc : sliceTimestamp.Range.Begin;
                    endRangeUtc = reader.ReadDateTime();
                }
                else
                {
                    // Later periods start where the previous one's range ended, so their begin
                    // time and range begin are the same.
                    beginRangeUtc = periods[i - 1].PartRangeUtc.End;
                    beginTimeUtc = beginRangeUtc;
                    // Example: a previous end of 1,000 ms and a read change of 250 give an end of
                    // 1,250 ms, that is 12,500,000 ticks.
                    endRangeUtc = new DateTime((reader.ReadInt64(timestampBounds) + previousEndMs) * TimeSpan.TicksPerMillisecond);
                }
                // Dividing ticks by TicksPerMillisecond drops any sub-millisecond part, so the
                // next end is built from a whole-millisecond base.
                previousEndMs = endRangeUtc.Ticks / TimeSpan.TicksPerMillisecond;

                byte periodType = reader.ReadByte();
                var latitude = reader.ReadDouble(latitudeBounds, CoreValdiationSliceDataBounds.LatitudePlacesCount);
                var longitude = reader.ReadDouble(longitudeBounds, CoreValdiationSliceDataBounds.LongitudePlacesCount);
                double? altitude = null;
                // A flag ahead of the altitude says whether one was stored; without it the
                // location has a null altitude.
                if (reader.ReadBoolean())
                {
                    altitude = reader.ReadDouble(altitudeBounds, CoreValdiationSliceDataBounds.AltitudePlacesCount);
                }
                var firstPoint = new Location3D(new Location(latitude, longitude), altitude);

                var period = new TrackMicroPeriodSlicePeriod((TrackPeriodOlapType)periodType,
                    beginTimeUtc, new DateTimeRange(beginRangeUtc, endRangeUtc), firstPoint);
                periods[i] = period;
            }

            return periods;
        }

        private static TrackMicroPeriodSlicePeriod[] ReadOrdinary(
            OlapReader reader, SliceTimestamp sliceTimestamp, int count)
        {
            TrackMicroPeriodSlicePeriod[] periods = new TrackMicroPeriodSlicePeriod[count];
            for (int i = 0; i < periods.Length; ++i)
            {
                DateTime beginTimeUtc;
                DateTime beginRangeUtc;
                if (i == 0)
                {
                    beginTimeUtc = reader.ReadDateTime();
                    beginRangeUtc = beginTimeUtc > sliceTimestamp.Range.Begin ? beginTimeUtc : sliceTimestamp.Range.Begin;
                }
                else
                {
                    beginRangeUtc = periods[i - 1].PartRangeUtc.End;
                    beginTimeUtc = beginRangeUtc;
                }
                // In the plain layout each end is an offset from the slice timestamp rather than
                // from the previous end.
                DateTime endRangeUtc = sliceTimestamp + reader.ReadSliceTimeOffset();

                byte periodType = reader.ReadByte();
                Location3D firstPoint = reader.ReadLocation3D();

                var period = new TrackMicroPeriodSlicePeriod((TrackPeriodOlapType)periodType,
                    beginTimeUtc, new DateTimeRange(beginRangeUtc, endRangeUtc), firstPoint);
                periods[i] = period;
            }

            return periods;
        }
    }
}
