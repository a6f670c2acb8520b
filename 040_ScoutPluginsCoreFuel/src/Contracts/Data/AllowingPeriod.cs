using Scout.Infrastructure;

namespace Scout.Plugins.Core.Fuel.Contracts.Data
{
    /// <summary>
    /// A time range in which the allowing sensor did (or did not) permit fuel events.
    /// </summary>
    public struct AllowingPeriod
    {
        public AllowingPeriod(bool allows, DateTimeRange period)
            : this()
        {
            Allows = allows;
            Period = period;
        }

        public bool Allows { get; private set; }

        public DateTimeRange Period { get; private set; }
    }
}
