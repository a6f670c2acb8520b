/*
 * Title, period bounds and user name shown at the top of a report.
 */
using System;

namespace Scout.Plugins.Core.CoreReports
{
    public class ScoutReportHeader
    {
        public string Title { get; set; }

        public DateTime BeginDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public string UserName { get; set; }
    }
}
