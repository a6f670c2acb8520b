/*
 * Adapts the generic license configuration editor contract to basic license configurations.
 * GetEditView wraps a BasicLicenseConfiguration in a view model and a view, and
 * GetEditedConfiguration reads the edited values back from that same view model. The view info
 * returned by GetEditView is what must be handed back to GetEditedConfiguration.
 */
using System.Windows;
using Scout.CoreLicenses.Infrastructure.BasicLicense;
using Scout.Licensing.Client.LicenseConfiguration;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Client.Configuration.BasicConfiruration
{
    public class BasicConfigurationEditor : ILicenseConfigurationEditor
    {
        public LicenseConfigurationViewInfo GetEditView(ILicenseConfiguration configuration, bool isReadOnly)
        {
            // A null or non-basic configuration yields null instead of a view.
            var licenseConfiguration = configuration as BasicLicenseConfiguration;
            if (licenseConfiguration == null)
                return null;
            var viewModel = new BasicLicenseConfigurationViewModel(licenseConfiguration, isReadOnly);
            var view = new BasicLicenseConfigurationView
            {
                ViewModel = viewModel
            };

            return new LicenseConfigurationViewInfo
            {
                View = view,
                ViewModel = viewModel,
            };
        }

        public ILicenseConfiguration GetEditedConfiguration(LicenseConfigurationViewInfo editView)
        {
            if (editView == null)
                return null;
            // Only a view info whose ViewModel was built by GetEditView produces a configuration;
            // a null info or any other view model gives null.
            var viewModel = editView.ViewModel as BasicLicenseConfigurationViewModel;
            if (viewModel != null)
                return viewModel.GetBasicLicenseConfiguration();

            return null;
        }

        public ILicenseConfiguration CreateDefaultConfiguration()
        {
            // The default is a non-universal license with zero terminals.
            return new BasicLicenseConfiguration
            {
                IsUniversal = false,
                TerminalsMaxCount = 0,
            };
        }

    }
}
