/*
 * Holds the result of a track-periods statistic: an array of typed time ranges and an array of
 * recoils. Both arrays are stored by reference, exactly as given.
 */
using Scout.Infrastructure;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Stp
{
    public struct TrackPeriod
    {
        /// <summary>
        /// Chaining to this() zero-initializes the struct first. The compiler requires this before
        /// auto-properties can be assigned in a struct constructor.
        /// </summary>
        public TrackPeriod(TrackPeriodType periodType, DateTimeRange period) : this()
        {
            this.PeriodType = periodType;
            this.Period = period;
        }


        public TrackPeriodType PeriodType { get; private set; }

        public DateTimeRange Period { get; private set; }
    }

    public class TrackPeriodsStatistics : IStatistics
    {

        /// <summary>
        /// Leaves both Periods and Recoils null until they are set.
        /// </summary>
        public TrackPeriodsStatistics()
        {}

        public TrackPeriodsStatistics(TrackPeriod[] periods, TrackRecoil[] recoils)
        {
            this.Periods = periods;
            this.Recoils = recoils;
        }

        public TrackPeriod[] Periods { get; set; }

        public TrackRecoil[] Recoils { get; set; }
    }

}
