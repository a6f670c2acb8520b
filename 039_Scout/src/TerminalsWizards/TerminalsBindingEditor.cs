/*
 * Builds the three-step wizard for binding a terminals license. One TerminalsWizardContext is
 * created from the caller's current binding, configuration, scope, scopes and version. The
 * welcome, binding and finish pages all receive that same context, so edits on one page are
 * visible to the others. The caller gets the context back through the out parameter to read the
 * result after the wizard. The class also supplies the dialog title and two starting binding
 * configurations: none, or one with no terminals.
 */
using System;
using System.Collections.Generic;
using Scout.CoreLicenses.Infrastructure;
using Scout.CoreLicenses.Infrastructure.TerminalsLicense;
using Scout.Infrastructure.Devices;
using Scout.Licensing.Infrastructure;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense.BindingWizard;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Scopes;

namespace TerminalsWizards
{
    /// <summary>
    /// Implements the binding configuration dialog specific for a terminals license create new binding.
    /// </summary>
    internal class TerminalsBindingEditor
    {
        /// <summary>
        /// A binding or license configuration of another concrete type reaches the context as null,
        /// because both are converted with as casts.
        /// </summary>
        public WizardSimpleWorkflow CreateWorkflow(ILicenseBindingConfiguration existingBindingConfiguration, ILicenseConfiguration licenseConfiguration, Guid bindingId, Guid licenseTypeId, int licenseVersion, int scopeId, ScopeDto[] scopes, out TerminalsWizardContext context)
        {
            context = new TerminalsWizardContext
                          {
                              SelectedScopeId = scopeId,
                              BindingConfiguration = existingBindingConfiguration as TerminalsLicenseBindingConfiguration,
                              Configuration = licenseConfiguration as TerminalsLicenseConfiguration,
                              BindingId = bindingId,
                              LicenseType = licenseTypeId,
                              Scopes = scopes,
                              LicenseVersion = licenseVersion
                          };

            var welcomePage = new TerminalsWelcomePageView { ViewModel = new TerminalsWelcomePageViewModel(context) };
            var finishPage = new TerminalsFinishPageView { ViewModel = new TerminalsFinishPageViewModel(context) };

            // Pages are added in step order, welcome, binding and finish, each labelled by its
            // numbered step resource.
            var pages = new List<WizardPage>();
            var bindingPage = new TerminalsBindingPageView { ViewModel = new TerminalsBindingPageViewModel(context) };

            pages.Add(new WizardPage(welcomePage, welcomePage.ViewModel, Resources.WizardExtensionTerminal_step1));
            pages.Add(new WizardPage(bindingPage, bindingPage.ViewModel, Resources.WizardExtensionTerminal_step2));
            pages.Add(new WizardPage(finishPage, finishPage.ViewModel, Resources.WizardExtensionTerminal_step3));

            return new WizardSimpleWorkflow(pages);
        }

        public string GetTitle()
        {
            return Resources.ExtensionBindingEditor_Title;
        }

        /// <summary>
        /// Returns null, so the empty configuration here is no configuration at all.
        /// </summary>
        public ILicenseBindingConfiguration GetEmptyBindingConfiguration()
        {
            return null;
        }

        /// <summary>
        /// Gives a real terminals configuration whose terminal list is an empty array rather than
        /// null.
        /// </summary>
        public ILicenseBindingConfiguration CreateDefaultBindingConfiguration()
        {
            return new TerminalsLicenseBindingConfiguration
                       {
                           Terminals = new DeviceId[0]
                       };
        }
    }
}
