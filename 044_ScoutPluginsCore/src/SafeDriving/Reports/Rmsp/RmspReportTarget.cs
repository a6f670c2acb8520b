/*
 * Groups one report target's id, title and state number with its result rows, one
 * RmspReportProfile per speed profile.
 */
using System;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp
{
    public class RmspReportTarget
    {
        public String TargetId { get; set; }
        public String TargetTitle { get; set; }
        public String StateNumber { get; set; }
        public String AggregatedObjectsIds { get; set; }
        public RmspReportProfile[] SpeedProfileReports { get; set; }
    }
}
