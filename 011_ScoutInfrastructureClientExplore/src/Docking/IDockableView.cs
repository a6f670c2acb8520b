namespace Scout.Infrastructure.Client.Explorer.Docking
{
    /// <summary>
    /// Content can implement this to suggest its initial dock size.
    /// </summary>
    public interface IDockableView
    {
        /// <summary>
        /// Предпочтительная ширина/высота в доке
        /// </summary>
        double? DefaultSize { get; }
    }
}
