using Scout.Infrastructure.Client;
using System.Windows;

namespace Scout.Licensing.Client.LicenseConfiguration
{
    /// <summary>
    /// Provides information about a license configuration view.
    /// </summary>
    public class LicenseConfigurationViewInfo
    {
        /// <summary>
        /// Gets or sets the framework element representing the view.
        /// </summary>
        public FrameworkElement View { get; set; }

        /// <summary>
        /// Gets or sets the view model for the configuration view.
        /// </summary>
        public ViewModelBase ViewModel { get; set; }
    }
}
