namespace AddManyTerminalsDialogs
{
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Dialog;
    using Scout.Plugins.Core.Client.Manager;
    using Scout.Plugins.Core.Client.Manager.Scopes;
    using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model;
    using Scout.Plugins.Core.Client.Manager.Licensing.Models;
    using Scout.Plugins.Core.Client.TimeZone;
    using Scout.Plugins.Core.ObjectOperations;
    using Scout.Plugins.Core.Scopes;
    using Scout.Plugins.Core.Terminals;
    using Scout.Plugins.Core.Units;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Dialog for adding many terminals, in simple or extended mode.
    /// </summary>
    internal sealed class AddManyTerminalsDialogViewModel : ViewModelBase, Scout.Infrastructure.Client.Dialog.IDialog
    {
        /// <summary>
        /// Provides the available scopes.
        /// </summary>
        private readonly System.Func<Scout.Plugins.Core.Scopes.ScopeDto[]> scopesProvider = null;

        /// <summary>
        /// The available unit types.
        /// </summary>
        private readonly System.Collections.Generic.IReadOnlyList<Scout.Plugins.Core.Units.UnitTypeDto> unitTypes = null;

        /// <summary>
        /// The scope id.
        /// </summary>
        private readonly int scopeId = 0;

        /// <summary>
        /// The owner id.
        /// </summary>
        private readonly int ownerId = 0;

        /// <summary>
        /// Whether the extended mode is allowed.
        /// </summary>
        private readonly bool isExtendedModeAllowed = false;

        /// <summary>
        /// The terminal count that makes the extended mode available.
        /// </summary>
        private readonly System.Nullable<int> maxTerminalsCount;

        /// <summary>
        /// The current scope.
        /// </summary>
        private readonly Scout.Plugins.Core.Client.Manager.Scopes.IScopeInfo scopeInfo;

        /// <summary>
        /// The time zones.
        /// </summary>
        private readonly Scout.Plugins.Core.Client.TimeZone.OlsonTimeZoneViewModel[] timeZones;

        /// <summary>
        /// Whether terminals are being created.
        /// </summary>
        private bool isCreating = false;

        /// <summary>
        /// Whether the extended mode is enabled.
        /// </summary>
        private bool isExtendedModeEnabled = false;

        /// <summary>
        /// The main view.
        /// </summary>
        private System.Windows.FrameworkElement mainView = null;

        /// <summary>
        /// The model of the current view.
        /// </summary>
        private Scout.Infrastructure.Client.ViewModelBase activeModel = null;

        /// <summary>
        /// The OK command.
        /// </summary>
        private Scout.Infrastructure.Client.Commands.DelegateCommand okCommand;

        /// <summary>
        /// The cancel command.
        /// </summary>
        private Scout.Infrastructure.Client.Commands.DelegateCommand cancelCommand;

        /// <summary>
        /// The enable extended mode command.
        /// </summary>
        private Scout.Infrastructure.Client.Commands.DelegateCommand enableExtendedModeCommand;

        /// <summary>
        /// The header settings.
        /// </summary>
        private readonly Scout.Infrastructure.Client.Dialog.DialogHeaderSettings headerSettings;

        /// <summary>
        /// The footer settings.
        /// </summary>
        private readonly Scout.Infrastructure.Client.Dialog.DialogFooterSettings footerSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddManyTerminalsDialogViewModel" /> class.
        /// </summary>
        /// <param name="scopesProvider">Provides the available scopes.</param>
        /// <param name="unitTypes">The available unit types.</param>
        /// <param name="scopeId">The scope id.</param>
        /// <param name="ownerId">The owner id.</param>
        /// <param name="isExtendedModeAllowed">Whether the extended mode is allowed.</param>
        /// <param name="maxTerminalsCount">The terminal count that makes the extended mode available.</param>
        /// <param name="scopeInfo">The current scope.</param>
        /// <param name="timeZones">The time zones.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AddManyTerminalsDialogViewModel(
            System.Func<Scout.Plugins.Core.Scopes.ScopeDto[]> scopesProvider,
            System.Collections.Generic.IReadOnlyList<Scout.Plugins.Core.Units.UnitTypeDto> unitTypes,
            System.Int32 scopeId,
            System.Int32 ownerId,
            System.Boolean isExtendedModeAllowed,
            System.Nullable<System.Int32> maxTerminalsCount,
            Scout.Plugins.Core.Client.Manager.Scopes.IScopeInfo scopeInfo,
            Scout.Plugins.Core.Client.TimeZone.OlsonTimeZoneViewModel[] timeZones)
        {
            this.scopesProvider = scopesProvider;
            this.unitTypes = unitTypes;
            this.scopeId = scopeId;
            this.ownerId = ownerId;
            this.isExtendedModeAllowed = isExtendedModeAllowed;
            this.maxTerminalsCount = maxTerminalsCount;
            this.scopeInfo = scopeInfo;
            this.timeZones = timeZones;
            // The dialog is marked busy during setup. It is cleared at the end only if setup
            // finishes.
            IsBusy = true;
            // Without a current session, the constructor returns before the commands, header,
            // footer and view are created. In that case those members stay null and the dialog
            // stays busy.
            if (Scout.Infrastructure.Client.ScoutServerConnection.Instance.CurrentSession is null)
            {
                return;
            }
            SetOkCommand(new Scout.Infrastructure.Client.Commands.DelegateCommand(CreateTerminals, CanCreateTerminals));
            SetCancelCommand(new Scout.Infrastructure.Client.Commands.DelegateCommand(Cancel));
            EnableExtendedModeCommand = new Scout.Infrastructure.Client.Commands.DelegateCommand(EnableExtendedMode);
            // The session is checked again before the header and footer are built. Returning here
            // leaves the commands set but no view.
            if (Scout.Infrastructure.Client.ScoutServerConnection.Instance.CurrentSession is null)
            {
                return;
            }
            headerSettings = new Scout.Infrastructure.Client.Dialog.DialogHeaderSettings(Scout.Plugins.Core.Client.Manager.Properties.Resources.UnitsViewModel_AddTerminalsTitle);
            footerSettings = new Scout.Infrastructure.Client.Dialog.DialogFooterSettings(new Scout.Infrastructure.Client.Dialog.DialogButton[] { Scout.Infrastructure.Client.Dialog.DialogButton.CreateOkButton(GetOkCommand(), false), Scout.Infrastructure.Client.Dialog.DialogButton.CreateCancelButton(GetCancelCommand(), false) });
            // The simple model receives only the scope provider, scope, owner and mode permission.
            AddTerminalsViewModel model = new AddTerminalsViewModel(scopesProvider, scopeId, ownerId, isExtendedModeAllowed);
            MainView = new Scout.Plugins.Core.Client.Manager.Terminals.SimpleAddEditTerminal.SimpleAddManyTerminalsView(){Model = model};
            activeModel = model;
            // The initial validity is copied here because the handler fires only on later changes.
            IsValid = activeModel.IsValid;
            // The subscription is made after activeModel is set, so the handler always reads the
            // model it was attached to.
            model.AddChangedHandler(OnModelValidityChanged);
            IsBusy = false;
        }

        /// <summary>
        /// Takes over the validity of the current model.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnModelValidityChanged(
            System.Object sender,
            System.EventArgs e)
        {
            // With no active model, validity falls back to false. The OK command is told to
            // re-query CanCreateTerminals so the button state follows the model.
            IsValid = activeModel?.IsValid ?? false;
            GetOkCommand().RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is extended mode enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is extended mode enabled]; otherwise, <c>false</c>.
        /// </value>
        public System.Boolean IsExtendedModeEnabled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isExtendedModeEnabled;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isExtendedModeEnabled = value;
                // Changing the mode notifies two dependent properties, whose names come from the
                // resource table, so their bindings re-read.
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(8656));
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(8702));
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is extended mode button visible].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is extended mode button visible]; otherwise, <c>false</c>.
        /// </value>
        public System.Boolean IsExtendedModeButtonVisible
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Once extended mode is on, the button is hidden. Otherwise it is shown when
                // extended mode is allowed. Failing that, it is shown only if a terminal count is
                // known and greater than one. For example, a null count hides it, 1 hides it, and
                // 5 shows it.
                if (IsExtendedModeEnabled)
                {
                    return false;
                }
                if (isExtendedModeAllowed)
                {
                    return true;
                }
                if (maxTerminalsCount is null)
                {
                    return false;
                }
                return maxTerminalsCount > 1;
            }
        }

        /// <summary>
        /// Gets or sets the main view.
        /// </summary>
        /// <value>
        /// The main view.
        /// </value>
        public System.Windows.FrameworkElement MainView
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return mainView;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                mainView = value;
                // The view is replaced as a whole when the mode switches. Bindings learn of the
                // new element through this notification.
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(8760));
            }
        }

        /// <summary>
        /// Gets the OK command.
        /// </summary>
        /// <returns>
        /// The OK command.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Scout.Infrastructure.Client.Commands.DelegateCommand GetOkCommand()
        {
            return okCommand;
        }

        /// <summary>
        /// Sets the OK command.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetOkCommand(Scout.Infrastructure.Client.Commands.DelegateCommand command)
        {
            okCommand = command;
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <returns>
        /// The cancel command.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Scout.Infrastructure.Client.Commands.DelegateCommand GetCancelCommand()
        {
            return cancelCommand;
        }

        /// <summary>
        /// Sets the cancel command.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCancelCommand(Scout.Infrastructure.Client.Commands.DelegateCommand command)
        {
            cancelCommand = command;
        }

        /// <summary>
        /// Gets or sets the enable extended mode command.
        /// </summary>
        /// <value>
        /// The enable extended mode command.
        /// </value>
        public Scout.Infrastructure.Client.Commands.DelegateCommand EnableExtendedModeCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return enableExtendedModeCommand;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set
            {
                enableExtendedModeCommand = value;
            }
        }

        /// <summary>
        /// Closes the dialog without a result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Cancel()
        {
            // Cancelling completes the dialog with a negative result. No terminals are created.
            Completed?.Invoke(this, new Scout.Infrastructure.Client.Dialog.DialogResultEventArgs(false));
        }

        /// <summary>
        /// Determines whether the terminals can be created.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanCreateTerminals()
        {
            return IsValid;
        }

        /// <summary>
        /// Creates the terminals with the current model.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void CreateTerminals()
        {
            // CreateTerminals is async void and can be invoked again while an earlier call is
            // still awaiting. This flag makes a second invocation return at once instead of
            // creating the terminals twice.
            if (isCreating)
            {
                return;
            }
            isCreating = true;
            IsBusy = true;
            Scout.Plugins.Core.ObjectOperations.ObjectOperationResponse response;
            // The model is chosen by the mode flag, not by the model's runtime type. The flag and
            // activeModel must change together.
            if (IsExtendedModeEnabled)
            {
                if (!(activeModel is ExtendedAddManyTerminals.ExtendedAddManyTerminalsViewModel extendedModel))
                {
                    return;
                }
                response = await extendedModel.CreateTerminalsAsync();
            }
            else
            {
                if (!(activeModel is AddTerminalsViewModel simpleModel))
                {
                    return;
                }
                response = await simpleModel.CreateTerminalsAsync();
            }
            IsBusy = false;
            isCreating = false;
            // A null response counts as a failure, just like a false result, and leads to the
            // alert below.
            if (response?.Result == true)
            {
                // Only success closes the dialog, with a positive result. On failure the dialog
                // stays open so the input can be corrected.
                Completed?.Invoke(this, new Scout.Infrastructure.Client.Dialog.DialogResultEventArgs(true));
                return;
            }
            string errorText = response?.ErrorText;
            // If the response carries no error text, whether null or empty, a generic message from
            // the resource table is shown instead.
            Scout.Infrastructure.Client.Dialog.DialogHelper.ShowAlertMessage(!string.IsNullOrEmpty(errorText) ? errorText : StringTable.StringLookup.GetResourceString(126220), null);
        }

        /// <summary>
        /// Loads the licenses and gateway ports and switches to the extended mode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void EnableExtendedMode()
        {
            // Extended mode can only be entered from the simple model. A second invocation after
            // the switch finds the extended model and does nothing.
            if (!(activeModel is AddTerminalsViewModel simpleModel))
            {
                return;
            }
            IsBusy = true;
            // The simple model is detached before the swap. Otherwise later changes in the
            // discarded model would keep overwriting IsValid while the extended model is active.
            simpleModel.RemoveChangedHandler(OnModelValidityChanged);
            // The terminal licence request starts before the scope walk so that it runs alongside
            // the extension licence and gateway port requests. All three are awaited together
            // below.
            System.Threading.Tasks.Task<Scout.Plugins.Core.Client.Manager.Licensing.Models.TerminalLicense[]> terminalLicensesTask = AsyncHelpers.LicenseService.GetInstance().GetTerminalLicenses();
            System.Collections.Generic.List<System.Int32> companyIds = new System.Collections.Generic.List<System.Int32>();
            System.Collections.Generic.Dictionary<System.Int32, System.String> companyNames = new System.Collections.Generic.Dictionary<System.Int32, System.String>();
            Scout.Plugins.Core.Client.Manager.Scopes.IScopeInfo scope = scopeInfo;
            // This walks from the current scope up through its parents until there is no parent.
            // Only portal company scopes that have a company id count. If two portal companies lie
            // above the current scope, two ids and two names are collected. If there are none, the
            // licence request is still sent, with an empty id array.
            while (!(scope is null))
            {
                if (scope.IsPortalCompany && scope.CompanyId != null)
                {
                    // The ids sent to the licence service are company ids, but the name map below
                    // is keyed by scope id. The two collections use different keys.
                    companyIds.Add(scope.CompanyId.Value);
                    companyNames[scope.Id] = scope.Name;
                }
                scope = scope.GetParentScopeInfo();
            }
            System.Threading.Tasks.Task<Scout.Plugins.Core.Client.Manager.Licensing.Models.ExtensionLicense[]> extensionLicensesTask = AsyncHelpers.LicenseService.GetInstance().GetCompanyExtensionLicenses(new Scout.Plugins.Core.ObjectOperations.ObjectIdsRequest(companyIds.ToArray()));
            System.Threading.Tasks.Task<System.Collections.ObjectModel.ReadOnlyCollection<Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model.GatewayPort>> gatewayPortsTask = Scout.Plugins.Core.Client.Manager.Gateways2.P2GatewaysModel.Instance.GetTerminalGatewayPorts();
            // The Result properties are read only after all three tasks have completed, so reading
            // them below does not block.
            await System.Threading.Tasks.Task.WhenAll(terminalLicensesTask, extensionLicensesTask, gatewayPortsTask);
            // The gateway port collection may be null; in that case null is passed on instead of
            // an array. Unit types, time zones and the licence data reach only the extended model;
            // the simple model never receives them.
            ExtendedAddManyTerminals.ExtendedAddManyTerminalsViewModel extendedModel = new ExtendedAddManyTerminals.ExtendedAddManyTerminalsViewModel(scopesProvider, unitTypes, scopeId, ownerId, isExtendedModeAllowed, maxTerminalsCount, timeZones, terminalLicensesTask.Result, extensionLicensesTask.Result, companyNames, gatewayPortsTask.Result?.ToArray());
            MainView = new Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals.ExtendedAddManyTerminalsView(){Model = extendedModel};
            activeModel = extendedModel;
            // The extended model reports validity through a different subscription method than the
            // simple model, but both use the same handler.
            extendedModel.AddValidityChanged(OnModelValidityChanged);
            IsBusy = false;
            // The flag is set last, after activeModel has been replaced. CreateTerminals and the
            // Get methods choose the model type from this flag, so they see a matching model. The
            // setter also raises change notifications, which hides the extended mode button.
            IsExtendedModeEnabled = true;
        }

        /// <summary>
        /// Gets the terminals of the current model.
        /// </summary>
        /// <returns>
        /// The terminals, or null.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Scout.Plugins.Core.Terminals.TerminalDto[] GetTerminals()
        {
            // Each mode reads from its own model type. If activeModel does not match the current
            // mode, null is returned instead of data from the other model.
            if (!IsExtendedModeEnabled)
            {
                if (!(activeModel is AddTerminalsViewModel simpleModel))
                {
                    return null;
                }
                return simpleModel.Terminals;
            }
            if (!(activeModel is ExtendedAddManyTerminals.ExtendedAddManyTerminalsViewModel extendedModel))
            {
                return null;
            }
            return extendedModel.Terminals;
        }

        /// <summary>
        /// Gets the units of the current model.
        /// </summary>
        /// <returns>
        /// The units, or null.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Scout.Plugins.Core.Units.UnitDto[] GetUnits()
        {
            // The same rules apply as for the terminals. Units come from whichever model matches
            // the current mode.
            if (!IsExtendedModeEnabled)
            {
                if (!(activeModel is AddTerminalsViewModel simpleModel))
                {
                    return null;
                }
                return simpleModel.Units;
            }
            if (!(activeModel is ExtendedAddManyTerminals.ExtendedAddManyTerminalsViewModel extendedModel))
            {
                return null;
            }
            return extendedModel.Units;
        }

        /// <summary>
        /// Gets the scopes assignment of the current model.
        /// </summary>
        /// <returns>
        /// The scopes assignment, or null.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Scout.Plugins.Core.Scopes.ObjectScopesAssignment GetObjectScopesAssignment()
        {
            if (!IsExtendedModeEnabled)
            {
                if (!(activeModel is AddTerminalsViewModel simpleModel))
                {
                    return null;
                }
                // The simple model builds the scopes assignment on every call, while the extended
                // model provides its own. Either way, the result reflects the model's current
                // input.
                return simpleModel.BuildScopesAssignment();
            }
            if (!(activeModel is ExtendedAddManyTerminals.ExtendedAddManyTerminalsViewModel extendedModel))
            {
                return null;
            }
            return extendedModel.GetObjectScopesAssignment();
        }

        /// <summary>
        /// Occurs when the dialog is completed.
        /// </summary>
        public event System.EventHandler<Scout.Infrastructure.Client.Dialog.DialogResultEventArgs> Completed;

        /// <summary>
        /// Gets the header settings.
        /// </summary>
        /// <value>
        /// The header settings.
        /// </value>
        public Scout.Infrastructure.Client.Dialog.DialogHeaderSettings HeaderSettings
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return headerSettings;
            }
        }

        /// <summary>
        /// Gets the footer settings.
        /// </summary>
        /// <value>
        /// The footer settings.
        /// </value>
        public Scout.Infrastructure.Client.Dialog.DialogFooterSettings FooterSettings
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return footerSettings;
            }
        }
    }
}
