using System.Windows;

namespace Scout.Plugins.Map.Client.MapToolbar
{
    /// <summary>
    /// Интерфейс для реализации дополнительных кнопок карты
    /// </summary>
    public interface IMapToolbarItem
    {
        /// <summary>
        /// Order sets the button's position among other toolbar items.
        /// </summary>
        FrameworkElement Control { get; }
        int Order { get; }
    }
}
