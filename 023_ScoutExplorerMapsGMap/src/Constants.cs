namespace Scout.Explorer.Maps.GMap
{
    /// <summary>
    /// Ids shared by the GMap module and its map.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The map is known by the id of the plugin that registers it (GMapModule).
        /// </summary>
        public const string PluginId = "C4CD892E-4F17-431D-B543-19CD8998164D";
    }
}
