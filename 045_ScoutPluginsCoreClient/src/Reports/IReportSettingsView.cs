using System.Windows;

namespace Scout.Plugins.Core.Client.Reports
{
    /// <summary>
    /// Содержит элементы управления для визуализации редактора настроек.
    /// </summary>
    public interface IReportSettingsView
    {
        /// <summary>
        /// Pairs the settings view model with the WPF element that displays it.
        /// </summary>
        IReportSettingsViewModel Model { get; }
        FrameworkElement View { get; }
    }
}
