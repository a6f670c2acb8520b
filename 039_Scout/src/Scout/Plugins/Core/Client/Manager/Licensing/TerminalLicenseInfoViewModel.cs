/*
 * Backs a dialog that shows one license, lets the user edit its terminal binding through a wizard,
 * and closes with OK or Cancel. The OK and Cancel commands raise Completed with true or false. The
 * binding command opens either the terminals wizard or the basic wizard, depending on the license
 * type. When that wizard finishes, the new binding configuration is written back to License and
 * the preview's terminal count is updated. Refresh builds the type-specific configuration view and
 * re-queries whether the binding command is enabled.
 */
#region using

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Scout.CoreLicenses.Infrastructure;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Devices;
using Scout.Licensing.Client;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense;
using Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense.BindingWizard;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense;
using Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense.BindingWizard;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Scopes;
using TerminalsWizards;

#endregion

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
	/// <summary>
	/// Implements IDialog, so the host listens for Completed and uses HeaderSettings and
	/// FooterSettings to build the dialog frame.
	/// </summary>
	public class TerminalLicenseInfoViewModel : ViewModelBase, IDialog
	{
	    #region fields

	    private readonly Guid _bindingId;
	    /// <summary>
	    /// Plain field with no change notification; it is read only when a wizard opens and is
	    /// passed to it as the selected scope.
	    /// </summary>
	    private int _selectedScopeId;
	    private LicenseViewModel _license;
		private FrameworkElement _licenseConfiguration;
		private FrameworkElement _bindingConfigurationView;
		private readonly ScopeDto[] _scopesRequiredById;
		private readonly TerminalLicensePreviewViewModel _licensePreview;

		#endregion //fields

		#region ctor

		public TerminalLicenseInfoViewModel(Guid bindingId, TerminalLicensePreviewViewModel licensePreview, LicenseViewModel license, ScopeDto[] scopes)
		{
		    _scopesRequiredById = scopes;
		    License = license;
			// OkCommand and CancelCommand must exist before GetDefinedbottomPanelButtons runs on
			// the footer line, because the buttons capture these command instances; if the order
			// were swapped, the buttons would receive null.
			OkCommand = new DelegateCommand(OkExecute, CanOkExecute);
			CancelCommand = new DelegateCommand(CancelExecute);
			HeaderSettings = new DialogHeaderSettings(Resources.LicenseShowView_Title);
			FooterSettings = new DialogFooterSettings(GetDefinedbottomPanelButtons());
			BindingConfigurationCommand = new DelegateCommand(BindingConfigurationExecute, CanBindingConfigurationExecute);

			_licensePreview = licensePreview;
			_bindingId = bindingId;
		}
		#endregion //ctor

		#region properties

        public int SelectedScopeId
        {
            get { return _selectedScopeId; }
            set { _selectedScopeId = value; }
        }

        public LicenseViewModel License
		{
			get { return _license; }
			set
			{
				_license = value;
				RaisePropertyChanged(() => License);
			}
		}

		public FrameworkElement LicenseConfiguration
		{
			get { return _licenseConfiguration; }
			set
			{
				_licenseConfiguration = value;
				RaisePropertyChanged(() => LicenseConfiguration);
			}
		}

		public FrameworkElement BindingConfigurationView
		{
			get { return _bindingConfigurationView; }
			set
			{
				_bindingConfigurationView = value;
				RaisePropertyChanged(() => BindingConfigurationView);
			}
		}

		#endregion //properties

		#region execute

	    private void CancelExecute()
		{
			var handler = Completed;
			if (handler != null) handler(this, new DialogResultEventArgs(false));
		}

		private void OkExecute()
		{
			var handler = Completed;
			if (handler != null) handler(this, new DialogResultEventArgs(true));
		}

        private void BindingConfigurationExecute()
        {
            if (License.LicenseType == CoreLicenseTypeId.TerminalsLicense)
            {
                // The workflow factory fills this local through its out parameter, and the
                // completion lambda captures the variable, so the lambda reads the context the
                // wizard edited.
                TerminalsWizardContext context = null;
                var workflow = new TerminalsBindingEditor();

                // A null scope array becomes an empty one, so the wizard always receives an array.
                var scopeIds = _scopesRequiredById ?? new ScopeDto[0];
                Scout.Infrastructure.Client.Wizards.Wizard.Show(workflow.CreateWorkflow(License.BindingConfiguration, License.Configuration, License.BindingId, License.LicenseType, License.BindingVersion, SelectedScopeId, scopeIds, out context),
                            workflow.GetTitle(),
                            isDone =>
                            {
                                // The result is written back only when the wizard reports done and
                                // a context exists; a cancelled wizard leaves License untouched.
                                if ((isDone == true) && context != null)
                                {
                                    License.BindingConfiguration = context.BindingConfiguration;

                                    if (_licensePreview != null && context.BindingConfiguration != null)
                                    {
                                        // A null Terminals list counts as zero; for example, a
                                        // configuration with three DeviceIds sets TerminalCount to
                                        // 3.
                                        _licensePreview.TerminalCount = (context.BindingConfiguration.Terminals ?? new DeviceId[0]).Length;
                                    }
                                }
                            }, true);
            }

            // This check is independent of the terminals branch, so a type matching neither
            // branch, such as ExtensionsLicense, opens no wizard.
            if (License.LicenseType == CoreLicenseTypeId.BasicLicense)
            {
                BasicWizardContext context = null;
                var editor = new BasicBindingConfigurationEditor();
                var scopeIds = _scopesRequiredById ?? new ScopeDto[0];
                Scout.Infrastructure.Client.Wizards.Wizard.Show(editor.GetEditView(License.BindingConfiguration, License.Configuration, License.BindingId, License.LicenseType, License.BindingVersion, SelectedScopeId, scopeIds, out context),
                            editor.GetTitle(),
                            isDone =>
                            {
                                if ((isDone == true) && context != null)
                                {
                                    License.BindingConfiguration = context.BindingConfiguration;

                                    if (_licensePreview != null && context.BindingConfiguration != null)
                                    {
                                        _licensePreview.TerminalCount = (context.BindingConfiguration.Terminals ?? new DeviceId[0]).Length;
                                    }
                                }
                            }, true);
            }
        }
		#endregion //execute

		#region can execute
		private bool CanBindingConfigurationExecute()
		{
			var model = _licensePreview;

			// The command is enabled only when a license is present, neither its license status
			// nor its binding status is Disabled, and the preview exists and reports CanBeBound.
			return ((License != null) && (License.LicenseStatus.StatusId != LicensingStatusId.Disabled) && (License.BindingStatus.StatusId != LicensingStatusId.Disabled)
				&& (model != null) && model.CanBeBound);
		}

		private bool CanOkExecute()
        {
            return true;
        }

		#endregion //can execute

		#region methods

		/// <summary>
		/// Rebuilds the configuration view, then raises CanExecuteChanged so the binding button
		/// re-reads the license and preview state. Any exception goes to ExceptionPolicy instead of
		/// reaching the caller.
		/// </summary>
		public void Refresh()
		{
			try
			{
				UpdateLicenseConfiguration();
				BindingConfigurationCommand.RaiseCanExecuteChanged();
			}
			catch (Exception exception)
			{
				ExceptionPolicy.Instance.HandleException(exception);
			}
		}

		#endregion //methods

		#region IDialog

		public event EventHandler<DialogResultEventArgs> Completed;

		public DialogHeaderSettings HeaderSettings { get; private set; }

		public DialogFooterSettings FooterSettings { get; private set; }

		public DelegateCommand OkCommand { get; private set; }

		public DelegateCommand CancelCommand { get; private set; }

		public DelegateCommand BindingConfigurationCommand { get; private set; }

		#endregion //IDialog

		#region helper methods

		private IEnumerable<DialogButton> GetDefinedbottomPanelButtons()
		{
			return new DialogButton[]
			{
				DialogButton.CreateOkButton(OkCommand),
				DialogButton.CreateCancelButton(CancelCommand)
			};
		}

		private void UpdateLicenseConfiguration()
		{
			// A fresh configuration model wrapping the shared preview is created on each refresh.
			var model = new LicenseConfigurationViewModel(_licensePreview);

			var viewModel = (License != null) ? AddLicenseConfiguration(License.LicenseType, model) : null;
			// When License is null or its type has no view, the previous LicenseConfiguration is
			// kept unchanged.
			if (viewModel == null)
			{
				return;
			}
			LicenseConfiguration = viewModel;
		}
		
		/// <summary>
		/// Maps the basic, extensions and terminals license types to their configuration views,
		/// each bound to the given model; any other type yields null.
		/// </summary>
		private static FrameworkElement AddLicenseConfiguration(Guid licenseType, LicenseConfigurationViewModel model)
		{
			if (licenseType == CoreLicenseTypeId.BasicLicense)
			{
				return new BasicLicenseConfigurationView() { Model = model };
			}
			if (licenseType == CoreLicenseTypeId.ExtensionsLicense)
			{
				return new ExtensionLicenseConfigurationView() { Model = model };
			}
			if (licenseType == CoreLicenseTypeId.TerminalsLicense)
			{
				return new TerminalsLicenseConfigurationView() { Model = model };
			}

			return null;
		}

        #endregion //helper methods
	}
}
