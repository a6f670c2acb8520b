using Scout.Infrastructure;

namespace Scout.Plugins.Core.Fuel.Contracts.Data
{
    /// <summary>
    /// One engine mode interval; the flags are nullable where the unit reports no engine or work
    /// sensor.
    /// </summary>
    public struct MotorPeriod
    {
        public MotorPeriod(MotorPeriodType type, DateTimeRange period, bool? isEngineOn, bool? isActiveWork)
            : this()
        {
            Type = type;
            Period = period;
            IsEngineOn = isEngineOn;
            IsActiveWork = isActiveWork;
        }

        public MotorPeriodType Type { get; private set; }

        public DateTimeRange Period { get; private set; }

        public bool? IsEngineOn { get; private set; }

        public bool? IsActiveWork { get; private set; }
    }
}
