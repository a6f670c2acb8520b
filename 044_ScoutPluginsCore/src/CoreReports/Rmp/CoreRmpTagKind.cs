namespace Scout.Plugins.Core.CoreReports.Rmp
{
    /// <summary>
    /// Tag kinds of the moves-and-stops report's interactive elements: the first field of an
    /// element's tag, matched in lower case.
    /// </summary>
    public static class CoreRmpTagKind
    {
        public const string PlotLines = "plotlines";
        public const string ScatterPoint = "scatterpoint";
    }
}
