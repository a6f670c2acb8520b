/*
 * Holds the work-time schedule settings for Rmps statistics and compares them by value across both
 * equality interfaces.
 */
using System;

namespace Scout.Plugins.Core.CoreStatistics.Rmps
{
    public sealed class RmpsStatisticsSettings : Scout.Plugins.Core.Statistics.IStatisticsSettings, IEquatable<Scout.Plugins.Core.Statistics.IStatisticsSettings>, IEquatable<RmpsStatisticsSettings>
    {
        public bool UseWorkTimeSchedule { get; set; }
        public TimeSpan WorkTimeBegin { get; set; }
        public TimeSpan WorkTimeEnd { get; set; }
        
        /// <summary>
        /// A settings object of any other type, or null, becomes null through the cast and so
        /// compares unequal.
        /// </summary>
        public bool Equals(Scout.Plugins.Core.Statistics.IStatisticsSettings other)
        {
            return Equals(other as RmpsStatisticsSettings);
        }

        public bool Equals(RmpsStatisticsSettings other)
        {
            // Null is never equal, and the same reference is equal without checking fields.
            // Otherwise all three properties must match, so two instances with the schedule off
            // but different times still differ.
            return other != null &&
                   (ReferenceEquals(this, other) || 
                        (UseWorkTimeSchedule == other.UseWorkTimeSchedule &&
                         WorkTimeBegin == other.WorkTimeBegin &&
                         WorkTimeEnd == other.WorkTimeEnd));
        }
    }
}
