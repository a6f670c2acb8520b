namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// A report that arrives already rendered, so no report template is applied to it.
    /// </summary>
    public interface ISelfRendering
    {
    }
}
