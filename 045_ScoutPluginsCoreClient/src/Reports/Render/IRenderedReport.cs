namespace Scout.Plugins.Core.Client.Reports.Render
{
    /// <summary>
    /// The result of IReportRenderer.Render. Callers only hold it and hand it back to the same
    /// renderer's Show and Close, so each renderer defines what it carries.
    /// </summary>
    public interface IRenderedReport
    {
    }
}
