namespace Scout.Plugins.Core.Reports.Rendering
{
    /// <summary>
    /// None is the zero default and means no format was chosen.
    /// </summary>
    public enum ReportRenderFormat : byte
    {
        None = 0,

        Stimulsoft,
        Pdf,
        Csv,
        Xlsx,
        Json,
        // The server renders the complete report and the client fetches the rendered result.
        Complete
    }
}
