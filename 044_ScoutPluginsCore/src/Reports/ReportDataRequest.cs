/*
 * Holds the id of a started report; HttpReportsRepository.GetReport posts it to fetch that
 * report's data.
 */
using System;

namespace Scout.Plugins.Core.Reports
{
    public class ReportDataRequest
    {
        public Guid ReportId { get; private set; }

        public ReportDataRequest(Guid reportId)
        {
            ReportId = reportId;
        }
    }
}
