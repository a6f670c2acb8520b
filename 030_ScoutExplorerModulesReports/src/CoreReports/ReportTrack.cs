/*
 * Holds a track view model together with the report identifier, unit number and time range it goes
 * with.
 */
namespace Scout.Explorer.Modules.Reports.CoreReports
{
    using System;
    using Scout.Infrastructure;
    using Scout.Plugins.Core.Client.Tracks;

    public class ReportTrack
    {
        public Guid ReportId { get; set; }

        public int UnitId { get; set; }

        public DateTimeRange Period { get; set; }

        public TrackViewModel Track { get; set; }
    }
}
