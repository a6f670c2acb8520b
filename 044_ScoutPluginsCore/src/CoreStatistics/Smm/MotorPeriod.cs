/*
 * A motor period value with private setters, so it cannot change once built. That is why the
 * aggregator builds a new MotorPeriod when it merges two periods instead of altering one in place.
 */
using Scout.Infrastructure;

namespace Scout.Plugins.Core.CoreStatistics.Smm
{
    public struct MotorPeriod
    {
        public MotorPeriod(MotorPeriodType periodType, DateTimeRange period, bool? isEngineOn, bool? isActiveWork)
            : this()
        {
            PeriodType = periodType;
            Period = period;
            IsEngineOn = isEngineOn;
            IsActiveWork = isActiveWork;
        }

        public MotorPeriodType PeriodType { get; private set; }

        public DateTimeRange Period { get; private set; }

        public bool? IsEngineOn { get; private set; }

        public bool? IsActiveWork { get; private set; }
    }
}
