/*
 * Defines a factory that produces a report renderer for a given report request.
 */
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.Render;

namespace Scout.Explorer.Modules.Reports.Report
{
    public interface IReportRendererFabric
    {
        IReportRenderer Create(ReportRequestInfo reportRequest);
    }
}
