/*
 * Holds the motor mode periods plus four nullable durations, where null means no value was
 * supplied.
 */
using System;
using Scout.Infrastructure;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Smm
{
    public class MotorModesStatistics : IStatistics
    {
        public MotorPeriod[] Periods { get; set; }

        public TimeSpan? EngineOnDuration { get; set; }

        public TimeSpan? EngineOffDuration { get; set; }

        public TimeSpan? EngineActiveWorkDuration { get; set; }

        public TimeSpan? EngineIdleDuration { get; set; }
    }
}
