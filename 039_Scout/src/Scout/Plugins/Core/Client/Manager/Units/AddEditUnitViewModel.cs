/*
 * Runs a dialog for adding or editing a unit. It opens with a simple editor and can swap in an
 * extended editor on request. The constructor builds the simple view and view model.
 * EnableExtendedMode loads licenses, bindings and gateway ports, then replaces both the view and
 * the view model and moves the validation subscription to the new view model. The current view
 * model's validity drives the OK command through CanSubmit. Submit saves through whichever editor
 * is active and raises Completed with true only when the save succeeds. Cancel raises Completed
 * with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AsyncHelpers;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model;
using Scout.Plugins.Core.Client.Manager.Gateways2;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit;
using Scout.Plugins.Core.Client.Manager.Units.SimpleAddEditUnit;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.UnitHistories;
using Scout.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Properties;
using UnitEditing;
using SimpleAddEditUnitViewModel = Scout.Plugins.Core.Client.Manager.Units.SimpleAddEditUnit.AddEditUnitViewModel;

namespace Scout.Plugins.Core.Client.Manager.Units
{
    internal sealed class AddEditUnitViewModel
        : Scout.Infrastructure.Client.ViewModelBase,
            IDialog
    {
        /// <summary>
        /// Passed through to both the simple and the extended view model, so each can query the
        /// user's scopes itself.
        /// </summary>
        private readonly Func<Scout.Plugins.Core.Scopes.ScopeDto[]> getUserScopesServiceCall;
        private readonly IReadOnlyList<UnitTypeDto> allUnitTypes;
        private readonly int[] allowedUnitAdministratorIds;
        private readonly OlsonTimeZoneViewModel[] timeZones;
        /// <summary>
        /// Handed to both editors; in extended mode its UnitId also limits the binding lookup to
        /// this unit.
        /// </summary>
        private readonly UnitDto originalUnit;
        private readonly int? objectTypeId;
        private readonly int licenseObjectTypeId;
        private readonly IScopeInfo topScopeInfo;
        private readonly bool isExtendedAccessRights;
        private readonly int? ownTerminalId;
        private readonly bool isAddUnit;
        private readonly DelegateCommand submitCommand;
        private readonly DelegateCommand cancelCommand;
        /// <summary>
        /// Set while a save is being awaited, so a second Submit, for example from a double click,
        /// returns at once instead of starting another save.
        /// </summary>
        private bool isInEditProcess;
        private bool isExtendedModeEnabled;
        private FrameworkElement mainView;
        /// <summary>
        /// Holds either the simple or the extended view model. IsExtendedModeEnabled decides which
        /// type the save and getter methods cast it to.
        /// </summary>
        private ViewModelBase mainViewModel;

        public AddEditUnitViewModel(
            Func<Scout.Plugins.Core.Scopes.ScopeDto[]> getUserScopesServiceCall,
            int[] allowedUnitAdministratorIds,
            UnitDto originalUnit,
            IReadOnlyList<UnitTypeDto> allUnitTypes,
            IReadOnlyList<UnitHistoryItemDto> histories,
            OlsonTimeZoneViewModel[] timeZones,
            int? ownTerminalId,
            int licenseObjectTypeId,
            IScopeInfo topScopeInfo,
            int? objectTypeId,
            bool isExtendedAccessRights,
            bool isAddUnit)
        {
            this.getUserScopesServiceCall = getUserScopesServiceCall;
            this.allowedUnitAdministratorIds = allowedUnitAdministratorIds;
            this.originalUnit = originalUnit;
            this.allUnitTypes = allUnitTypes;
            this.timeZones = timeZones;
            this.isAddUnit = isAddUnit;
            this.ownTerminalId = ownTerminalId;
            this.objectTypeId = objectTypeId;
            this.topScopeInfo = topScopeInfo;
            this.licenseObjectTypeId = licenseObjectTypeId;
            this.isExtendedAccessRights = isExtendedAccessRights;

            // If there is no current session, the constructor stops after this line. The dialog
            // then stays busy, and the commands, header, footer and view are never created.
            this.IsBusy = true;
            if (ScoutServerConnection.Instance.CurrentSession == null)
                return;

            // CanSubmit only reads IsValid, so whether OK is enabled follows the validity copied
            // from the current view model.
            this.submitCommand = new DelegateCommand(this.Submit, this.CanSubmit);
            this.cancelCommand = new DelegateCommand(this.Cancel);
            this.EnableExtendedModeCommand = new DelegateCommand(this.EnableExtendedMode);

            var title = isAddUnit
                ? Scout.Plugins.Core.Client.Manager.Properties.Resources.UnitsViewModel_AddUnitTitle
                : Scout.Plugins.Core.Client.Manager.Properties.Resources.UnitsViewModel_EditUnitTitle;
            this.HeaderSettings = new DialogHeaderSettings(title);
            // The footer buttons reuse the same command instances that GetOkCommand and
            // GetCancelCommand return, so those commands must exist first.
            this.FooterSettings = new DialogFooterSettings(
                new[]
                    {
                        DialogButton.CreateOkButton(this.GetOkCommand(), false),
                        DialogButton.CreateCancelButton(this.GetCancelCommand(), false)
                    });
            // Histories are passed only to the simple editor; the extended editor built later does
            // not receive them.
            var viewModel = new SimpleAddEditUnitViewModel(
                getUserScopesServiceCall,
                allowedUnitAdministratorIds,
                timeZones,
                originalUnit,
                allUnitTypes,
                histories,
                ownTerminalId,
                licenseObjectTypeId,
                isAddUnit);
            this.MainView = new SimpleAddEditUnitView
                                {
                                    Model = viewModel
                                };
            this.mainViewModel = viewModel;
            // Copies the starting validity so the OK button is correct before any change
            // notification arrives.
            this.IsValid = this.mainViewModel.IsValid;

            viewModel.AddChanged(this.ViewModelOnValidationResultChanged);

            this.IsBusy = false;
        }

        /// <summary>
        /// Re-reads validity from whichever view model is current, treating a missing one as
        /// invalid. It then asks the OK command to re-evaluate CanSubmit so the button state
        /// follows.
        /// </summary>
        private void ViewModelOnValidationResultChanged(object sender, EventArgs e)
        {
            this.IsValid = this.mainViewModel?.IsValid ?? false;
            this.GetOkCommand()?.RaiseCanExecuteChanged();
        }

        public bool IsExtendedModeEnabled
        {
            get { return this.isExtendedModeEnabled; }
            // Both notifications are needed because the button's visibility depends on this flag.
            set
            {
                this.isExtendedModeEnabled = value;
                this.RaisePropertyChanged(
                    nameof(this.IsExtendedModeEnabled));
                this.RaisePropertyChanged(
                    nameof(this.IsExtendedModeButtonVisible));
            }
        }

        public bool IsExtendedModeButtonVisible
        {
            get
            {
                // For example, a null objectTypeId makes the comparison false, so the button shows
                // only with extended access rights. An objectTypeId of 2 shows it even without
                // those rights. Once extended mode is on, the button is hidden either way.
                return !this.IsExtendedModeEnabled && (this.isExtendedAccessRights || this.objectTypeId > 1);
            }
        }

        public FrameworkElement MainView
        {
            get
            {
                return this.mainView;
            }

            set
            {
                this.mainView = value;
                this.RaisePropertyChanged(nameof(this.MainView));
            }
        }

        public DelegateCommand GetOkCommand()
        {
            return this.submitCommand;
        }

        public DelegateCommand GetCancelCommand()
        {
            return this.cancelCommand;
        }

        public DelegateCommand EnableExtendedModeCommand { get; private set; }

        /// <summary>
        /// Async void, so exceptions from a save are not returned to the caller. The busy and edit
        /// flags are reset only on the normal path.
        /// </summary>
        private async void Submit()
        {
            if (this.isInEditProcess)
                return;

            this.isInEditProcess = true;
            this.IsBusy = true;

            ObjectOperationResponse response;
            // Chooses the save path by mode. The mode flag is set only after the extended view
            // model is installed, so the cast matches the mode.
            if (this.IsExtendedModeEnabled)
            {
                var viewModel = this.mainViewModel as UnitEditViewModel;
                if (viewModel == null)
                    return;

                response = await viewModel.SaveAsync();
            }
            else
            {
                var viewModel = this.mainViewModel as SimpleAddEditUnitViewModel;
                if (viewModel == null)
                    return;

                response = await viewModel.SaveAsync();
            }

            this.IsBusy = false;
            this.isInEditProcess = false;

            // A null response or a false result falls through to the alert. The response's error
            // text is shown when present, otherwise the generic edit error resource.
            if (response?.Result == true)
            {
                this.Completed?.Invoke(this, new DialogResultEventArgs(true));
                return;
            }

            var errorText = response?.ErrorText;
            DialogHelper.ShowAlertMessage(!string.IsNullOrEmpty(errorText) ? errorText : Scout.Plugins.Core.Client.Manager.Properties.Resources.EditUnitViewModel_EditUnitError);
        }

        /// <summary>
        /// Works only from simple mode; once the extended view model is installed, the cast fails
        /// and later calls return immediately.
        /// </summary>
        private async void EnableExtendedMode()
        {
            var simpleAddUnitViewModel = this.mainViewModel as SimpleAddEditUnitViewModel;
            if (simpleAddUnitViewModel == null)
            {
                return;
            }

            this.IsBusy = true;
            // Unsubscribes first so the discarded simple editor can no longer change the dialog's
            // validity.
            simpleAddUnitViewModel.RemoveChanged(this.ViewModelOnValidationResultChanged);

            var companyIds = new List<int>();
            var portalCompanyNames = new Dictionary<int, string>();
            // Walks from the top scope up through its parents, collecting portal companies that
            // have a company id. Names are keyed by scope Id, not company id. For example, a top
            // scope that is a portal company with CompanyId 5, under a non-portal parent, yields
            // companyIds [5] and one name entry.
            for (var scopeInfo = this.topScopeInfo; scopeInfo != null; scopeInfo = scopeInfo.GetParentScopeInfo())
            {
                if (scopeInfo.IsPortalCompany && scopeInfo.CompanyId.HasValue)
                {
                    companyIds.Add(scopeInfo.CompanyId.Value);
                    portalCompanyNames[scopeInfo.Id] = scopeInfo.Name;
                }
            }

            var extensionLicensesTask = LicenseService.GetInstance().GetCompanyExtensionLicenses(new ObjectIdsRequest(companyIds.ToArray()));
            await extensionLicensesTask;

            // Null license entries are skipped, and a null result gives an empty binding request.
            var bindingIds = new List<Guid>();
            if (extensionLicensesTask.Result != null)
            {
                foreach (var license in extensionLicensesTask.Result)
                {
                    if (license != null)
                        bindingIds.Add(license.BindingId);
                }
            }

            var bindingsTask = LicenseService.GetInstance().GetBindingsWithUnit(new ObjectGuidsRequest(bindingIds.ToArray()), this.originalUnit.UnitId);
            var terminalLicensesTask = LicenseService.GetInstance().GetTerminalLicenses();
            var gatewayPortsTask = P2GatewaysModel.Instance.GetTerminalGatewayPorts();
            // The three lookups run concurrently, and all must finish before the extended view
            // model is built from their results.
            await Task.WhenAll(terminalLicensesTask, gatewayPortsTask, bindingsTask);

            // Field validation schemas are taken from the simple editor so the extended editor
            // validates with the same rules.
            var viewModel = new UnitEditViewModel(
                this.getUserScopesServiceCall,
                this.allowedUnitAdministratorIds,
                this.originalUnit,
                this.allUnitTypes,
                this.isExtendedAccessRights,
                this.objectTypeId,
                this.isAddUnit,
                this.ownTerminalId,
                this.licenseObjectTypeId,
                this.timeZones,
                terminalLicensesTask.Result,
                extensionLicensesTask.Result,
                bindingsTask.Result,
                portalCompanyNames,
                gatewayPortsTask.Result?.ToArray(),
                simpleAddUnitViewModel.GetFieldValidationSchemas());

            this.MainView = new ExtendedEditUnitView
                                {
                                    Model = viewModel
                                };
            
            this.mainViewModel = viewModel;
            // Evaluates the new editor's validity right away, before subscribing to its changes,
            // so OK reflects the swap.
            this.ViewModelOnValidationResultChanged(null, null);
            viewModel.AddChanged(this.ViewModelOnValidationResultChanged);

            this.IsBusy = false;
            // Set last, after the view model swap, so saves and getters switch to the extended
            // editor only once it is in place; this also hides the extended mode button.
            this.IsExtendedModeEnabled = true;
        }

        private void Cancel()
        {
            this.Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        private bool CanSubmit()
        {
            return this.IsValid;
        }

        /// <summary>
        /// Like GetUnit and GetCustomData, this delegates by mode and returns null when the current
        /// view model is not of the expected type.
        /// </summary>
        public ObjectScopesAssignment GetObjectScopesAssignment()
        {
            if (this.IsExtendedModeEnabled)
                return (this.mainViewModel as UnitEditViewModel)?.GetScopesAssignment();
            
            return (this.mainViewModel as SimpleAddEditUnitViewModel)?.GetScopesAssignment();
        }

        public UnitDto GetUnit()
        {
            if (this.IsExtendedModeEnabled)
                return (this.mainViewModel as UnitEditViewModel)?.GetUnit();

            return (this.mainViewModel as SimpleAddEditUnitViewModel)?.GetUnit();
        }

        public CustomData[] GetCustomData()
        {
            if (this.IsExtendedModeEnabled)
                return (this.mainViewModel as UnitEditViewModel)?.GetCustomDataForSave();

            return (this.mainViewModel as SimpleAddEditUnitViewModel)?.GetCustomDataForSave();
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; }

        public DialogFooterSettings FooterSettings { get; }
    }
}
