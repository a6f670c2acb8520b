/*
 * Carries the smallest and largest change, in whole milliseconds, between consecutive points'
 * timestamps and durations, used as bounds when encoding those changes.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorStatistics.Serialization.Standard {
    internal class TrackMotorStatisticsSliceBoundsInfo {
        public long TimestampMinChangeMs { get; set;  }
        public long TimestampMaxChangeMs { get; set;  }

        public long DurationMinChangeMs { get; set;  }
        public long DurationMaxChangeMs { get; set;  }

        public bool? IsOpened { get; set; }
    }
}
