/*
 * Decodes micro-period slices in version 1 or 2 of the older layout: a leading version byte
 * selects ReadV1 or ReadV2, and any other value throws SerializationException. Both versions read
 * an optional initial period stored with full timestamps, then a counted list of periods whose
 * times are mostly implied. Only the first period's begin is stored, each end is an offset from
 * the slice timestamp, and every later period begins where the previous one ended. Version 2 adds
 * an optional altitude after each latitude/longitude pair; version 1 always gives a null altitude.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMicroPeriods.Serialization.Obsolete
{
    /// <summary>
    /// из-за кривого описания сериализации в дополнение и наличии разных реализаций сохранения/чтения (5 шт.)
    /// версия во-первых, на случай добавления доп. версий (указ. вручную), во-вторых для защиты от случайного
    /// чтения другими реализациями сериализации (по умолчанию то сводится к миграции кода)
    /// </summary>
    public class TrackMicroPeriodSliceReader
    {
        public TrackMicroPeriodSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            var version = reader.ReadByte();
            switch (version)
            {
                case 1:
                    return ReadV1(reader, sliceTimestamp);

                case 2:
                    return ReadV2(reader, sliceTimestamp);
            }

            // Any version other than 1 or 2 ends here, including 3, which the standard writer
            // emits.
            throw new SerializationException();
        }

        private TrackMicroPeriodSlice ReadV1(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            TrackMicroPeriodSlicePeriod initialPeriod;
            TrackMicroPeriodSlicePeriod[] periods;

            // A true flag means an initial period follows, with its begin, part begin and part end
            // as full DateTimes rather than the offsets used in the list.
            if (reader.ReadBoolean())
            {
                var initialBeginUtc = reader.ReadDateTime();
                var initialPartUtc = reader.ReadDateTime();
                var initialEndUtc = reader.ReadDateTime();

                var initialPeriodType = reader.ReadByte();

                // The first double is the latitude and goes in as the first Location argument;
                // version 1 stores no altitude, so null is passed.
                var initialLocation = reader.ReadDouble();
                var initialLongitude = reader.ReadDouble();
                var initialLocation3D = new Location3D(new Location(initialLocation, initialLongitude), null);

                initialPeriod = new TrackMicroPeriodSlicePeriod((Tracks.TrackPeriodOlapType)initialPeriodType, initialBeginUtc, new DateTimeRange(initialPartUtc, initialEndUtc), initialLocation3D);
            }
            else
            {
                initialPeriod = null;
            }

            // The stored length sizes the array up front; a length of 0 gives an empty array,
            // which is what the writer emits for a null or empty list.
            periods = new TrackMicroPeriodSlicePeriod[reader.ReadLength()];
            for (var i = 0; i < periods.Length; ++i)
            {
                DateTime beginUtc, partUtc;
                // Only the first period carries a begin time. Its part starts at the later of that
                // time and the slice range begin: a begin two minutes before the range begin gives
                // a part starting at the range begin, while BeginTimeUtc stays two minutes
                // earlier.
                if (i == 0)
                {
                    beginUtc = reader.ReadDateTime();
                    partUtc = beginUtc > sliceTimestamp.Range.Begin ? beginUtc : sliceTimestamp.Range.Begin;
                }
                else
                {
                    // Later periods are contiguous: begin and part begin both take the previous
                    // period's part end, which is why the array must be filled in index order.
                    partUtc = periods[i - 1].PartRangeUtc.End;
                    beginUtc = partUtc;
                }

                // Each end is rebuilt by adding the stored offset back to the slice timestamp,
                // reversing the writer's PartRangeUtc.End minus sliceTimestamp.
                var endUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
                // The byte is cast straight to TrackPeriodOlapType, so it must hold the same enum
                // value the writer cast from.
                var periodType = reader.ReadByte();
                var latitude = reader.ReadDouble();
                var longitude = reader.ReadDouble();
                var period = new Location3D(new Location(latitude, longitude), null);
                var point = new TrackMicroPeriodSlicePeriod((Tracks.TrackPeriodOlapType)periodType, beginUtc, new DateTimeRange(partUtc, endUtc), period);
                periods[i] = point;
            }

            return new TrackMicroPeriodSlice(initialPeriod, periods);
        }

        /// <summary>
        /// Same layout as ReadV1 except that an altitude flag, and a double when it is set, follow
        /// every latitude/longitude pair.
        /// </summary>
        private TrackMicroPeriodSlice ReadV2(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            TrackMicroPeriodSlicePeriod initialPeriod;
            TrackMicroPeriodSlicePeriod[] periods;

            if (reader.ReadBoolean())
            {
                var initialBeginUtc = reader.ReadDateTime();
                var initialPartUtc = reader.ReadDateTime();
                var initialEndUtc = reader.ReadDateTime();

                var initialPeriodType = reader.ReadByte();

                var initialLocation = reader.ReadDouble();
                var initialLongitude = reader.ReadDouble();
                // The flag is read in every case, so the stream stays aligned; when it is false no
                // double follows and the altitude is null.
                var initialAltitude = reader.ReadBoolean() ? reader.ReadDouble() : (double?)null;
                var initialLocation3D = new Location3D(new Location(initialLocation, initialLongitude), initialAltitude);

                initialPeriod = new TrackMicroPeriodSlicePeriod((Tracks.TrackPeriodOlapType) initialPeriodType, initialBeginUtc, new DateTimeRange(initialPartUtc, initialEndUtc), initialLocation3D);
            }
            else
            {
                initialPeriod = null;
            }

            periods = new TrackMicroPeriodSlicePeriod[reader.ReadLength()];
            for (var i = 0; i < periods.Length; ++i)
            {
                DateTime beginUtc, partUtc;
                if (i == 0)
                {
                    beginUtc = reader.ReadDateTime();
                    partUtc = beginUtc > sliceTimestamp.Range.Begin ? beginUtc : sliceTimestamp.Range.Begin;
                }
                else
                {
                    partUtc = periods[i-1].PartRangeUtc.End;
                    beginUtc = partUtc;
                }

                var endUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
                var periodType = reader.ReadByte();
                var latitude = reader.ReadDouble();
                var longitude = reader.ReadDouble();
                var altitude = reader.ReadBoolean() ? reader.ReadDouble() : (double?)null;
                
                var location = new Location3D(new Location(latitude, longitude), altitude);
                var point = new TrackMicroPeriodSlicePeriod((Tracks.TrackPeriodOlapType)periodType, beginUtc, new DateTimeRange(partUtc, endUtc), location);
                periods[i] = point;
            }

            return new TrackMicroPeriodSlice(initialPeriod, periods);
        }
    }
}
