/*
 * Summarises one sensor over the range: activation counts and on and off durations, each with an
 * in-geozone counterpart, plus the state, text, time, location and address at the start and at the
 * end.
 */
using System;
using Scout.Infrastructure.Geo;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs
{
    public class RsSensorSummary
    {
        public ushort SensorId { get; set; }
        public string SensorName { get; set; }
        
        // statistics

        public int ActivationsCount { get; set; }
        /// <summary>
        /// Each count and duration here has a geozone-restricted twin next to the overall value.
        /// </summary>
        public int ActivationsCountWithGeozone { get; set; }
        
        public TimeSpan OnDuration { get; set; }
        public TimeSpan OnDurationInGeozone { get; set; }
        
        public TimeSpan OffDuration { get; set; }
        public TimeSpan OffDurationInGeozone { get; set; }

        /// <summary>
        /// Start and end fields are nullable, so each can stay unset.
        /// </summary>
        public DateTime? StartStateDateTime { get; set; }
        public bool? StartState { get; set; }
        public string StartStateString { get; set; }
        public Location? StartLocation { get; set; }
        public string StartAddress { get; set; }

        public DateTime? EndStateDateTime { get; set; }
        public bool? EndState { get; set; }
        public string EndStateString { get; set; }
        public Location? EndLocation { get; set; }
        public string EndAddress { get; set; }
    }
}
