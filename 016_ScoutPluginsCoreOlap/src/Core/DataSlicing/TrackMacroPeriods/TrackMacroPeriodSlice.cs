/*
 * Holds a macro-period slice in memory: an initial period and a list of periods, each with a type,
 * a begin time, a time range for its part and its first location. Both classes are read-only after
 * construction and take their arguments as given, with no checks for null, order or overlap.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMacroPeriods
{
    public class TrackMacroPeriodSlice : ISliceData
    {
        public TrackMacroPeriodSlicePeriod InitialPeriod { get; private set; }

        public IReadOnlyList<TrackMacroPeriodSlicePeriod> Periods { get; private set; }

        public TrackMacroPeriodSlice(TrackMacroPeriodSlicePeriod initialPeriod, IReadOnlyList<TrackMacroPeriodSlicePeriod> periods)
        {
            InitialPeriod = initialPeriod;
            Periods = periods;
        }
    }

    public class TrackMacroPeriodSlicePeriod
    {
        public TrackPeriodOlapType PeriodType { get; private set; }

        public DateTime BeginTimeUtc { get; private set; }

        /// <summary>
        /// Kept apart from BeginTimeUtc, so a period's begin and the start of its stored range may
        /// differ.
        /// </summary>
        public DateTimeRange PartRangeUtc { get; private set; }

        public Location3D FirstLocation { get; private set; }

        public TrackMacroPeriodSlicePeriod(TrackPeriodOlapType periodType, DateTime beginTimeUtc, DateTimeRange partRangeUtc, Location3D firstLocation)
        {
            PeriodType = periodType;
            BeginTimeUtc = beginTimeUtc;
            PartRangeUtc = partRangeUtc;
            FirstLocation = firstLocation;
        }
    }
}
