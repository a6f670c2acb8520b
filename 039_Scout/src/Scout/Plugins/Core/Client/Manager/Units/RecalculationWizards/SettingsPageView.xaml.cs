using System.Windows;
using System.Windows.Controls;
using SettingsPages;

namespace Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards
{
    /// <summary>
    /// The settings page.
    /// </summary>
    public partial class SettingsPageView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsPageView"/> class.
        /// </summary>
        public SettingsPageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the view model bound to this view.
        /// </summary>
        /// <returns>The view model, or null if none is bound.</returns>
        internal SettingsPageViewModel GetViewModel()
        {
            // Yields null when the DataContext is unset or holds another type, so callers must
            // check before use.
            return this.DataContext as SettingsPageViewModel;
        }

        /// <summary>
        /// Binds the specified view model to this view.
        /// </summary>
        /// <param name="value">The view model.</param>
        internal void SetViewModel(SettingsPageViewModel value)
        {
            // Setting the DataContext is what connects the XAML bindings to the view model,
            // including the StartDate validation.
            this.DataContext = value;
        }
    }
}
