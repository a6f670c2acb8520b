/*
 * Picks the renderer for a report request, checking in order: a renderer registered for the report
 * type id, then a custom Stimulsoft renderer for the Custom data source, and otherwise the core
 * Stimulsoft renderer.
 */
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.DataSources;
using Scout.Plugins.Core.Client.Reports.Render;
using Scout.Plugins.Core.Reports.CustomReports.Template;
using Scout.Plugins.Core.Reports.Stimulsoft;

namespace Scout.Explorer.Modules.Reports.Report
{
    public class ReportRendererFabric : IReportRendererFabric
    {
        private IReportTemplateBuilder _reportTemplateBuilder;

        /// <summary>
        /// Neither address parameter is used. One template builder is created here and shared by
        /// every custom renderer that this instance creates.
        /// </summary>
        public ReportRendererFabric(string componentsAuthAddr, string oDataServiceAddress)
        {
            _reportTemplateBuilder = new StimulsoftReportTemplateBuilder();
        }

        public IReportRenderer Create(ReportRequestInfo reportRequest)
        {
            IReportRenderer renderer;

            // A registered renderer takes precedence over the data-source check, even for Custom
            // requests.
            if (ReportRenderController.Instance.TryGetReportRenderer(reportRequest.ReportTypeId, out renderer))
            {
                return renderer;
            }

            if (reportRequest.DataSourceType == ClientReportDataSource.Custom)
            {
                // A new renderer is created on each call, but all of them use the same shared
                // builder.
                return new CustomStimulsoftReportRenderer(_reportTemplateBuilder);
            }

            return new CoreStimulsoftReportRenderer();
        }
    }
}
