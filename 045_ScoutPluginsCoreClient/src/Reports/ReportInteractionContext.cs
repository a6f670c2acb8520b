/*
 * Bundles the report type id, report id, originating request and report object that are handed to
 * ReportButton delegates. The request's own ReportTypeId is stored separately and is never
 * compared with reportTypeId.
 */
using System;
using Scout.Plugins.Core.Reports;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportInteractionContext
    { 
        public ReportInteractionContext(Guid reportTypeId, Guid reportId, ReportRequestInfo request, IReport report)
        {
            ReportTypeId = reportTypeId;
            ReportId = reportId;
            ReportRequest = request;
            Report = report;
        }

        public Guid ReportTypeId { get; private set; }

        public Guid ReportId { get; private set; }

        public ReportRequestInfo ReportRequest { get; private set; }

        public IReport Report { get; private set; }
    }
}
