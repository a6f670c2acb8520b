/*
 * Value type for one statistics point: a UTC timestamp, a cumulative total duration and an open
 * flag, all read-only from outside. The constructor chains to this() so the struct is fully
 * assigned before its auto-properties are set.
 */
using System;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics
{
    public struct TrackPeriodStatisticsSlicePoint
    {
        public DateTime TimestampUtc { get; private set; }
        public TimeSpan TotalDuration { get; private set; }
        public bool IsOpenned { get; private set; }

        public TrackPeriodStatisticsSlicePoint(DateTime timestampUtc, TimeSpan totalDuration, bool isOpenned) : this()
        {
            TimestampUtc = timestampUtc;
            TotalDuration = totalDuration;
            IsOpenned = isOpenned;
        }
    }
}
