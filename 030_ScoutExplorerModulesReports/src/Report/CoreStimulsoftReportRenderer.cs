namespace Scout.Explorer.Modules.Reports.Report
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Scout.Infrastructure.Logging;
    using Scout.Plugins.Core.Client.Reports;
    using Scout.Plugins.Core.Client.Reports.Render;
    using Scout.Plugins.Core.Reports.DataSourceReports;
    using Scout.Plugins.Core.Reports;

    using Stimulsoft.Report;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    using Scout.Explorer.Modules.Reports.Properties;
    /// <summary>
    /// Report Renderer for core.
    /// </summary>
    public class CoreStimulsoftReportRenderer : IReportRenderer
    {
        #region methods

        /// <summary>
        /// Renders a given stimulsoft report template and wraps it into a <see cref="IRenderedReport"/>.
        /// </summary>
        /// <param name="context"><see cref="ReportRenderContext"/> which contains the <see cref="ReportData"/>.</param>
        /// <returns><see cref="IRenderedReport"/> which has been rendered.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
public IRenderedReport Render(ReportRenderContext context)
        {
            // Every failure in this method returns null instead of throwing, so callers must check
            // for null.
            if (context == null)
            {
                return null;
            }

            ReportData reportData = context.ReportData;
            if (reportData == null)
            {
                return null;
            }


            bool designEnabled;
            // Whether the template may be modified depends on the editor registered for the report
            // type; with no editor, or one that throws, it is not allowed.
            IReportEditor reportEditor = ReportViewController.Instance.GetEditor(reportData.ReportTypeId);
            if (reportEditor != null)
            {
                try
                {
                    designEnabled = reportEditor.IsDesignModeEnabled();
                }
                catch (Exception)
                {
                    designEnabled = false;
                }
            }
            else
            {
                designEnabled = false;
            }

            StiReport stReport;
            // Only reports that provide a data source can be rendered; all other report kinds give
            // null.
            var report = reportData.Report as IDataSourceReport;
            IReportDataSource source = report != null
                                           ? report.DataSource
                                           : null;
            if (source == null)
            {
                return null;
            }

            byte[] data = reportData.RenderTemplate != null
                                  ? reportData.RenderTemplate.Data
                                  : null;
            // An empty template is treated the same as a missing one.
            if (data == null || data.Length == 0)
            {
                return null;
            }


            var watch = new Stopwatch();
            watch.Start();

            try
            {
                stReport = new StiReport();
                // The data source is registered under the name "datasource", so templates must
                // refer to it by that name. It is registered before the template is loaded.
                stReport.RegData("datasource", source);
                stReport.Load(data);

                // The template must be compiled before rendering, because ReportViewModel hooks
                // CompiledReport.Click.
                stReport.Compile();
                
                stReport.RenderWithWpf(false);
            }
            catch (Exception e)
            {
                // Load, compile and render errors are logged and turn into a null result; the
                // stopwatch started above is never read.
                LogManager.ExceptionLog.ErrorException(Resources.ReportController_RenderError, e);
                return null;
            }

            return new ReportViewModel(reportData.ReportTypeId, reportData.ReportId, context.Title, context.ReportRequest, reportData.Report, stReport, designEnabled);
        }

        /// <summary>
        /// Shows a given <see cref="IRenderedReport"/>.
        /// </summary>
        /// <param name="context"><see cref="ReportRenderContext"/> which contains the <see cref="ReportData"/>.</param>
        /// <param name="renderedReport">Already rendered <see cref="IRenderedReport"/> which should be shown.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public void Show(ReportRenderContext context, IRenderedReport renderedReport)
        {
            // Nothing to do - we use a dock window!
        }

        /// <summary>
        /// Closes a given <see cref="IRenderedReport"/>.
        /// </summary>
        /// <param name="context"><see cref="ReportRenderContext"/> which contains the <see cref="ReportData"/>.</param>
        /// <param name="renderedReport">Already rendered <see cref="IRenderedReport"/> which should be shown.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [MethodImpl(MethodImplOptions.NoInlining)]
public void Close(ReportRenderContext context, IRenderedReport renderedReport)
        {
            // Nothing to do - we use a dock window!
        }

        #endregion methods
    }
}
