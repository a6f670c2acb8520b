/*
 * Opens the Stimulsoft WPF designer on a report template and routes its saves to caller-supplied
 * callbacks. ShowDesigner stores the session data in a field and builds the report to edit. The
 * constructor hooks the library's saving event, whose handler reads that same field, so
 * ShowDesigner must run before a save arrives.
 */
using System;
using Scout.Plugins.Core.Reports.CustomReports.Template;
using Scout.Plugins.Core.Reports.Templates;
using Stimulsoft.Report;
using Stimulsoft.Report.Design;
using Stimulsoft.Report.WpfDesign;

namespace Scout.Plugins.Core.Client.Stimulsoft
{
    public class StimulsoftReportsDesignerService : IReportsDesignerService
    {
        private readonly IReportTemplateBuilder _reportTemplateBuilder;

        private ReportTemplateDesignerData _reportTemplateDesignerData;


        public StimulsoftReportsDesignerService(IReportTemplateBuilder reportTemplateBuilder)
        {
            if (reportTemplateBuilder == null)
            {
                throw new ArgumentNullException("reportTemplateBuilder");
            }

            _reportTemplateBuilder = reportTemplateBuilder;
            // The event is static, so this handler fires for saves from any Stimulsoft designer
            // control in the process.
            StiOptions.Engine.GlobalEvents.SavingReportInDesigner += OnSavingReportInDesigner;
        }


        public bool ShowDesigner(ReportTemplateDesignerData reportTemplateDesignerData)
        {
            if (reportTemplateDesignerData?.ReportTemplate == null)
            {
                return false;
            }

            // Kept in a field because the save handler can reach the current template and
            // callbacks only through it.
            _reportTemplateDesignerData = reportTemplateDesignerData;
            return GetReportTemplate().DesignWithWpf();
        }

        private StiReport GetReportTemplate()
        {
            StiReport stiReport;

            var pdfReportTemplate = _reportTemplateDesignerData.ReportTemplate.Body;

            // An existing body is edited as stored; with no body, the request's resource template
            // is the starting layout.
            if (pdfReportTemplate != null)
            {
                stiReport = _reportTemplateBuilder.UseBody(pdfReportTemplate)
                                                  .SetReportData(_reportTemplateDesignerData.StatisticsData)
                                                  .Build() as StiReport;
            }
            else
            {
                stiReport = _reportTemplateBuilder.UseResourceTemplate(_reportTemplateDesignerData.ReportTemplateRequest.ResourceNameTemplate)
                                                  .SetReportData(_reportTemplateDesignerData.StatisticsData)
                                                  .Build() as StiReport;
            }

            return stiReport;
        }

        private void OnSavingReportInDesigner(object sender, StiSavingObjectEventArgs e)
        {
            var designerControl = sender as StiWpfDesignerControl;

            if (designerControl?.Report == null)
            {
                return;
            }

            var designedReport = designerControl.Report;

            var stiReportContent = designedReport.SaveToByteArray();

            var isNew = _reportTemplateDesignerData.ReportTemplate.IsNew();
            var originalContent = _reportTemplateDesignerData.ReportTemplate.Body;


            // The body is replaced before the callback runs, so the callback receives the edited
            // content.
            _reportTemplateDesignerData.ReportTemplate.Body = stiReportContent;

            // A new template always goes through Save As, even from a plain Save: IsNew true with
            // SaveDesignerSave picks SaveAsCallback.
            if (e.EventSource == StiSaveEventSource.SaveDesignerSaveAs || isNew)
            {
                e.Processed = _reportTemplateDesignerData.SaveAsCallback.Invoke(_reportTemplateDesignerData.ReportTemplate);
            }
            else if (e.EventSource == StiSaveEventSource.SaveDesignerSave)
            {
                e.Processed = _reportTemplateDesignerData.SaveCallback.Invoke(_reportTemplateDesignerData.ReportTemplate);
            }

            // If neither branch ran, Processed keeps its incoming value; any false result restores
            // the earlier body, leaving the template unchanged.
            if (!e.Processed)
            {
                _reportTemplateDesignerData.ReportTemplate.Body = originalContent;
            }
        }
    }
}
