/*
 * Adapts extensions license configurations to an editing UI. GetEditView wraps an
 * ExtensionsLicenseConfiguration in a view model and in a view bound to it. GetEditedConfiguration
 * reads the edited result back from that view model. CreateDefaultConfiguration supplies an empty
 * starting configuration. The provider given to the constructor is kept and handed to every view
 * model this editor creates.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using Scout.Licensing.Client.LicenseConfiguration;
using Scout.Licensing.Infrastructure;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
namespace Scout.CoreLicenses.Client.Configuration.ExtensionConfiruration
{
    public class ExtensionsConfigurationEditor : ILicenseConfigurationEditor
    {
        private readonly IExtensionsInfoProvider _extensionProvider;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExtensionsConfigurationEditor(IExtensionsInfoProvider extensionProvider)
        {
            // Rejects a null provider at construction, since each view model built later is given
            // it.
            if (extensionProvider == null)
            {
                throw new ArgumentNullException(Strings.Lookup.Get(708));
            }

            _extensionProvider = extensionProvider;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LicenseConfigurationViewInfo GetEditView(ILicenseConfiguration configuration, bool isReadOnly)
        {
            var extensionsLicenseConfiguration = configuration as ExtensionsLicenseConfiguration;
            // Any other configuration type, or null, yields null, so this editor only builds views
            // for extensions configurations.
            if (extensionsLicenseConfiguration == null)
                return null;

            var viewModel = new ExtensionsLicenseConfigurationViewModel(extensionsLicenseConfiguration, _extensionProvider, isReadOnly);
            var view = new ExtensionsLicenseConfigurationView {ViewModel = viewModel};
            return new LicenseConfigurationViewInfo
            {
                View = view,
                ViewModel = viewModel
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILicenseConfiguration GetEditedConfiguration(LicenseConfigurationViewInfo editView)
        {
            if (editView == null)
                return null;
            var viewModel = editView.ViewModel as ExtensionsLicenseConfigurationViewModel;
            // A view info holding no view model, or one of another type, gives null rather than an
            // exception.
            if (viewModel != null)
                return viewModel.GetExtensionsLicenseConfiguration();
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILicenseConfiguration CreateDefaultConfiguration()
        {
            // The default has no extensions, and both the unit and employee limits are zero.
            return new ExtensionsLicenseConfiguration {Extensions = new Guid[0], UnitsMaxCount = 0, EmployeesMaxCount = 0};
        }
    }
}
