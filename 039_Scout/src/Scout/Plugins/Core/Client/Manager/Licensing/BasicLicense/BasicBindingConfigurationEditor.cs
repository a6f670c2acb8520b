/*
 * Builds the three-step wizard for editing a basic licence binding, and supplies the editor's
 * title and a default binding. GetEditView first fills one BasicWizardContext from its arguments
 * and returns it through the out parameter. It then builds the welcome, binding and finish view
 * models from that same instance, so every page and the caller hold one object. Each view gets its
 * view model before the page is wrapped with a step caption.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using Scout.Infrastructure.Client.Wizards;
    using Manager.Properties;
    using Plugins.Core.Client.Manager.Licensing.BasicLicense.BindingWizard;
    using Plugins.Core.Scopes;
    using Scout.CoreLicenses.Infrastructure.BasicLicense;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Devices;
    using Scout.Licensing.Infrastructure;

    public class BasicBindingConfigurationEditor
    {
        public WizardSimpleWorkflow GetEditView(
            ILicenseBindingConfiguration bindingConfiguration, 
            ILicenseConfiguration configuration, 
            Guid bindingId, 
            Guid licenseType, 
            int bindingVersion, 
            int selectedScope, 
            ScopeDto[] scopes, 
            out BasicWizardContext context)
        {
            // The "as" casts give null when an argument is not the basic type, and the wizard then
            // starts with a null configuration. The context is built first because each page view
            // model's constructor needs it.
            context = new BasicWizardContext
            {
                BindingConfiguration = bindingConfiguration as BasicLicenseBindingConfiguration,
                Configuration = configuration as BasicLicenseConfiguration,
                BindingId = bindingId,
                LicenseType = licenseType,
                Scopes = scopes,
                BindingVersion = bindingVersion
            };

            var welcomevModel = new BasicWelcomePageViewModel(context);
            var welcomeView = new BasicWelcomePageView
            {
                ViewModel = welcomevModel
            };

            var finishPageViewModel = new BasicFinishPageViewModel(context);
            var finishView = new BasicFinishPageView
            {
                ViewModel = finishPageViewModel
            };

            var pages = new List<WizardPage>();

            var bindingPageViewModel = new BasicBindingPageViewModel(context);
            var bindingView = new BasicBindingPageView
                                  {
                                      ViewModel = bindingPageViewModel
                                  };

            // The pages are added in the order welcome, binding, finish, and each is paired with
            // its own step caption resource.
            pages.Add(new WizardPage(welcomeView, welcomevModel, Resources.WizardBasic_step1));
            pages.Add(new WizardPage(bindingView, bindingPageViewModel, Resources.WizardBasic_step2));
            pages.Add(new WizardPage(finishView, finishPageViewModel, Resources.WizardBasic_step3));

            return new WizardSimpleWorkflow(pages);
        }

        public string GetTitle()
        {
            return Resources.BasicBindingEditor_Title;
        }

        public ILicenseBindingConfiguration GetEditedConfiguration()
        {
            // Always returns null, so callers get no configuration from this method.
            return null;
        }

        public ILicenseBindingConfiguration CreateDefaultConfiguration()
        {
            // A new binding starts with an empty terminal array rather than null.
            return new BasicLicenseBindingConfiguration
                       {
                           Terminals = new DeviceId[0],
                       };
        }
    }
}
