/*
 * Immutable snapshot of one report's state: its ids, status, optional error code and text,
 * per-target errors, the report object, a rendered response and the render template. The
 * constructor stores every value as given, with no checks, so any reference property may be null,
 * for example RenderedReport before rendering has produced anything.
 */
using System;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportData
    {
        public Guid ReportId { get; private set; }

        public Guid ReportTypeId { get; private set; }

        public ReportStatus Status { get; private set; }

        /// <summary>
        /// Nullable, so a report without an error can carry no code at all rather than a
        /// placeholder value.
        /// </summary>
        public ReportErrorCode? ErrorCode { get; private set; }

        public String ErrorText { get; private set; }

        public ReportTargetErrorInfoCollection TargetErrors { get; private set; }

        public IReport Report { get; private set; }

        public ReportRenderResponse RenderedReport { get; private set; }

        public ReportRenderTemplate RenderTemplate { get; private set; }
        
        /// <summary>
        /// All nine arguments are required; there are no defaults, so callers pass null explicitly
        /// for parts they lack.
        /// </summary>
        public ReportData(Guid reportId, Guid reportTypeId, ReportStatus status, 
            ReportErrorCode? errorCode, string errorText, ReportTargetErrorInfoCollection targetErrors,
            IReport report, ReportRenderResponse renderedReport, ReportRenderTemplate renderTemplate)
        {
            ReportId = reportId;
            ReportTypeId = reportTypeId;
            Status = status;
            ErrorCode = errorCode;
            ErrorText = errorText;
            TargetErrors = targetErrors;
            Report = report;
            RenderedReport = renderedReport;
            RenderTemplate = renderTemplate;
        }
    }
}
