/*
 * Drives a dialog that shows one license, switches in a configuration view matching the license
 * type, and can open a binding wizard. Refresh builds that configuration view around the shared
 * license preview and re-evaluates whether binding editing is allowed. When the wizard finishes,
 * its context's binding configuration replaces the license's own, and the preview's unit and
 * employee counts are updated from it. OK and Cancel end the dialog by raising Completed with true
 * or false.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Scout.Infrastructure;
using Scout.Licensing.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense;
using Scout.CoreLicenses.Client.Configuration;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.CoreLicenses.Infrastructure;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    public class ExtensionLicenseInfoViewModel : ViewModelBase, IDialog
    {
        #region Private fields

        private readonly Guid bindingId;
        /// <summary>
        /// Handed to the binding wizard as the initially selected scope.
        /// </summary>
        private int selectedScopeId;
        private LicenseViewModel license;
        private FrameworkElement licenseConfiguration;
        private FrameworkElement bindingConfigurationView;
        /// <summary>
        /// May be null; EditBindingsConfiguration then passes an empty scope array to the editor.
        /// </summary>
        private readonly Func<ScopeDto[]> getScopes;
        /// <summary>
        /// The same preview is wrapped by every configuration view model built here and is updated
        /// after the wizard, so those views see the new counts.
        /// </summary>
        private readonly ExtensionLicensePreviewViewModel licensePreview;

        #endregion

        #region Properties

        /// <summary>
        /// Raises no PropertyChanged; it is only read when the binding wizard opens.
        /// </summary>
        public int SelectedScopeId { get { return selectedScopeId; } set { selectedScopeId = value; } }

        public LicenseViewModel License
        {
            get { return license; }
            set
            {
                license = value;
                RaisePropertyChanged("License");
            }
        }

        public FrameworkElement LicenseConfiguration
        {
            get { return licenseConfiguration; }
            set
            {
                licenseConfiguration = value;
                RaisePropertyChanged("LicenseConfiguration");
            }
        }

        public FrameworkElement BindingConfigurationView
        {
            get { return bindingConfigurationView; }
            set
            {
                bindingConfigurationView = value;
                RaisePropertyChanged("BindingConfigurationView");
            }
        }

        #endregion

        #region Constructor
        
        /// <summary>
        /// OkCommand and CancelCommand must be created before GetButtons runs, or the footer
        /// buttons would be bound to null commands.
        /// </summary>
        public ExtensionLicenseInfoViewModel(Guid bindingId, ExtensionLicensePreviewViewModel licensePreview, LicenseViewModel license, Func<ScopeDto[]> getScopes)
        {
            this.getScopes = getScopes;
            License = license;
            OkCommand = new DelegateCommand(CompleteOK, OkCanExecute);
            CancelCommand = new DelegateCommand(CompleteCancel);
            HeaderSettings = new DialogHeaderSettings(Resources.LicenseShowView_Title);
            FooterSettings = new DialogFooterSettings(GetButtons());
            // The can-execute check reads licensePreview when it is evaluated, not here, so
            // assigning the field after this line is fine.
            BindingConfigurationCommand = new DelegateCommand(EditBindingsConfiguration, BindingConfigurationCanExecute);

            this.licensePreview = licensePreview;
            this.bindingId = bindingId;
        }

        #endregion

        #region Events 

        /// <summary>
        /// Carries true from OK and false from Cancel.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        #endregion

        #region IDialog Pattern

        public DialogHeaderSettings HeaderSettings { get; private set; }

        public DialogFooterSettings FooterSettings { get; private set; }

        public DelegateCommand OkCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public DelegateCommand BindingConfigurationCommand { get; private set; }

        private void CompleteCancel()
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            var tempHandler = Completed;
            if (tempHandler != null) tempHandler(this,
                                                 new DialogResultEventArgs(false));
        }

        private void CompleteOK()
        {
            var tempHandler = Completed;
            if (tempHandler != null) tempHandler(this,
                                                 new DialogResultEventArgs(true));
        }

        /// <summary>
        /// Opens the binding wizard over the current license; nothing changes unless the wizard
        /// reports it is done.
        /// </summary>
        private void EditBindingsConfiguration()
        {
            var editor = new ExtensionLicenseBindingConfigurationEditor();
            var scopes = getScopes != null ? getScopes() : new ScopeDto[0];

            ExtensionLicense.BindingWizard.ExtensionWizardContext context;
            // The editor fills context through the out parameter; the completion callback below
            // reads that captured variable afterwards.
            var view = editor.GetEditView(License.BindingConfiguration, License.Configuration, License.BindingId,
                                          License.LicenseType, License.BindingVersion, SelectedScopeId, scopes, out context);
            Scout.Infrastructure.Client.Wizards.Wizard.Show(view,
                                       editor.GetTitle(), isDone =>
                                       {
                                           // Only an explicit true counts, so a false or null
                                           // outcome leaves the license untouched.
                                           if (isDone == true && context != null)
                                           {
                                               License.BindingConfiguration = context.BindingConfiguration;
                                               if (licensePreview != null && context.BindingConfiguration != null)
                                               {
                                                   // A missing set counts as zero: Units null gives an
                                                   // empty set, so UnitCount becomes 0.
                                                   licensePreview.UnitCount = (context.BindingConfiguration.Units ?? new ReadOnlySet<int>()).Count;
                                                   licensePreview.EmployeeCount = (context.BindingConfiguration.Employees ?? new ReadOnlySet<int>()).Count;
                                               }
                                           }
                                       }, true);
        }

        /// <summary>
        /// License is checked first so the status reads cannot dereference null; editing also
        /// requires neither the license nor the binding to be disabled, and the preview to allow
        /// binding.
        /// </summary>
        private bool BindingConfigurationCanExecute()
        {
            var preview = licensePreview;
            return License != null && License.LicenseStatus.StatusId != LicensingStatusId.Disabled && License.BindingStatus.StatusId != LicensingStatusId.Disabled && preview != null && preview.CanBeBound;
        }

        private bool OkCanExecute()
        {
            return true;
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// Must be called to fill LicenseConfiguration; the constructor does not build it. Any
        /// failure goes to ExceptionPolicy instead of propagating.
        /// </summary>
        public void Refresh()
        {
            try
            {
                CreateConfigurationView();
                // The license or preview may have changed since the command was created, so the
                // binding button's enabled state is re-evaluated.
                BindingConfigurationCommand.RaiseCanExecuteChanged();
            }
            catch (Exception e)
            {
                ExceptionPolicy.Instance.HandleException(e);
            }
        }

        #endregion

        #region Private methods

        private System.Collections.Generic.IEnumerable<DialogButton> GetButtons()
        {
            var buttons = new[]
                      {
                          DialogButton.CreateOkButton(OkCommand, false),
                          DialogButton.CreateCancelButton(CancelCommand, false),
                      };

            return buttons;
        }

        /// <summary>
        /// Builds a fresh configuration view model each call, all sharing licensePreview.
        /// </summary>
        private void CreateConfigurationView()
        {
            var model = new LicenseConfigurationViewModel(licensePreview);
            var licenseConfigurationView = License != null ? CreateLicenseConfigView(License.LicenseType, model) : null;
            // An unknown license type or a null License returns early, keeping the previously
            // shown configuration view.
            if (licenseConfigurationView == null)
                return;

            LicenseConfiguration = licenseConfigurationView;
        }

        /// <summary>
        /// Maps the three core license type ids to their views; any other id gives null.
        /// </summary>
        private static FrameworkElement CreateLicenseConfigView(Guid licenseType, LicenseConfigurationViewModel model)
        {
            if (licenseType == CoreLicenseTypeId.BasicLicense)
            {
                return new BasicLicenseConfigurationView
                                  {
                                      Model = model
                                  };
            }

            if (licenseType == CoreLicenseTypeId.ExtensionsLicense)
            {
                return new ExtensionLicenseConfigurationView
                                  {
                                      Model = model
                                  };
            }

            if (licenseType == CoreLicenseTypeId.TerminalsLicense)
            {
                return new TerminalsLicenseConfigurationView
                                  {
                                      Model = model
                                  };
            }

            return null;
        }

        #endregion
    }
}
