/*
 * Holds a motor-period slice: an initial period, which may be null, plus a list of periods. Each
 * period records its type, the UTC time the whole period began, and the part of it that falls
 * inside the slice as a DateTimeRange, so BeginTimeUtc can be earlier than the part begin. Type
 * and times are fixed at construction, while the four nullable motor flags stay settable so that
 * readers can fill them after creating the period.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods
{
    public class TrackMotorPeriodSlice : ISliceData
    {
        public TrackMotorPeriodSlicePeriod InitialPeriod
        {
            get;
            private set;
        }

        public IReadOnlyList<TrackMotorPeriodSlicePeriod> Periods
        {
            get;
            private set;
        }

        public TrackMotorPeriodSlice(TrackMotorPeriodSlicePeriod initialPeriod, IReadOnlyList<TrackMotorPeriodSlicePeriod> periods)
        {
            InitialPeriod = initialPeriod;
            Periods = periods;
        }
    }

    /// <summary>
    /// Because this is a class, an absent initial period is a null reference, and the readers set
    /// its flags on the same instance after construction.
    /// </summary>
    public class TrackMotorPeriodSlicePeriod
    {
        public TrackMotorPeriodSlicePeriod(TrackMotorPeriodOlapType periodType, DateTime beginTimeUtc, DateTimeRange partRangeUtc)
        {
            PeriodType = periodType;
            BeginTimeUtc = beginTimeUtc;
            PartRangeUtc = partRangeUtc;
        }

        public DateTime BeginTimeUtc
        {
            get;
            private set;
        }

        public DateTimeRange PartRangeUtc
        {
            get;
            private set;
        }

        public TrackMotorPeriodOlapType PeriodType
        {
            get;
            private set;
        }

        public bool? IsMotorOn
        {
            get;
            set;
        }

        public bool? IsMotorIdle
        {
            get;
            set;
        }

        public bool? IsWorkload
        {
            get;
            set;
        }

        public bool? IsAdditionalConsumption
        {
            get;
            set;
        }
    }
}
