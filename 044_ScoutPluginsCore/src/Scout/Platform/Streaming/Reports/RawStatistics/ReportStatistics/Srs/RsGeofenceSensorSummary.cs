/*
 * Carries the statistics for one sensor within one geofence: activation count, on and off
 * durations, and the state and time at the start and end of the range.
 */
using System;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs
{
    public class RsGeofenceSensorSummary
    {
        public int GeofenceId { get; set; }
        public string GeofenceName { get; set; }
        public ushort SensorId { get; set; }
        public string SensorName { get; set; }

        // statistics

        public int ActivationsCount { get; set; }
        public TimeSpan OnDuration { get; set; }
        public TimeSpan OffDuration { get; set; }

        /// <summary>
        /// These are nullable, so a start or end state can stay unset.
        /// </summary>
        public DateTime? StartStateDateTime { get; set; }
        public bool? StartState { get; set; }

        public DateTime? EndStateDateTime { get; set; }
        public bool? EndState { get; set; }
    }
}
