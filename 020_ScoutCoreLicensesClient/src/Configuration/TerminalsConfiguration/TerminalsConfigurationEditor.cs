/*
 * Connects terminals license configurations to the generic license configuration editor. It builds
 * a view and view model for editing, reads the edited configuration back out of that view model,
 * and supplies an empty default. GetEditView and GetEditedConfiguration work as a pair, because
 * the second only recognises the view model type the first creates. The extensions provider is
 * required at construction and is passed to each new view model.
 */
using System;
using Scout.CoreLicenses.Infrastructure.TerminalsLicense;
using Scout.Licensing.Client.LicenseConfiguration;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Client.Configuration.TerminalsConfiguration
{
    public class TerminalsConfigurationEditor : ILicenseConfigurationEditor
    {
        private readonly IExtensionsInfoProvider extensionsInfoProvider;

        public TerminalsConfigurationEditor(IExtensionsInfoProvider extensionProvider)
        {
            if (extensionProvider == null) throw new ArgumentNullException(nameof(extensionProvider));
            this.extensionsInfoProvider = extensionProvider;
        }

        public LicenseConfigurationViewInfo GetEditView(ILicenseConfiguration configuration, bool isReadOnly)
        {
            // A configuration of any other type yields null rather than an exception.
            var config = configuration as TerminalsLicenseConfiguration;
            if (config == null) return null;

            var model = new TerminalsLicenseConfigurationViewModel(
                config,
                this.extensionsInfoProvider,
                isReadOnly
            );
            var view = new TerminalsLicenseConfigurationView()
            {
                ViewModel = model
            };

            return new LicenseConfigurationViewInfo
            {
                View = view,
                ViewModel = model
            };

        }

        public ILicenseConfiguration GetEditedConfiguration(LicenseConfigurationViewInfo editView)
        {
            if (editView == null) return null;

            var model = editView.ViewModel as TerminalsLicenseConfigurationViewModel;
            // A view info holding some other view model also yields null.
            return model?.GetTerminalsLicenseConfiguration();
        }

        public ILicenseConfiguration CreateDefaultConfiguration()
        {
            // The default has no extensions selected and allows zero terminals.
            return new TerminalsLicenseConfiguration
            {
                Extensions = new Guid[] { },
                TerminalsMaxCount = 0
            };
        }
    }
}
