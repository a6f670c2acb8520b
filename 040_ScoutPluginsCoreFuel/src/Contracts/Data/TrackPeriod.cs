using Scout.Infrastructure;

namespace Scout.Plugins.Core.Fuel.Contracts.Data
{
    /// <summary>
    /// One track segment (movement, parking, break…) with the time range it covers.
    /// </summary>
    public struct TrackPeriod
    {
        public TrackPeriod(DateTimeRange period, TrackPeriodType type)
            : this()
        {
            Period = period;
            Type = type;
        }

        public DateTimeRange Period { get; private set; }

        public TrackPeriodType Type { get; private set; }
    }
}
