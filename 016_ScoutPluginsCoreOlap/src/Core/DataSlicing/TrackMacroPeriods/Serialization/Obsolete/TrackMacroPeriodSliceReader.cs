/*
 * Reads the older macro period slice layout for versions 0 to 2: an optional initial period stored
 * in full, then a length-prefixed list of periods that form one unbroken chain. Only the first
 * listed period's start time is stored. Every later period starts where the previous one ended,
 * and each end is an offset from the slice timestamp. From version 2 on, each period also carries
 * latitude, longitude and an optional altitude.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMacroPeriods.Serialization.Obsolete
{
    internal class TrackMacroPeriodSliceReader
    {
        public TrackMacroPeriodSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            var version = reader.ReadByte();

            // Any version above 2 throws; lower versions are read with the same layout apart from
            // locations.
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
                    // Streams below version 2 hold no location, so a zero coordinate without
                    // altitude is filled in and nothing is read.
                    firstLocation = new Location3D(new Location(0.0, 0.0), null);
                }
                initialPeriod = new TrackMacroPeriodSlicePeriod((TrackPeriodOlapType)periodType, beginTimeUtc, new DateTimeRange(begin,end), firstLocation);
            }
            else
                initialPeriod = null;

            periods = new TrackMacroPeriodSlicePeriod[reader.ReadLength()];            

            for (var i = 0; i < periods.Length; i++)
            {
                DateTime begin;
                DateTime beginTimeUtc;
                
                // The first period's stored start becomes its BeginTimeUtc, while its range start
                // is clamped to the slice range: a slice beginning 10:00 and a stored start of
                // 09:40 give BeginTimeUtc 09:40 and a range from 10:00.
                if (i == 0)
                {
                    begin = reader.ReadDateTime();
                    beginTimeUtc = begin > sliceTimestamp.Range.Begin ? begin : sliceTimestamp.Range.Begin;
                }
                else
                {
                    // Later periods take the previous period's range end as both their
                    // BeginTimeUtc and range start, which keeps the chain without gaps.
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
