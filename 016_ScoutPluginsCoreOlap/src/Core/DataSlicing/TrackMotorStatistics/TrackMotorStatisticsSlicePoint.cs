/*
 * One point of a series: a timestamp, a total duration and a flag, set only through the
 * constructor.
 */
using System;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorStatistics {
    public struct TrackMotorStatisticsSlicePoint {
        public DateTime TimestampUtc { get; private set; }
        public TimeSpan TotalDuration { get; private set; }
        public bool IsOpenned { get; private set; }

        /// <summary>
        /// Chaining to this() lets the constructor assign the auto-properties, which C# versions
        /// before 11 require in a struct.
        /// </summary>
        public TrackMotorStatisticsSlicePoint(DateTime timestampUtc, TimeSpan totalDuration, bool isOpenned) : this() {
            TimestampUtc = timestampUtc;
            TotalDuration = totalDuration;
            IsOpenned = isOpenned;
        }
    }
}
