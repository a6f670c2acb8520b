/*
 * Declares the client-side calls for report work: start a report, follow its status one at a time
 * or in batches, fetch its data or rendered output, cancel it, and read render templates, server
 * configuration and the list of available reports. Reports are addressed by guid through
 * ObjectGuidRequest, while GetRenderTemplate takes a report type id.
 */
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Reports.Contracts;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Rendering;

namespace Scout.Plugins.Core.Reports
{
    public interface IReportsClientRepository :
        IRepository
    {
        ReportResponse StartReport(ReportRequest startRequest);

        ReportStatusResponse GetReportStatus(ObjectGuidRequest reportId);

        ReportStatusCollectionResponse GetReportsStatuses(ObjectGuidsRequest reportsIds);

        ReportDataDto GetReportData(ObjectGuidRequest reportId);

        ObjectOperationResponse CancelReport(ObjectGuidRequest reportCancellationRequest);

        ObjectOperationResponse CancelReport2(ReportCancellationRequest2 reportCancellationRequest);


        ReportRenderResponse GetRenderedReport(ObjectGuidRequest reportId);

        ReportRenderTemplate GetRenderTemplate(ObjectGuidRequest reportTypeId);

        ReportServerConfigurationDto GetServerConfiguration();

        ReportInfoCollectionResponse GetAvailableReports();

        ReportSettingsTemplateDto GetSettingsTemplate(ReportSettingsTemplateRequest request);
    }
}
