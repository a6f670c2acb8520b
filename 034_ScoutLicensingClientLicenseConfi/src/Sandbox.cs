/*
 * Declares contracts for editing license settings. The configuration editor turns a configuration
 * into view info, optionally read-only, and builds the edited configuration back from that view
 * info. The binding editor returns a wizard workflow instead and hands back its result without
 * being given a view.
 */
namespace Scout.Licensing.Client.LicenseConfiguration
{
    using Scout.Infrastructure.Client.Wizards;
    using System;
    public interface ILicenseConfigurationEditor
    {
        LicenseConfigurationViewInfo GetEditView(Scout.Licensing.Infrastructure.ILicenseConfiguration configuration, bool isReadOnly);
        /// <summary>
        /// Takes the view info produced by GetEditView back as its only input.
        /// </summary>
        Scout.Licensing.Infrastructure.ILicenseConfiguration GetEditedConfiguration(LicenseConfigurationViewInfo editView);
        Scout.Licensing.Infrastructure.ILicenseConfiguration CreateDefaultConfiguration();
    }
}
namespace Scout.Licensing.Client.LicenseConfiguration.BindingConfiguration
{
    using Scout.Infrastructure.Client.Wizards;
    using Scout.Plugins.Core.Scopes;
    using System;
    public interface ILicenseBindingConfigurationEditor
    {
        WizardSimpleWorkflow GetEditView(Scout.Licensing.Infrastructure.ILicenseBindingConfiguration bindingConfiguration, Scout.Licensing.Infrastructure.ILicenseConfiguration configuration, Guid bindingId, Guid licenseType, int bindingVersion, int selectedScope = 0, ScopeDto[] scopes = null);
        string GetTitle();
        /// <summary>
        /// Has no parameter, so the edited result must come from the editor instance itself.
        /// </summary>
        Scout.Licensing.Infrastructure.ILicenseBindingConfiguration GetEditedConfiguration();
        Scout.Licensing.Infrastructure.ILicenseBindingConfiguration CreateDefaultConfiguration();
    }
}
