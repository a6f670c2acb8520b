/*
 * Render produces an IRenderedReport, which Show and Close then take together with a render
 * context.
 */
namespace Scout.Plugins.Core.Client.Reports.Render
{
    public interface IReportRenderer
    {
        IRenderedReport Render(ReportRenderContext context);
        void Show(ReportRenderContext context, IRenderedReport renderedReport);
        void Close(ReportRenderContext context, IRenderedReport renderedReport);
    }
}
