/*
 * Builds the three-page wizard used to edit an extension license binding, and supplies the
 * editor's title. GetEditView packs its inputs into one ExtensionWizardContext, returns it through
 * the out parameter and hands that same object to the welcome, binding and finish page view
 * models, so they all share one state. The pages are wrapped in a WizardSimpleWorkflow in welcome,
 * binding, finish order.
 */
using System;
using System.Windows;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Net;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Scopes;
using System.Runtime.CompilerServices;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
using ExtensionBindingViewModels;

namespace Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense
{
    public class ExtensionLicenseBindingConfigurationEditor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WizardSimpleWorkflow GetEditView(ILicenseBindingConfiguration bindingConfiguration,
            ILicenseConfiguration configuration, Guid bindingId, Guid licenseType, int bindingVersion, int selectedScope, ScopeDto[] scopes, out ExtensionWizardContext context)
        {
            // The `as` casts give null instead of throwing when the arguments are not
            // extension-license types, so BindingConfiguration or Configuration may be null here.
            context = new ExtensionWizardContext
            {
                SelectedScopeId = selectedScope,
                BindingConfiguration = bindingConfiguration as ExtensionsLicenseBindingConfiguration,
                Configuration = configuration as ExtensionsLicenseConfiguration,
                BindingId = bindingId,
                LicenseType = licenseType,
                Scopes = scopes,
                LicenseVersion = bindingVersion
            };

            // When Configuration is null, the two licensing flags are left unset.
            if (context.Configuration != null)
            {
                // Units are licensable only with a positive maximum: UnitsMaxCount 5 gives true,
                // while 0 or a negative value gives false. Employees follow the same rule.
                context.CanUnitsBeLicensed = context.Configuration.UnitsMaxCount > 0;
                context.CanEmployeesBeLicensed = context.Configuration.EmployeesMaxCount > 0;
            }



            var welcomePageViewModel = new ExtensionWelcomePageViewModel(context);
            var welcomePageView = new ExtensionWelcomePageView
            {
                ViewModel = welcomePageViewModel
            };

            var finishPageViewModel = new ExtensionFinishPageViewModel(context);
            var finishPageView = new ExtensionFinishPageView
            {
                ViewModel = finishPageViewModel
            };

            var bindingPageViewModel = new ExtensionBindingPageViewModel(context);
            var bindingPageView = new ExtensionBindingPageView();
            bindingPageView.SetViewModel(bindingPageViewModel);

            // The array order is the order the wizard steps appear in.
            var pages = new[]
            {
                new WizardPage(welcomePageView, welcomePageViewModel, Resources.WizardExtension_step1),
                new WizardPage(bindingPageView, bindingPageViewModel, Resources.WizardExtension_step2),
                new WizardPage(finishPageView, finishPageViewModel, Resources.WizardExtension_step3)
            };
            return new WizardSimpleWorkflow(pages);
        }

        #region Resources

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTitle()
        {
            // The title comes from the localized resources.
            return Resources.ExtensionBindingEditor_Title;
        }

        #endregion

        
    }
}
