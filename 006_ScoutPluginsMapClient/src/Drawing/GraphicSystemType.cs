namespace Scout.Plugins.Map.Client.Drawing
{
    /// <summary>
    /// Графическая система карты.
    /// </summary>
    public enum GraphicSystemType
    {
        /// <summary>
        /// Numeric values are explicit so stored or compared values stay stable.
        /// </summary>
        Wpf = 0,
        Silverlight = 1,
        Gdi = 2,
        // The ActiveX CityGuide control draws by itself.
        CityGuide = 3,
        Win2D = 4,
        GDI = Gdi,
    }
}
