/*
 * Renders report templates with Stimulsoft. Render checks the render context, report data, data
 * source and template bytes in turn. It asks the report type's editor whether design mode is on,
 * then has the subclass's CreateReport build the StiReport. The result is wrapped in a
 * ReportViewModel together with the request, title and identifiers. Missing input, or an exception
 * from CreateReport, yields null rather than a thrown error. A separate helper pair decodes a
 * UTF-8 template as XML and blanks HyperlinkExpression attributes on leaf elements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.Render;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using SR = Scout.Explorer.Modules.Reports.Properties.Resources;

namespace Scout.Explorer.Modules.Reports.Report
{
    public abstract class StimulsoftReportRenderer : IReportRenderer
    {
        #region CreateReport ---------------------

        /// <summary>
        /// Subclasses build the Stimulsoft report from the raw template bytes, data source and
        /// settings; any exception thrown here is logged by Render and turned into a null result.
        /// </summary>
        protected abstract StiReport CreateReport(byte[] template, IDataSourceReport dataSourceReport, IReportSettings reportSettings);

        #endregion

        #region Render ---------------------------
        
        public IRenderedReport Render(ReportRenderContext context)
        {
            if (context == null)
                return null;

            var reportData = context.ReportData;
            if (reportData == null)
                return null;

            // Check is report's editor in designer mode
            var isDesignMode = false;
            // The editor is looked up by report type id; when none is returned, the report is
            // treated as not being in design mode.
            var editor = ReportViewController.Instance.GetEditor(reportData.ReportTypeId);
            if (editor != null)
            {
                try
                {
                    isDesignMode = editor.IsDesignModeEnabled();
                }
                catch (Exception)
                {
                    // A failing editor query must not stop rendering, so it falls back to normal
                    // view mode.
                    isDesignMode = false;
                }
            }

            StiReport renderedReport;

            var dataSourceReport = reportData.Report as IDataSourceReport;
            // Only data-source reports can be rendered here; another report kind or a missing data
            // source yields null.
            if (dataSourceReport?.DataSource == null)
                return null;

            var reportTemplate = reportData.RenderTemplate?.Data;
            
            if (reportTemplate == null || reportTemplate.Length == 0)
                return null;

            var watch = new Stopwatch();
            watch.Start();

            try
            {
                renderedReport = CreateReport(reportTemplate, dataSourceReport, context.ReportRequest.ReportSettings);
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(SR.ReportController_RenderError, ex);
                return null;
            }

            return new ReportViewModel(reportData.ReportTypeId, reportData.ReportId, context.Title,
                context.ReportRequest, reportData.Report, renderedReport, isDesignMode);
        }

        #endregion

        #region ReplaceNamespace

        /// <summary>
        /// Replace HyperlinkExpression value in described report template
        /// </summary>
        /// <param name="reportTemplate"></param>
        /// <returns></returns>
        private byte[] ReplaceAttributeReportTemplate(byte[] reportTemplate)
        {
            string fileTemplate = Encoding.UTF8.GetString(reportTemplate, 0, reportTemplate.Length);
            string bom = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble(), 0, Encoding.UTF8.GetPreamble().Length);

            // Strips a leading byte order mark that was decoded as text, so only the XML markup
            // reaches XDocument.Parse.
            if (fileTemplate.StartsWith(bom))
            {
                fileTemplate = fileTemplate.Remove(0, bom.Length);
            }

            XDocument xdoc = XDocument.Parse(fileTemplate);
            ReplaceHyperlinkAttributeValue(xdoc.Elements());
            string resultFileTemplate = xdoc.ToString();
            // The mark is put back in front of the serialized XML, so the returned bytes start
            // with the UTF-8 preamble whether or not the input had one.
            resultFileTemplate = resultFileTemplate.Insert(0, Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble()));
            return Encoding.UTF8.GetBytes(resultFileTemplate);
        }

        /// <summary>
        /// Walks elements depth-first; only elements with no child elements have their
        /// HyperlinkExpression attribute cleared, so the attribute stays as it is on any container
        /// element.
        /// </summary>
        public void ReplaceHyperlinkAttributeValue(IEnumerable<XElement> elements)
        {
            foreach (var element in elements)
            {
                if (element.HasElements)
                {
                    ReplaceHyperlinkAttributeValue(element.Elements());
                }
                else
                {
                    var attributeHrefVals = element.Attributes().Where(x => x.Name == "HyperlinkExpression");
                    if (attributeHrefVals.Any())
                        attributeHrefVals.First().Value = @"";
                }
            }
        }

        #endregion

        #region Show/Close -----------------------

        /// <summary>
        /// Has an empty body, so showing a rendered report through this base class does nothing.
        /// </summary>
        public void Show(ReportRenderContext context, IRenderedReport renderedReport)
        {

        }

        /// <summary>
        /// Closing is likewise a no-op for any context or report.
        /// </summary>
        public void Close(ReportRenderContext context, IRenderedReport renderedReport)
        {
           
        }

        #endregion

    }
}
