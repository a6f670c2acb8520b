/*
 * Stores a weekly schedule as a day of the week and a time span, and can produce a copy of itself.
 */
namespace Scout.Plugins.Core.Reports.Scheduling
{
    using System;

    public sealed class SchedulingWeeklyPeriodSettings : ISchedulingPeriodSettings
    {
        public DayOfWeek BuildDay { get; set; }
        public TimeSpan BuildTime { get; set; }

        /// <summary>
        /// Both properties are value types, so the returned copy shares no state with the original.
        /// </summary>
        public ISchedulingPeriodSettings Clone()
        {
            return new SchedulingWeeklyPeriodSettings
                   {
                       BuildDay = BuildDay,
                       BuildTime = BuildTime
                   };
        }
    }
}
