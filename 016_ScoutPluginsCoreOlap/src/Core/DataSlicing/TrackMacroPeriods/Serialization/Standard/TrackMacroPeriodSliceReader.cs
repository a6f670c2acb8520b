/*
 * Reads macro period slices in the standard layout, with the list size taken through ReadCount.
 * Versions up to 2 are accepted: an optional initial period with three absolute times, then a
 * chain of periods. In that chain the first start is stored, each later start equals the previous
 * end, and every end is an offset from the slice timestamp. Version 2 adds latitude, longitude and
 * an optional altitude to each period.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMacroPeriods.Serialization.Standard
{
    internal class TrackMacroPeriodSliceReader
    {
        public TrackMacroPeriodSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            var version = reader.ReadByte();

            // A version byte above 2 throws a SerializationException with no message.
            if (version > 2)
                throw new SerializationException();

            var isAltitudeExists = version >= 2;

            TrackMacroPeriodSlicePeriod initialPeriod;
            TrackMacroPeriodSlicePeriod[] periods;

            if (reader.ReadBoolean())
            {
                var beginTimeUtc = reader.ReadDateTime();
                var begin = reader.ReadDateTime();
                var end = reader.ReadDateTime();
                var periodType = reader.ReadByte();
                Location3D firstLocation;
                if (isAltitudeExists)
                {
                    var lat = reader.ReadDouble();
                    var lon = reader.ReadDouble();
                    double? altitudeM = null;

                    if (reader.ReadBoolean())
                    {
                        altitudeM = reader.ReadDouble();
                    }

                    firstLocation = new Location3D(new Location(lat, lon), altitudeM);
                }
                else
                {
                    // Below version 2 the stream has no location, so a zero coordinate without
                    // altitude is used.
                    firstLocation = new Location3D(new Location(0.0, 0.0), null);
                }
                initialPeriod = new TrackMacroPeriodSlicePeriod((TrackPeriodOlapType)periodType, beginTimeUtc, new DateTimeRange(begin,end), firstLocation);
            }
            else
                initialPeriod = null;

            // The size is read with ReadCount, matching WriteCount in the standard writer.
            periods = new TrackMacroPeriodSlicePeriod[reader.ReadCount()];            

            for (var i = 0; i < periods.Length; i++)
            {
                DateTime begin;
                DateTime beginTimeUtc;
                
                // The first period keeps its stored start as BeginTimeUtc, but its range starts no
                // earlier than the slice range begin; for example, a start of 09:40 in a slice
                // beginning 10:00 gives a range from 10:00.
                if (i == 0)
                {
                    begin = reader.ReadDateTime();
                    beginTimeUtc = begin > sliceTimestamp.Range.Begin ? begin : sliceTimestamp.Range.Begin;
                }
                else
                {
                    // Each later period begins exactly at the previous range end, as the writer
                    // stores no starts for them.
                    beginTimeUtc = periods[i - 1].PartRangeUtc.End;
                    begin = beginTimeUtc;
                }
                
                var end = sliceTimestamp + reader.ReadSliceTimeOffset();
                var periodType = reader.ReadByte();
                Location3D firstLocation;

                if (isAltitudeExists)
                {
                    var lat = reader.ReadDouble();
                    var lon = reader.ReadDouble();
                    double? altitudeM = null;

                    if (reader.ReadBoolean())
                    {
                        altitudeM = reader.ReadDouble();
                    }


                    firstLocation = new Location3D(new Location(lat, lon), altitudeM);
                }
                else
                {
                    firstLocation = new Location3D(new Location(0.0, 0.0), null);
                }

                var period = new TrackMacroPeriodSlicePeriod((TrackPeriodOlapType)periodType, begin, new DateTimeRange(beginTimeUtc, end), firstLocation);
                periods[i] = period;
            }

            return new TrackMacroPeriodSlice(initialPeriod, periods);
        }
    }
}
