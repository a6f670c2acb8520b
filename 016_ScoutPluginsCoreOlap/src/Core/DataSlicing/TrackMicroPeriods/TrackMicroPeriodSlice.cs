/*
 * Holds decoded track micro-period data: a slice made of an optional initial period plus a list of
 * periods, each with its type, begin time, range within the slice and first location. All
 * properties have private setters, so values are fixed once constructed.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMicroPeriods
{
    public class TrackMicroPeriodSlice : ISliceData
    {
        /// <summary>
        /// Null when the stored data has no initial period.
        /// </summary>
        public TrackMicroPeriodSlicePeriod InitialPeriod { get; private set; }
        public IReadOnlyList<TrackMicroPeriodSlicePeriod> Periods { get; private set; }

        public TrackMicroPeriodSlice(
            TrackMicroPeriodSlicePeriod initialPeriod, IReadOnlyList<TrackMicroPeriodSlicePeriod> periods)
        {
            InitialPeriod = initialPeriod;
            // The list reference is stored as passed; the constructor does not copy it.
            Periods = periods;
        }
    }

    public class TrackMicroPeriodSlicePeriod
    {
        public TrackPeriodOlapType PeriodType { get; private set; }
        public DateTime BeginTimeUtc { get; private set; }
        /// <summary>
        /// For the first period the reader clips this range to the slice, so BeginTimeUtc can be
        /// earlier than PartRangeUtc.Begin.
        /// </summary>
        public DateTimeRange PartRangeUtc { get; private set; }
        public Location3D FirstLocation { get; private set; }

        public TrackMicroPeriodSlicePeriod(
            TrackPeriodOlapType periodType, DateTime beginTimeUtc, DateTimeRange partRangeUtc, Location3D firstLocation)
        {
            PeriodType = periodType;
            BeginTimeUtc = beginTimeUtc;
            PartRangeUtc = partRangeUtc;
            FirstLocation = firstLocation;
        }
    }
}
