/*
 * Drives a combined terminal-and-unit edit dialog: it builds one child view model per tab, passes
 * events between them and saves them all through SaveAsync. The tab view models talk back through
 * callbacks, which update the unit tab, refresh licenses and recompute the two validity flags
 * behind IsValid and ValidityChanged. SaveAsync runs in stages, each awaiting a set of
 * TaskCompletionSource or service tasks. First the terminal is created or updated, with the unit
 * created after it or updated alongside it. Then the terminal-unit link and scopes are saved, then
 * license bindings, then gateway port assignments. Errors from every stage go into one shared
 * text, and a failed save adjusts state so that a retry updates what was already saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AsyncHelpers;
using Scout.Plugins.Core.Client.Manager.Gateways;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model;
using Scout.Plugins.Core.Client.Manager.Gateways2;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using UnitEditing2;
using IScopeInfo = Scout.Plugins.Core.Client.Manager.Scopes.IScopeInfo;
using Manager = Scout.Plugins.Core.Client.Manager;

namespace ExtendedEdit
{
    /// <summary>
    /// Holds the tab view models and the validity state. When there is no server session, the tab
    /// fields stay null and every null-conditional member below reads false or null.
    /// </summary>
    internal sealed class ExtendedAddEditTerminalViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Chooses create or update for the terminal request in SaveAsync. It starts from the
        /// constructor argument and is cleared after a failed save that still stored the terminal.
        /// </summary>
        private bool isCreating;
        private TerminalEditViewModel terminalTabViewModel;
        private UnitViewModel2 unitTabViewModel;
        private TerminalLicensesTabViewModel terminalLicensesTabViewModel;
        private GatewaysTabViewModel gatewaysTabViewModel;
        private ExtensionLicensesTabViewModel extensionLicensesTabViewModel;
        /// <summary>
        /// Cached validity of the terminal tab. It is refreshed from the tab's IsValid in the
        /// constructor and in OnTerminalTabChanged.
        /// </summary>
        private bool isTerminalTabValid;
        /// <summary>
        /// Cached validity of the unit tab. It is refreshed in the constructor and whenever the
        /// unit tab raises its changed event.
        /// </summary>
        private bool isUnitTabValid;
        /// <summary>
        /// Kept for the unit licenses tab, both at construction and on each Refresh after the
        /// selected unit changes.
        /// </summary>
        private readonly IScopeInfo scopeInfo;

        #endregion

        /// <summary>
        /// Raised with null event args on every write to IsTerminalTabValid or IsUnitTabValid, even
        /// when the value does not change.
        /// </summary>
        public event EventHandler ValidityChanged;

        public ExtendedAddEditTerminalViewModel(Func<ScopeDto[]> getScopes, int[] scopeIds, UnitDto[] units, TerminalDto terminal,
            IReadOnlyList<UnitTypeDto> unitTypes, OlsonTimeZoneViewModel[] timeZones, int? preselectedId, int companyId,
            bool isCreatingTerminal, bool allowEditing, IScopeInfo scopeInfo)
        {
            // Stored before the session check, so create mode is known even when the tabs are
            // never built.
            isCreating = isCreatingTerminal;
            this.scopeInfo = scopeInfo;
            // Without a current session the constructor stops here. All tab fields stay null, so
            // IsValid, HasUnit and the tab-enabled flags read false.
            if (ScoutServerConnection.Instance.CurrentSession == null)
            {
                return;
            }

            // This is the draft unit for a new terminal: named after the device serial id, with
            // the vehicle role and the given company. It is also the unit-id fallback for the
            // licenses tab when the terminal has no unit.
            var newUnit = new UnitDto { Name = terminal.DeviceId.SerialId, Role = PositionRole.Vehicle, CompanyId = companyId };
            // A new terminal gets the draft unit. An existing one edits its own Unit, which may be
            // null.
            var unit = isCreatingTerminal ? newUnit : terminal.Unit;

            // The four callbacks let the terminal tab push name, unit selection, validity and
            // device type changes back into this class, which relays them to the other tabs.
            terminalTabViewModel = new TerminalEditViewModel(getScopes, scopeIds, units, terminal, unit, preselectedId, companyId,
                isCreatingTerminal, allowEditing, OnTerminalNameChanged, OnSelectedUnitChanged, OnTerminalTabChanged, OnDeviceTypeChanged);
            IsTerminalTabValid = terminalTabViewModel?.IsValid ?? false;

            // Terminal license bindings are keyed by the device id, not the terminal id, so they
            // can be loaded before the terminal exists on the server.
            terminalLicensesTabViewModel = new TerminalLicensesTabViewModel(terminal.DeviceId, getScopes);

            unitTabViewModel = new UnitViewModel2(unit, unitTypes, timeZones);
            // Subscribes so that unit-tab edits recompute IsUnitTabValid. SaveAsync removes this
            // handler only after a fully successful save.
            unitTabViewModel.AddChangedHandler(OnUnitTabChanged);
            IsUnitTabValid = unitTabViewModel?.IsValid ?? false;

            // The licenses tab gets the existing unit's id, or the draft unit's id when the
            // terminal has no unit.
            extensionLicensesTabViewModel = new ExtensionLicensesTabViewModel(terminal.Unit?.UnitId ?? newUnit.UnitId, this.scopeInfo, allowEditing, scopeInfo.RoleId);
            gatewaysTabViewModel = new GatewaysTabViewModel(terminal, allowEditing);

            // Notifies bindings once, after every tab is built, so the view picks up all of them
            // together.
            RaiseAllPropertiesChanged();
        }

        #region View events

        /// <summary>
        /// Recomputes the unit tab's validity, which also raises ValidityChanged through the
        /// property setter.
        /// </summary>
        private void OnUnitTabChanged(object sender, EventArgs e)
        {
            IsUnitTabValid = unitTabViewModel?.IsValid ?? false;
        }

        /// <summary>
        /// Called by the terminal tab whenever it changes. It re-reads the tab's validity the same
        /// way OnUnitTabChanged does for the unit tab.
        /// </summary>
        private void OnTerminalTabChanged()
        {
            IsTerminalTabValid = terminalTabViewModel?.IsValid ?? false;
        }

        /// <summary>
        /// A device type change can alter which licenses and gateway ports apply, so both tabs are
        /// told about it.
        /// </summary>
        private void OnDeviceTypeChanged(Guid deviceTypeId)
        {
            terminalLicensesTabViewModel?.OnDeviceTypeChanged(deviceTypeId);
            gatewaysTabViewModel?.OnDeviceTypeChanged(deviceTypeId);
        }

        /// <summary>
        /// Loads the chosen unit into the unit tab and reloads its licenses. A null unit passes id
        /// 0 to Refresh.
        /// </summary>
        private void OnSelectedUnitChanged(UnitDto unit)
        {
            unitTabViewModel?.LoadUnit(unit);
            extensionLicensesTabViewModel?.Refresh(scopeInfo, unit?.UnitId ?? 0);
            // Notifies the view of a property whose name is looked up in the string table.
            RaisePropertyChanged(StringTable.StringLookup.GetResourceString(21260));
        }

        /// <summary>
        /// Keeps the unit's name in step with the terminal name typed on the terminal tab.
        /// </summary>
        private void OnTerminalNameChanged(string name)
        {
            if (unitTabViewModel != null)
            {
                unitTabViewModel.Name = name;
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Written only from inside this class. Each write raises ValidityChanged.
        /// </summary>
        public bool IsTerminalTabValid
        {
            get { return isTerminalTabValid; }
            set
            {
                isTerminalTabValid = value;
                ValidityChanged?.Invoke(this, null);
            }
        }

        public bool IsUnitTabValid
        {
            get { return isUnitTabValid; }
            set
            {
                isUnitTabValid = value;
                ValidityChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// The unit tab counts only when it currently yields a unit. Example: terminal tab valid
        /// and no unit gives true; terminal tab valid with a unit whose tab is invalid gives false.
        /// </summary>
        public override bool IsValid
        {
            get { return IsTerminalTabValid && (!HasUnit || HasUnit && IsUnitTabValid); }
        }

        /// <summary>
        /// Наличие вкладки с юнитом
        /// </summary>
        public bool HasUnit
        {
            // True when the unit tab exists and GetUnit returns a unit. This is read again during
            // SaveAsync, so it reflects the tab's state at that moment.
            get { return unitTabViewModel?.GetUnit() != null; }
        }

        /// <summary>
        /// Вкладка с подключениями контроллера к шлюзу доступно
        /// </summary>
        public bool IsPortsTabEnabled
        {
            // False when the tab was never built, for example when there is no session.
            get { return gatewaysTabViewModel?.IsTabEnabled ?? false; }
        }

        public bool IsTerminalLicensesTabEnabled
        {
            get { return terminalLicensesTabViewModel?.IsTabEnabled ?? false; }
        }

        public bool IsUnitLicensesTabEnabled
        {
            get { return extensionLicensesTabViewModel?.IsTabEnabled ?? false; }
        }

        /// <summary>
        /// Set only when a save fails after the unit was already saved. It is not cleared anywhere
        /// here.
        /// </summary>
        public bool IsUnitListRefreshPending { get; private set; }

        /// <summary>
        /// Whether a save of this dialog created a unit; it stays set when a later retry only binds it.
        /// </summary>
        public bool IsUnitCreated { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// Модель вкладки Terminal
        /// </summary>
        public TerminalEditViewModel TerminalTabViewModel
        {
            get
            {
                // Plain backing-field access. The setter below notifies bindings, but it does not
                // re-subscribe any callbacks.
                return terminalTabViewModel;
            }
            set
            {
                terminalTabViewModel = value;
                RaisePropertyChanged(nameof(TerminalTabViewModel));
            }
        }

        /// <summary>
        /// Модель вкладки Unit
        /// </summary>
        public UnitViewModel2 UnitTabViewModel
        {
            get
            {
                // The setter does not move the changed handler that the constructor attached to
                // the previous instance.
                return unitTabViewModel;
            }
            set
            {
                unitTabViewModel = value;
                RaisePropertyChanged(nameof(UnitTabViewModel));
            }
        }

        /// <summary>
        /// Модель вкладки Ports
        /// </summary>
        public GatewaysTabViewModel GatewaysTabViewModel
        {
            get
            {
                // SaveAsync reads the gateway assignment requests from whichever instance is held
                // at save time.
                return gatewaysTabViewModel;
            }
            set
            {
                gatewaysTabViewModel = value;
                RaisePropertyChanged(nameof(GatewaysTabViewModel));
            }
        }

        /// <summary>
        /// Модель вкладки Terminal Licenses
        /// </summary>
        public TerminalLicensesTabViewModel TerminalLicensesTabViewModel
        {
            get
            {
                // SaveAsync reads the terminal license binding actions from the held instance.
                return terminalLicensesTabViewModel;
            }
            set
            {
                terminalLicensesTabViewModel = value;
                RaisePropertyChanged(nameof(TerminalLicensesTabViewModel));
            }
        }

        /// <summary>
        /// Модель вкладки Unit Licenses
        /// </summary>
        public ExtensionLicensesTabViewModel ExtensionLicensesTabViewModel
        {
            get
            {
                // SaveAsync reads the unit license binding actions from the held instance when a
                // unit is saved.
                return extensionLicensesTabViewModel;
            }
            set
            {
                extensionLicensesTabViewModel = value;
                RaisePropertyChanged(nameof(ExtensionLicensesTabViewModel));
            }
        }

        #endregion

        #region Operation Methods

        /// <summary>
        /// Создание или обновление данных Terminal и Unit (если требуется) и отвязка лицензий (при необходимости)
        /// </summary>
        public async Task<ObjectOperationResponse> SaveAsync()
        {
            // Local copies of the tab fields are checked here. A missing tab ends the save at once
            // with false, converted by ObjectOperationResponse's implicit conversion from bool.
            var unitViewModel = unitTabViewModel;
            var terminal = this.terminalTabViewModel;
            if (unitViewModel == null || terminal == null)
            {
                return false;
            }
            // Captures the mode for this call only. The field is cleared on failure further down,
            // so the change takes effect on the next call.
            var isCreating = this.isCreating;

            // A tab that yields no terminal DTO stops the save before any request is sent.
            var dtoTerminal = this.terminalTabViewModel?.GetTerminal();
            if (dtoTerminal == null)
            {
                return false;
            }
            // May be null when the unit tab has no unit. Every unit-related step below checks for
            // that.
            var dtoUnit = this.unitTabViewModel?.GetUnit();

            // Shared by every server callback and later stage. Messages are appended in the order
            // they arrive, without separators, and become the error text of a failed response.
            var errorTextStringBuilder = new StringBuilder();


            #region Create or update terminal and unit

            //Task для завершения создания/редактирования юнита
            var unitCreateUpdateTask = new TaskCompletionSource<bool>();

            //Task для завершения создания/редактирования терминала
            var terminalCreateUpdateTask = new TaskCompletionSource<bool>();
            // Each callback must call SetResult exactly once. If a request never calls back, the
            // awaits below never complete.
            if (isCreating)
                TerminalsModel.Instance.RequestCreateTerminal(dtoTerminal,
                    response =>
                    {
                        //ответ сервера
                        if (response == null || !response.Result || !response.Id.HasValue)
                        {
                            if (response != null)
                            {
                                errorTextStringBuilder.Append(string.IsNullOrWhiteSpace(response.ErrorText)
                                    ? Manager.Properties.Resources.Terminals_UpdateTerminalError
                                    : response.ErrorText);
                            }
                            else
                            {
                                errorTextStringBuilder.Append(Manager.Properties.Resources.Terminals_UpdateTerminalError);
                            }
                            terminalCreateUpdateTask.SetResult(false);
                            return;
                        }
                        // The new id is written into the DTO so that the later bind update, scope
                        // assignment and gateway requests target the created terminal.
                        dtoTerminal.TerminalId = response.Id.Value;
                        terminalCreateUpdateTask.SetResult(true);
                    });
            else
                TerminalsModel.Instance.RequestUpdateTerminal(dtoTerminal, response =>
                {
                    //ответ сервера
                    if (response == null || !response.Result)
                    {
                        if (response != null)
                        {
                            errorTextStringBuilder.Append(string.IsNullOrWhiteSpace(response.ErrorText)
                                ? Manager.Properties.Resources.Terminals_UpdateTerminalError
                                : response.ErrorText);
                        }
                        else
                        {
                            errorTextStringBuilder.Append(Manager.Properties.Resources.Terminals_UpdateTerminalError);
                        }
                        terminalCreateUpdateTask.SetResult(false);
                        return;
                    }
                    terminalCreateUpdateTask.SetResult(true);
                });


            // Unit creation waits for the terminal result and runs only if the terminal was saved.
            // A failed terminal marks the unit step failed without sending a request.
            if (terminal.IsCreatingUnit && dtoUnit != null) //Создание юнита
            {
                await terminalCreateUpdateTask.Task;
                if (terminalCreateUpdateTask.Task.Result)
                {
                    //запрос сервера
                    UnitsModel.Instance.RequestCreateUnit(dtoUnit,
                        response =>
                        {
                            //ответ сервера
                            if (response == null || !response.Result || !response.Id.HasValue)
                            {
                                if (response != null)
                                {
                                    errorTextStringBuilder.Append(string.IsNullOrWhiteSpace(response.ErrorText)
                                        ? Manager.Properties.Resources.Units_UpdateUnitError
                                        : response.ErrorText);
                                }
                                else
                                {
                                    errorTextStringBuilder.Append(Manager.Properties.Resources.Units_UpdateUnitError);
                                }
                                unitCreateUpdateTask.SetResult(false);
                                return;
                            }
                            // The new unit id is needed for the link set on the terminal, the unit
                            // scope assignment and the unit license requests.
                            dtoUnit.UnitId = response.Id.Value;
                            // Set only inside this success callback.
                            IsUnitCreated = true;
                            unitCreateUpdateTask.SetResult(true);
                        });
                }
                else
                {
                    unitCreateUpdateTask.SetResult(false);
                }
            }
            else if (terminal.IsBindingToUnit && dtoUnit != null) //Обновление привязанного юнита
            {
                UnitsModel.Instance.RequestUpdateUnit(dtoUnit,
                    operationResponse =>
                    {
                        //ответ сервера
                        if (operationResponse == null || !operationResponse.Result)
                        {
                            if (operationResponse != null)
                            {
                                errorTextStringBuilder.Append(string.IsNullOrWhiteSpace(operationResponse.ErrorText)
                                    ? Manager.Properties.Resources.Terminals_UpdateTerminalError
                                    : operationResponse.ErrorText);
                            }
                            else
                            {
                                errorTextStringBuilder.Append(Manager.Properties.Resources.Terminals_UpdateTerminalError);
                            }
                            unitCreateUpdateTask.SetResult(false);
                            return;
                        }
                        unitCreateUpdateTask.SetResult(true);
                    });
            }
            else
            {
                // With no unit to create or update, this step counts as successful.
                unitCreateUpdateTask.SetResult(true);
            }

            // Both first-stage results must be known before the link and scope stage can decide
            // whether to run.
            await Task.WhenAll(unitCreateUpdateTask.Task, terminalCreateUpdateTask.Task);

            var isUnitCreateUpdateSuccess = unitCreateUpdateTask.Task.Result;
            var isTerminalCreateUpdateSuccess = terminalCreateUpdateTask.Task.Result;

            #endregion


            #region If first step is success - update terminal and unit bind an assign scopes

            //Task ответа о получении результата обновления Terminal и Unit (unit мог не измениться, поэтому ответ не нужен, результат выполнения расчитывается другим способом)
            var terminalUnitBindUpdateTask = new TaskCompletionSource<bool>();

            //Task для завершения обновления скоупов терминала
            var terminalAssignScopesUpdateTask = new TaskCompletionSource<bool>();

            //Task для завершения обновления скоупов юнита
            var unitAssignScopesUpdateTask = new TaskCompletionSource<bool>();

            // The link and scope stage runs only when the terminal and the unit step both
            // succeeded.
            if (isUnitCreateUpdateSuccess && isTerminalCreateUpdateSuccess)
            {
                // Links the terminal and unit in both directions when the unit tab still has a
                // unit. Otherwise the terminal's unit link is cleared and sent with null values.
                if (HasUnit && dtoUnit != null)
                {
                    dtoUnit.Terminal = dtoTerminal;

                    dtoTerminal.Unit = dtoUnit;
                    dtoTerminal.UnitId = dtoUnit.UnitId;
                }
                else
                {
                    if (dtoUnit != null)
                    {
                        dtoUnit.Terminal = null;
                    }
                    dtoTerminal.UnitId = null;
                    dtoTerminal.Unit = null;
                }

                //запрос клиента
                TerminalsModel.Instance.RequestUpdateTerminal(dtoTerminal, response =>
                {
                    //ответ сервера
                    if (response == null || !response.Result)
                    {
                        if (response != null)
                        {
                            errorTextStringBuilder.Append(string.IsNullOrWhiteSpace(response.ErrorText)
                                ? Manager.Properties.Resources.Terminals_UpdateTerminalError
                                : response.ErrorText);
                        }
                        else
                        {
                            errorTextStringBuilder.Append(Manager.Properties.Resources.Terminals_UpdateTerminalError);
                        }
                        terminalUnitBindUpdateTask.SetResult(false);
                        return;
                    }
                    terminalUnitBindUpdateTask.SetResult(true);
                });


                //Assign scopes for terminal
                var scopesAssignment = this.terminalTabViewModel?.BuildScopesAssignment();

                //запрос клиента
                TerminalsModel.Instance.RequestAssignScopes(scopesAssignment, () =>
                {
                    //ответ сервера
                    terminalAssignScopesUpdateTask.SetResult(true);
                });


                //Assign scopes for unit
                if (terminal.IsCreatingUnit && dtoUnit != null)
                {
                    scopesAssignment = new ObjectScopesAssignment(dtoUnit.UnitId,
                        scopesAssignment.AssignedScopeIds, scopesAssignment.UnassignedScopeIds);

                    //запрос клиента
                    UnitsModel.Instance.RequestAssignScopes(scopesAssignment, () =>
                    {
                        //ответ сервера
                        unitAssignScopesUpdateTask.SetResult(true);
                    });
                }
                else
                {
                    unitAssignScopesUpdateTask.SetResult(true);
                }
            }
            else
            {
                // Failing all three here makes the final check fail. The method still goes on to
                // the license and gateway stages below.
                terminalUnitBindUpdateTask.SetResult(false);

                terminalAssignScopesUpdateTask.SetResult(false);

                unitAssignScopesUpdateTask.SetResult(false);
            }

            await Task.WhenAll(terminalUnitBindUpdateTask.Task, terminalAssignScopesUpdateTask.Task, unitAssignScopesUpdateTask.Task);

            #endregion


            #region If previous step is success - do update terminal and unit licenses if need

            // License updates are sent whatever the earlier stages returned. Terminal bindings are
            // keyed by device id.
            IReadOnlyCollection<TerminalLicenseBindingActionRequest> terminalLicenseRequests = this.terminalLicensesTabViewModel.GetBindingActions(dtoTerminal.DeviceId);
            var updateTerminalLicensesTask = LicenseService.GetInstance().UpdateTerminalLicenseBindings(terminalLicenseRequests);

            Task<ReadOnlyCollection<UnitLicenseBindingActionResponse>> updateUnitLicensesTask = null;
            if (dtoUnit != null)
            {
                IReadOnlyCollection<UnitLicenseBindingActionRequest> unitLicenseRequests =
                    this.extensionLicensesTabViewModel.GetBindingActions(dtoUnit.UnitId);
                updateUnitLicensesTask = LicenseService.GetInstance().UpdateUnitLicenseBindings(unitLicenseRequests);
                // Terminal and unit license updates run in parallel and are awaited together.
                await Task.WhenAll(updateTerminalLicensesTask, updateUnitLicensesTask);
            }
            else
            {
                await Task.WhenAll(updateTerminalLicensesTask);
            }

            // Starts true, so when no unit is saved this flag does not block success.
            bool terminalLicenseBindSuccess = true;

            if (updateUnitLicensesTask != null)
            {
                ReadOnlyCollection<UnitLicenseBindingActionResponse> unitLicenseResponse = updateUnitLicensesTask.Result;
                // A null response adds one general error. In that case the flag stays at its
                // initial true.
                if (unitLicenseResponse == null)
                {
                    errorTextStringBuilder.Append(Resources.ExtendedEditTerminalViewModel_UnitLicensesUpdateError);
                }
                else
                {
                    // Error lines are collected under a header line and added to the shared text
                    // only when at least one binding failed.
                    StringBuilder logStringBuilder = new StringBuilder();
                    logStringBuilder.Append(Resources.ExtendedEditTerminalViewModel_CantUpdateUnitLicenses).Append(Environment.NewLine);
                    bool haveErrors = false;
                    foreach (UnitLicenseBindingActionResponse bindingActionResponse in unitLicenseResponse)
                    {
                        string msg;
                        if (!CheckUnitLicenseResponse(bindingActionResponse, out msg))
                        {
                            haveErrors = true;
                            logStringBuilder.Append(msg).Append(Environment.NewLine);
                        }
                    }
                    if (haveErrors)
                    {
                        errorTextStringBuilder.Append(logStringBuilder);
                    }
                    // False when any unit binding response failed its check.
                    terminalLicenseBindSuccess = !haveErrors;
                }
            }

            // Starts false, so a null terminal license response counts as failure.
            var unitLicenseBindSuccess = false;

            ReadOnlyCollection<TerminalLicenseBindingActionResponse> terminalLicenseResponse = updateTerminalLicensesTask.Result;

            if (terminalLicenseResponse == null)
            {
                errorTextStringBuilder.Append(Resources.ExtendedEditTerminalViewModel_TerminalLicensesUpdateError);
            }
            else
            {
                StringBuilder logStringBuilder = new StringBuilder();
                logStringBuilder.Append(Resources.ExtendedEditTerminalViewModel_CantUpdateTerminalLicenses).Append(Environment.NewLine);
                bool haveErrors = false;
                foreach (TerminalLicenseBindingActionResponse bindingActionResponse in terminalLicenseResponse)
                {
                    string msg;
                    if (!CheckTerminalLicenseResponse(bindingActionResponse, out msg))
                    {
                        haveErrors = true;
                        logStringBuilder.Append(msg).Append(Environment.NewLine);
                    }
                }
                if (haveErrors)
                {
                    errorTextStringBuilder.Append(logStringBuilder);
                }
                // True only when every terminal license response passed its check. An empty
                // response list passes.
                unitLicenseBindSuccess = !haveErrors;
            }

            #endregion


            #region Update gateways
            // Uses the terminal id set on the DTO, which in create mode was filled in by the first
            // stage's callback.
            var portAssignmentRequest = this.gatewaysTabViewModel.GetAssignmentRequests(dtoTerminal.TerminalId);
            var updateTerminalGatewayLinksTask = P2GatewaysModel.Instance.ApplyTerminalPortAssignments(portAssignmentRequest);
            await Task.WhenAll(updateTerminalGatewayLinksTask);

            var terminalGatewaysBindSuccess = false;
            ReadOnlyCollection<TerminalPortAssignmentResponse> terminalPortAssignmentResponse = null;
            try
            {
                // Reading Result of a faulted task throws. The catch hands the exception to
                // ExceptionPolicy, adds the assign error and leaves the response null, so the null
                // check below adds the assign error a second time.
                terminalPortAssignmentResponse = updateTerminalGatewayLinksTask.Result;
            }
            catch (Exception exc)
            {
                ExceptionPolicy.Instance.HandleException(exc);
                errorTextStringBuilder.Append(Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_AssignError);
            }

            if (terminalPortAssignmentResponse == null)
            {
                errorTextStringBuilder.Append(Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_AssignError);
            }
            else
            {
                StringBuilder logStringBuilder = new StringBuilder();
                logStringBuilder.Append(Resources.ExtendedEditTerminalViewModel_Ports_CantAssignToPorts).Append(Environment.NewLine);
                bool haveErrors = false;
                // Same pattern as the license loops: a header line plus one line per failed port,
                // added to the shared text only when a failure occurs.
                foreach (TerminalPortAssignmentResponse bindingActionResponse in terminalPortAssignmentResponse)
                {
                    string msg;
                    bool assignResult = CheckPortAssignmentResponse(bindingActionResponse, out msg);
                    if (!assignResult)
                    {
                        haveErrors = true;
                        logStringBuilder.Append(msg).Append(Environment.NewLine);
                    }
                }

                if (haveErrors)
                {
                    errorTextStringBuilder.Append(logStringBuilder);
                }
                terminalGatewaysBindSuccess = !haveErrors;
            }
            #endregion


            // Success requires every stage flag. An error in any one stage, even after the
            // terminal and unit were stored, returns a failed response with the collected text.
            if (terminalUnitBindUpdateTask.Task.Result
                &&
                terminalAssignScopesUpdateTask.Task.Result
                &&
                unitAssignScopesUpdateTask.Task.Result
                &&
                unitLicenseBindSuccess
                &&
                terminalLicenseBindSuccess
            && terminalGatewaysBindSuccess)
            //нет ошибок во время работы метода
            {
                //no errors

                var responseResult = new ObjectOperationResponse(true);

                // The handler is removed only on full success. After a failure it stays attached,
                // so the dialog keeps tracking validity for a retry.
                unitViewModel.RemoveChangedHandler(OnUnitTabChanged);
                return responseResult;
            }
            else
            {
                // The text may be empty if a failing step added no message, for example a scope
                // step that completed as false.
                var error = errorTextStringBuilder.ToString();
                var responseResult = new ObjectOperationResponse(false, error);
                // The terminal exists on the server now, so a retry must send an update instead of
                // a second create.
                if (isTerminalCreateUpdateSuccess)
                {
                    // Терминал уже сохранён: повторное сохранение выполнит обновление
                    this.isCreating = false;
                }

                // The unit is stored but the save failed. The unit is put into the terminal tab's
                // list and selected, so a retry refers to it.
                if (isUnitCreateUpdateSuccess && HasUnit)
                {
                    IsUnitListRefreshPending = true;

                    // Example: a list [A, B] becomes a new collection [U, A, B], where U wraps the
                    // saved unit DTO and is then selected.
                    List<UnitViewModel> acc = terminal.Units.ToList();
                    UnitViewModel add = new UnitViewModel(dtoUnit);
                    acc.Insert(0, add);
                    terminal.Units = new ObservableCollection<UnitViewModel>(acc);

                    terminal.SelectedUnit = add;
                    // Turns on binding mode, which SaveAsync checks after IsCreatingUnit when
                    // choosing the unit update branch.
                    terminal.IsBindingToUnit = true;
                }
                return responseResult;
            }
        }

        /// <summary>
        /// Null when the constructor returned early because there was no session.
        /// </summary>
        public TerminalDto GetTerminal()
        {
            return terminalTabViewModel?.GetTerminal();
        }

        /// <summary>
        /// Builds the scope assignment from the terminal tab. It is null when the tab was never
        /// built.
        /// </summary>
        public ObjectScopesAssignment GetObjectScopesAssignment()
        {
            return terminalTabViewModel?.BuildScopesAssignment();
        }

        #endregion

        #region Responses

        /// <summary>
        /// Ответ сервера на запрос привязки лицензий на Port
        /// </summary>
        /// <returns>True - если результат привязки положительный, иначе - false</returns>
        private bool CheckPortAssignmentResponse(TerminalPortAssignmentResponse response, out string msg)
        {
            // Returns false with a message for every outcome except a response with no error code.
            // Callers read msg only when the result is false.
            if (response == null)
            {
                // Если response == null
                msg = Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_ResponseEmpty;
                return false;
            }

            if (!response.ErrorCode.HasValue)
            {
                // On success this method gives null, where the license checks below give an empty
                // string.
                msg = null;
                return true;
            }

            // Each code fills the same general format with the port name and a detail text. For
            // the Custom code the detail is the server's own error text.
            switch (response.ErrorCode)
            {
                case TerminalPortAssignmentErrorCode.Custom:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.PortName, response.ErrorText);
                    return false;
                case TerminalPortAssignmentErrorCode.PortNotFound:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.PortName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_PortNotFound);
                    return false;
                case TerminalPortAssignmentErrorCode.UpdateResponseIsNull:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.PortName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_UpdateResponseIsEmpty);
                    return false;
                default:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.PortName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_Ports_AssignError);
                    return false;
            }
        }

        /// <summary>
        /// Ответ сервера на запрос привязки лицензий на Unit
        /// </summary>
        /// <returns>True - если результат привязки положительный, иначе - false</returns>
        private bool CheckUnitLicenseResponse(UnitLicenseBindingActionResponse response, out string msg)
        {
            // A null response counts as a failed binding, with a message that has no license name.
            if (response == null)
            {
                //если response == null
                msg = Manager.Properties.Resources.ExtendedEditTerminalViewModel_License_response_null;
                return false;
            }

            if (!response.ErrorCode.HasValue)
            {
                msg = string.Empty;
                return true;
            }

            // Example: LicenseNotFound fills the general format with the license name and the
            // not-found text. Unlisted codes use the general updating-error text.
            switch (response.ErrorCode)
            {
                case BindingActionErrorCode.Custom:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.LicenseName, response.ErrorText);
                    return false;
                case BindingActionErrorCode.LicenseNotFound:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_LicenseNotFound);
                    return false;
                case BindingActionErrorCode.LicenseGettingError:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_CantGetLicense);
                    return false;
                case BindingActionErrorCode.LicenseUpdatingError:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_CantUpdateLicense);
                    return false;
                default:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_LicenseUpdatingError);
                    return false;
            }
        }

        /// <summary>
        /// Ответ сервера на запрос периодической привязки лицензий на Terminal
        /// </summary>
        /// <returns>True - если результат привязки положительный, иначе - false</returns>
        private bool CheckTerminalLicenseResponse(TerminalLicenseBindingActionResponse response, out string msg)
        {
            // Follows the same rules as CheckUnitLicenseResponse for a terminal license response,
            // including its null handling.
            if (response == null)
                //если response == null
            {
                msg = Manager.Properties.Resources.ExtendedEditTerminalViewModel_License_response_null;
                return false;
            }

            if (!response.ErrorCode.HasValue)
            {
                msg = string.Empty;
                return true;
            }

            // The codes map to the same messages as for unit licenses, keyed by the license name.
            switch (response.ErrorCode)
            {
                case BindingActionErrorCode.Custom:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.LicenseName, response.ErrorText);
                    return false;
                case BindingActionErrorCode.LicenseNotFound:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_LicenseNotFound);
                    return false;
                case BindingActionErrorCode.LicenseGettingError:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_CantGetLicense);
                    return false;
                case BindingActionErrorCode.LicenseUpdatingError:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_CantUpdateLicense);
                    return false;
                default:
                    msg = string.Format(Resources.ExtendedEditTerminalViewModel_License_general_error, response.LicenseName, Manager.Properties.Resources.ExtendedEditTerminalViewModel_LicenseUpdatingError);
                    return false;
            }
        }

        #endregion
    }
}
