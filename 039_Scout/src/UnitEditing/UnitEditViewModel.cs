/*
 * Drives the add/edit dialog for a unit by building one view model per tab (unit, terminal
 * settings, unit licenses, terminal licenses, ports, history) and one custom-data editor per
 * available provider. The terminal, terminal-license and ports tabs exist only when editing a unit
 * that already has a terminal. SaveAsync runs the server work in stages: terminal update and unit
 * create/update in parallel, then scope assignment and custom data, then license bindings, then
 * port assignments. Errors from every stage go into one message, and the save succeeds only if
 * every stage reports success. Custom-data editor views are built on first request and cached, and
 * only those cached views are read back when saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using AsyncHelpers;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.View;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model;
using Scout.Plugins.Core.Client.Manager.Gateways2;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units;
using TerminalSettingsEditor;

namespace UnitEditing
{
    /// <summary>
    /// "Добавление/Редактирование Устройства"
    /// </summary>
    internal sealed class UnitEditViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// True until the unit exists on the server. SaveAsync uses it to choose create or update,
        /// and FillCustomDataViewProviders uses it to hide providers that are not available at
        /// creation time.
        /// </summary>
        private bool _isInAddingMode;

        /// <summary>
        /// Stays null in adding mode or when the unit has no terminal. A null value makes
        /// HasTerminal false and skips every terminal-related save step.
        /// </summary>
        private TerminalSettingsViewModel _terminalTabViewModel;
        private ExtendedEditUnitViewModels.UnitEditViewModel _unitTabViewModel;
        private TerminalLicensesTabViewModel _terminalLicensesTabViewModel;
        private ExtensionLicensesTabViewModel _extensionLicensesTabViewModel;
        /// <summary>
        /// Built in the constructor from unit.UnitId whenever a session exists, in both adding and
        /// editing mode.
        /// </summary>
        private UnitHistoryTabViewModel _unitHistoryTabViewModel;
        private GatewaysTabViewModel _gatewaysTabViewModel;
        /// <summary>
        /// Custom-data editor providers keyed by the Guid that each provider reports from
        /// GetCustomDataType. The dictionary is filled once, during construction.
        /// </summary>
        private readonly Dictionary<Guid, IEditCustomDataViewProvider> _customDataViewProviders;
        /// <summary>
        /// Lazily built editor views, keyed the same way as _customDataViewProviders.
        /// GetCustomDataForSave walks only this cache, so custom data whose tab was never opened is
        /// not saved.
        /// </summary>
        private readonly Dictionary<Guid, ViewInfo> _viewsByCustomData;
        /// <summary>
        /// Listener chain managed by AddChanged/RemoveChanged. It is raised whenever the unit tab
        /// content or the terminal serial changes, so the dialog can re-read IsValid.
        /// </summary>
        private EventHandler _validationChanged;

        #endregion

        #region ctor

        /// <summary>
        /// Создает экземпляр класса <see cref="UnitEditViewModel"/>.
        /// </summary>
        /// <param name="scopesFunc">Getter для получения списка областей.</param>
        /// <param name="scopeUnitAssignedIds">Список идентификаторов областей, назначенных данному Устройству.</param>
        /// <param name="unit">Устройство (для режима редактирования).</param>
        /// <param name="allAvailableUnitTypes">Все доступные типы устройств.</param>
        /// <param name="isInLicensedServerMode">Является ли сервер лицензируемым?</param>
        /// <param name="currentUnitTotalLicenses">Количество лицензий, занимаемых данным устройством в текущий момент (для режима редактирования).</param>
        /// <param name="isInAddingMode">Текущий режим. True - добавление (с возможностями Плагина Лицензирования), false - редактирование (без возможности работы с лицензиями Плагина Лицензирования).</param>
        /// <param name="terminalContactCount">Кол-во номеров клавиатуры (для режима редактирования).</param>
        /// <param name="additionalGpsTimeOut">Доп. время устаревания GPS (секунд).</param>
        /// <param name="olsonTimeZoneViewModels">Список Таймзон.</param>
        /// <param name="terminalLicenses">Лицензии Устройства (Устройства клавиатуры) (для режима добавления).</param>
        /// <param name="unitLicenses">Лицензии Устройства (для режима добавления).</param>
        /// <param name="unitCustomDataKeys">Доступные в данный момент типы пользовательских данных.</param>
        /// <param name="terminalNumberNames">Именя номеров Устройства.</param>
        /// <param name="allGateWayPorts">Все порты всех Шлюзов.</param>
        /// <param name="fieldValidationSchemas">Схемы валидации полей системы.</param>
        public UnitEditViewModel(Func<ScopeDto[]> scopesFunc,
            int[] scopeUnitAssignedIds,
            UnitDto unit,
            IReadOnlyList<UnitTypeDto> allAvailableUnitTypes,
            bool isInLicensedServerMode,
            int? currentUnitTotalLicenses,
            bool isInAddingMode,
            int? terminalContactCount,
            int additionalGpsTimeOut,
            OlsonTimeZoneViewModel[] olsonTimeZoneViewModels,
            TerminalLicense[] terminalLicenses,
            ExtensionLicense[] unitLicenses,
            ReadOnlySet<Guid> unitCustomDataKeys, 
            Dictionary<int, string> terminalNumberNames,
            GatewayPort[] allGateWayPorts, List<FieldValidationCustomData> fieldValidationSchemas)
        {
            // Stored before the session check so the mode is known even when the constructor
            // returns early.
            _isInAddingMode = isInAddingMode;

            // With no current session the constructor stops here. Every tab view model and both
            // custom-data dictionaries stay null, so every tab reports disabled, IsValid is false
            // and GetCustomDataTitles returns an empty array.
            if (ScoutServerConnection.Instance.CurrentSession == null)
                return;

            // Reads unit.UnitId directly, so this constructor expects a non-null unit in both
            // modes.
            _unitHistoryTabViewModel = new UnitHistoryTabViewModel(unit.UnitId);

            // The unit tab receives all editing inputs. Its ContentChanged is forwarded through
            // OnValidationChanged so listeners re-check IsValid after every edit.
            _unitTabViewModel = new ExtendedEditUnitViewModels.UnitEditViewModel(unit, allAvailableUnitTypes, scopesFunc, scopeUnitAssignedIds, isInAddingMode, terminalContactCount, additionalGpsTimeOut, olsonTimeZoneViewModels, fieldValidationSchemas);
            _unitTabViewModel.ContentChanged += OnValidationChanged;
            // Always created when a session exists, because SaveAsync calls GetBindingActions on
            // it without a null check.
            _extensionLicensesTabViewModel = new ExtensionLicensesTabViewModel(unitLicenses, unitCustomDataKeys, terminalNumberNames, isInLicensedServerMode, currentUnitTotalLicenses);

            // In adding mode any terminal carried by the unit is ignored. The terminal,
            // terminal-license and ports tabs are therefore only built when editing a unit that
            // has a terminal.
            TerminalDto terminal = isInAddingMode
                ? null
                : unit?.Terminal;

            if (unit != null && terminal != null)
            {
                // The serial change is forwarded as a validation change because IsValid includes
                // IsTerminalValid whenever a terminal is present.
                _terminalTabViewModel = new TerminalSettingsViewModel(terminal, currentUnitTotalLicenses, isInLicensedServerMode);
                _terminalTabViewModel.SerialChanged += OnValidationChanged;
                // Terminal licenses are keyed by DeviceId and ports by TerminalId. SaveAsync
                // passes these same ids when applying changes.
                _terminalLicensesTabViewModel = new TerminalLicensesTabViewModel(terminalLicenses, terminal.DeviceId);
                _gatewaysTabViewModel = new GatewaysTabViewModel(allGateWayPorts, terminal.TerminalId, isInLicensedServerMode);
            }


            // Created after the tabs because FillCustomDataViewProviders reads the unit from the
            // unit tab.
            _viewsByCustomData = new Dictionary<Guid, ViewInfo>();
            _customDataViewProviders = new Dictionary<Guid, IEditCustomDataViewProvider>();
            FillCustomDataViewProviders();
            // Notifies bindings of every property at once, since the tab view models and enabled
            // flags were set through fields rather than property setters.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Re-raises the event with this view model as sender and null arguments, so handlers must
        /// not rely on the EventArgs.
        /// </summary>
        private void OnValidationChanged(object sender, EventArgs e)
        {
            _validationChanged?.Invoke(this, null);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Валидность Устройства клавиатуры.
        /// </summary>
        public bool IsTerminalValid()
        {
            // Returns false when there is no terminal tab. IsValid only consults this after
            // HasTerminal is true.
            return _terminalTabViewModel?.IsValid ?? false;
        }

        /// <summary>
        /// Валидность Устройства.
        /// </summary>
        public bool IsUnitValid()
        {
            // IsValid needs this to be true, and also IsTerminalValid when HasTerminal holds. For
            // example, if the unit is valid and there is no terminal, the result is true. If the
            // unit is valid but a terminal exists and is invalid, the result is false. A missing
            // unit tab always yields false.
            return _unitTabViewModel?.IsValid ?? false;
        }

        /// <summary>
        /// Валидность.
        /// </summary>
        public override bool IsValid => IsUnitValid() && (!HasTerminal || HasTerminal && IsTerminalValid());

        ///<summary>
        ///Есть ли Устройство клавиатуры.
        ///</summary>
        public bool HasTerminal => _terminalTabViewModel?.GetTerminal() != null;

        /// <summary>
        /// Доступен ли таб "Порты".
        /// </summary>
        public bool IsPortsTabEnabled => _gatewaysTabViewModel?.IsTabEnabled ?? false;

        /// <summary>
        /// Доступен ли таб"Лицензии устройства клавиатуры".
        /// </summary>
        public bool IsTerminalLicensesTabEnabled => _terminalLicensesTabViewModel?.IsTabEnabled ?? false;

        /// <summary>
        /// Доступен ли таб "Лицензии устройства".
        /// </summary>
        public bool IsUnitLicensesTabEnabled => _extensionLicensesTabViewModel?.IsTabEnabled ?? false;

        /// <summary>
        /// Доступен ли таб"История устройства".
        /// </summary>
        public bool IsUnitHistoryEnabled => _unitHistoryTabViewModel?.IsTabEnabled ?? false;

        /// <summary>
        /// Вью модель таба "Устройства клавиатуры"
        /// </summary>
        public TerminalSettingsViewModel TerminalTabViewModel
        {
            get { return _terminalTabViewModel; }
            set
            {
                // The setter does not subscribe OnValidationChanged to the new instance.
                // Validation notifications come only from the instance built in the constructor.
                _terminalTabViewModel = value;
                // Only this property name is raised. HasTerminal and IsValid are not re-notified
                // when the tab is swapped.
                RaisePropertyChanged(nameof(TerminalTabViewModel));
            }
        }

        /// <summary>
        /// Вью модель таба "Устройства"
        /// </summary>
        public ExtendedEditUnitViewModels.UnitEditViewModel UnitTabViewModel
        {
            get { return _unitTabViewModel; }
            set
            {
                // The setter does not subscribe ContentChanged on the new instance, and SaveAsync
                // saves through whatever instance this property holds when it starts.
                _unitTabViewModel = value;
                RaisePropertyChanged(nameof(UnitTabViewModel));
            }
        }

        /// <summary>
        /// Вью модель таба "Лицензии устройства клавиатуры"
        /// </summary>
        public TerminalLicensesTabViewModel TerminalLicensesTabViewModel
        {
            get { return _terminalLicensesTabViewModel; }
            set
            {
                // IsTerminalLicensesTabEnabled is not re-notified here, so bindings to it keep the
                // old value until another change raises it.
                _terminalLicensesTabViewModel = value;
                RaisePropertyChanged(nameof(TerminalLicensesTabViewModel));
            }
        }

        /// <summary>
        /// Вью модель таба "Лицензии устройства"
        /// </summary>
        public ExtensionLicensesTabViewModel ExtensionLicensesTabViewModel
        {
            get { return _extensionLicensesTabViewModel; }
            set
            {
                // SaveAsync reads the backing field, so a value set here is the one used for unit
                // license bindings.
                _extensionLicensesTabViewModel = value;
                RaisePropertyChanged(nameof(ExtensionLicensesTabViewModel));
            }
        }

        /// <summary>
        /// Вью модель таба "История Устройства".
        /// </summary>
        public UnitHistoryTabViewModel UnitHistoryTabViewModel
        {
            get { return _unitHistoryTabViewModel; }
            set
            {
                // IsUnitHistoryEnabled is not re-notified when the history tab is replaced.
                _unitHistoryTabViewModel = value;
                RaisePropertyChanged(nameof(UnitHistoryTabViewModel));
            }
        }

        /// <summary>
        /// Вью модель таба Порты.
        /// </summary>
        public GatewaysTabViewModel GatewaysTabViewModel
        {
            get { return _gatewaysTabViewModel; }
            set
            {
                // SaveAsync reads this property when assigning ports for an existing terminal.
                _gatewaysTabViewModel = value;
                RaisePropertyChanged(nameof(GatewaysTabViewModel));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Сохранить изменения.
        /// </summary>
        public async Task<ObjectOperationResponse> SaveAsync()
        {
            // Captured once so the event unsubscription at the end targets the same instances that
            // were saved, even if the properties are replaced while the save is awaiting.
            var unitTabViewModel = UnitTabViewModel;
            var terminalTabViewModel = TerminalTabViewModel;

            // Without a unit tab nothing is sent and the result is a failure with no message.
            if (unitTabViewModel == null)
                return new ObjectOperationResponse(false);

            // Snapshot of the mode for this run. The field itself may be cleared near the end
            // after a successful create.
            var isInAddingMode = _isInAddingMode;

            // If the unit tab cannot produce a unit, the save fails before any request is sent.
            var unit = UnitTabViewModel?.GetUnit();
            if (unit == null)
                return new ObjectOperationResponse(false);

            // Null when there is no terminal tab. HasTerminal below calls the same getter, so the
            // two agree.
            var terminal = TerminalTabViewModel?.GetTerminal();

            // Shared by every stage and every callback below. Each failure appends its own text,
            // and the combined text is returned on failure.
            var errorTextStringBuilder = new StringBuilder();

            // These completion sources turn the callback-style model requests into awaitable
            // tasks. Each one must be completed on every path, or the awaits below never finish.
            var unitCreateUpdateTask = new TaskCompletionSource<bool>();
            var terminalUpdateTask = new TaskCompletionSource<bool>();

            // The terminal update is started without waiting, so it runs alongside the unit
            // request that follows. A null response or Result false counts as failure.
            if (HasTerminal)
                TerminalsModel.Instance.RequestUpdateTerminal(terminal, response =>
                 {
                     if (response == null || !response.Result)
                     {
                         // Uses the server's ErrorText when it has visible characters. Otherwise,
                         // or when the response is null, it uses the generic terminal-update
                         // resource text.
                         errorTextStringBuilder.Append(response != null
                             ? (string.IsNullOrWhiteSpace(response.ErrorText) ? Resources.Terminals_UpdateTerminalError : response.ErrorText)
                             : Resources.Terminals_UpdateTerminalError);
                         terminalUpdateTask.SetResult(false);
                         return;
                     }

                     terminalUpdateTask.SetResult(true);
                 });
            else
                terminalUpdateTask.SetResult(true);

            // Adding mode creates the unit, and editing mode updates it. A create also counts as
            // failed when the response carries no Id.
            if (isInAddingMode)
                UnitsModel.Instance.RequestCreateUnit(unit, response =>
                 {
                     if (response == null || !response.Result || !response.Id.HasValue)
                     {
                         errorTextStringBuilder.Append(response != null
                             ? (string.IsNullOrWhiteSpace(response.ErrorText) ? Resources.Units_UpdateUnitError : response.ErrorText)
                             : Resources.Units_UpdateUnitError);
                         unitCreateUpdateTask.SetResult(false);
                         return;
                     }

                     // Writes the server-assigned id back into the same unit object. Scope
                     // assignment, custom data and license bindings below all read unit.UnitId.
                     unit.UnitId = response.Id.Value;
                     unitCreateUpdateTask.SetResult(true);
                 });
            else
                UnitsModel.Instance.RequestUpdateUnit(unit, response =>
                {
                    // The update path needs no id from the response, only a true Result.
                    if (response == null || !response.Result)
                    {
                        errorTextStringBuilder.Append(response != null
                            ? (string.IsNullOrWhiteSpace(response.ErrorText) ? Resources.Units_UpdateUnitError : response.ErrorText)
                            : Resources.Units_UpdateUnitError);
                        unitCreateUpdateTask.SetResult(false);
                        return;
                    }

                    unitCreateUpdateTask.SetResult(true);
                });

            // Both first-stage results must be known before deciding whether scopes and custom
            // data may be sent.
            await Task.WhenAll(unitCreateUpdateTask.Task, terminalUpdateTask.Task);

            //Continues only if unit and terminal has been created/been updated
            var isSuccessCreateUpdateUnituUnit = unitCreateUpdateTask.Task.Result;
            // The Result reads do not block, because both tasks are already complete after the
            // await above.
            var isSuccessUpdateTerminal = terminalUpdateTask.Task.Result;
            // Created up front so the failure branch can complete them with false. That keeps the
            // later await and the final check uniform for both branches.
            TaskCompletionSource<bool> terminalAssignScopesUpdateTask = new TaskCompletionSource<bool>();
            TaskCompletionSource<bool> unitAssignScopesUpdateTask = new TaskCompletionSource<bool>();
            Task<ObjectOperationResponse> updateCustomDataTask = null;

            // If either first-stage request failed, scopes and custom data are skipped, and the
            // false results make the final check fail.
            if (!isSuccessCreateUpdateUnituUnit || !isSuccessUpdateTerminal)
            {
                terminalAssignScopesUpdateTask.SetResult(false);
                unitAssignScopesUpdateTask.SetResult(false);
            }
            else
            {
                // The scope assignment is built by the unit tab. The completion callbacks pass no
                // result, so a completed scope request always counts as success.
                var scopeAssignment = this.UnitTabViewModel?.BuildScopesAssignment();
                UnitsModel.Instance.RequestAssignScopes(scopeAssignment, () => unitAssignScopesUpdateTask.SetResult(true));

                if (terminal != null)
                {
                    // The terminal receives the unit's assigned and unassigned scope ids under its
                    // own TerminalId. For example, assigned {3,5} and unassigned {7} go to the
                    // terminal unchanged.
                    scopeAssignment = new ObjectScopesAssignment(terminal.TerminalId, scopeAssignment.AssignedScopeIds, scopeAssignment.UnassignedScopeIds);
                    TerminalsModel.Instance.RequestAssignScopes(scopeAssignment, () => terminalAssignScopesUpdateTask.SetResult(true));
                }
                else
                {
                    // Without a terminal there is nothing to assign, so this stage counts as done.
                    terminalAssignScopesUpdateTask.SetResult(true);
                }

                // An exception here goes to ExceptionPolicy and leaves updateCustomDataTask null.
                // The final check then does not count custom data at all.
                try
                {
                    var customDatas = this.GetCustomDataForSave();
                    if (customDatas != null && customDatas.Length > 0)
                    {
                        foreach (var customData in customDatas)
                        {
                            if (customData != null)
                            {
                                // Stamps every non-null entry with unit.UnitId, which after a
                                // create holds the id the server assigned.
                                customData.DomainObjectId = unit.UnitId;
                            }
                        }

                        // All edited custom data goes out in one mass-update request, which the
                        // final check reads back as a bool.
                        updateCustomDataTask = CustomDataModel.Instance.MassUpdateDifferentCustomData(new DifferentCustomDataCollection
                        {
                            CustomDatas = customDatas.ToArray()
                        });
                    }
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance.HandleException(ex);
                }
            }

            // The two branches are needed because Task.WhenAll cannot take a null task when no
            // custom data was sent.
            if (updateCustomDataTask != null)
            {
                await Task.WhenAll(terminalAssignScopesUpdateTask.Task, unitAssignScopesUpdateTask.Task, updateCustomDataTask);
            }
            else
            {
                await Task.WhenAll(terminalAssignScopesUpdateTask.Task, unitAssignScopesUpdateTask.Task);
            }

            // License binding runs whatever the outcome of the stages above. The unit's pending
            // binding actions are built from the license tab for the current unit.UnitId.
            var namedUnitLicenses = _extensionLicensesTabViewModel.GetBindingActions(unit.UnitId);
            var namedUnitLicensesBindics = LicenseService.GetInstance().UpdateUnitLicenseBindings(namedUnitLicenses);
            Task<ReadOnlyCollection<TerminalLicenseBindingActionResponse>> namedTerminalLicensesApplyTask = null;

            if (terminal != null)
            {
                // Terminal license actions are keyed by DeviceId, and both license requests are
                // awaited together.
                var namedTerminalLicenses = _terminalLicensesTabViewModel.GetBindingActions(terminal.DeviceId);

                namedTerminalLicensesApplyTask = LicenseService.GetInstance().UpdateTerminalLicenseBindings(namedTerminalLicenses);

                await Task.WhenAll(namedTerminalLicensesApplyTask, namedUnitLicensesBindics);
            }
            else
            {
                await Task.WhenAll(namedUnitLicensesBindics);
            }

            // Starts false and stays false if the service returns a null collection.
            var isUnitLicensesApplied = false;
            var namedUnitLicensesBindingResponse = namedUnitLicensesBindics.Result;

            // A null collection means the whole unit-license request gave no answer, so only a
            // general message is added.
            if (namedUnitLicensesBindingResponse == null)
            {
                errorTextStringBuilder.Append(Resources.ExtendedEditTerminalViewModel_UnitLicensesUpdateError);
            }
            else
            {
                // A header line is followed by one line per failed binding, and the header is
                // appended only when at least one binding failed. For example, with two responses
                // where one has no ErrorCode and one has LicenseNotFound, haveErrors becomes true
                // and the text gets the header plus "name: not-found text".
                var logBuilder = new StringBuilder();
                logBuilder.Append(Resources.ExtendedEditTerminalViewModel_CantUpdateUnitLicenses).Append(Environment.NewLine);
                bool haveErrors = false;
                foreach (var response in namedUnitLicensesBindingResponse)
                {
                    // TryGetErrorText returns true for a successful binding, so only a false
                    // result adds a line.
                    if (!TryGetErrorText(response, out var responseErrorText))
                    {
                        haveErrors = true;
                        logBuilder.Append(responseErrorText).Append(Environment.NewLine);
                    }
                }
                if (haveErrors)
                {
                    errorTextStringBuilder.Append(logBuilder);
                }
                isUnitLicensesApplied = !haveErrors;
            }

            // Starts true, because without a terminal there are no terminal licenses to apply.
            var isTerminalLicensesApplied = true;

            if (namedTerminalLicensesApplyTask != null)
            {
                // Reset to false once a terminal request exists. Only a non-null response with no
                // failed items sets it back to true.
                isTerminalLicensesApplied = false;
                var namedTerminalLicensesApplyResponse = namedTerminalLicensesApplyTask.Result;

                if (namedTerminalLicensesApplyResponse == null)
                {
                    errorTextStringBuilder.Append(Resources.ExtendedEditTerminalViewModel_TerminalLicensesUpdateError);
                }
                else
                {
                    var logBuilder = new StringBuilder();
                    logBuilder.Append(Resources.ExtendedEditTerminalViewModel_CantUpdateTerminalLicenses).Append(Environment.NewLine);
                    bool haveErrors = false;
                    foreach (var response in namedTerminalLicensesApplyResponse)
                    {
                        if (!TryGetErrorText(response, out var responseErrorText))
                        {
                            haveErrors = true;
                            logBuilder.Append(responseErrorText).Append(Environment.NewLine);
                        }
                    }
                    if (haveErrors)
                    {
                        errorTextStringBuilder.Append(logBuilder);
                    }

                    isTerminalLicensesApplied = !haveErrors;
                }
            }

            // Starts true, because ports are only assigned for an existing terminal.
            var isPortsApplied = true;
            if (terminal != null)
            {
                // Port assignment requests are built by the ports tab for this TerminalId.
                var portAssignments = GatewaysTabViewModel.GetAssignmentRequests(terminal.TerminalId);

                var portAssignmentTask = P2GatewaysModel.Instance.ApplyTerminalPortAssignments(portAssignments);

                // Awaiting WhenAny on a single task waits for it to finish without rethrowing its
                // fault. Any exception surfaces from Result inside the try below.
                await Task.WhenAny(portAssignmentTask);

                isPortsApplied = false;
                ReadOnlyCollection<TerminalPortAssignmentResponse> portAssignmentsResponse = null;
                
                try
                {
                    // Result on a faulted task throws, and the exception is handled by
                    // ExceptionPolicy. The response then stays null, so the null branch below also
                    // adds the assign-error text.
                    portAssignmentsResponse = portAssignmentTask.Result;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance.HandleException(exception);
                    errorTextStringBuilder.Append(Resources.ExtendedEditTerminalViewModel_Ports_AssignError);
                }

                if (portAssignmentsResponse == null)
                {
                    errorTextStringBuilder.Append(Resources.ExtendedEditTerminalViewModel_Ports_AssignError);
                }
                else
                {
                    var portErrorBuilder = new StringBuilder();
                    portErrorBuilder.Append(Resources.ExtendedEditTerminalViewModel_Ports_CantAssignToPorts).Append(Environment.NewLine);
                    bool haveErrors = false;
                    foreach (var response in portAssignmentsResponse)
                    {
                        // Same pattern as the license loops: each failed port adds "port name:
                        // message" under a header, and the header appears only when at least one
                        // port failed.
                        if (!TryGetPortAssignmentErrorText(response, out var responseErrorText))
                        {
                            haveErrors = true;
                            portErrorBuilder.Append(responseErrorText).Append(Environment.NewLine);
                        }
                    }
                    if (haveErrors)
                    {
                        errorTextStringBuilder.Append(portErrorBuilder);
                    }

                    isPortsApplied = !haveErrors;
                }
            }

            // The save counts as failed if any stage failed. The custom-data result counts only
            // when that request was sent, and the explicit cast relies on the response type's own
            // conversion to bool.
            if (!terminalAssignScopesUpdateTask.Task.Result 
                || !unitAssignScopesUpdateTask.Task.Result
                || !isUnitLicensesApplied 
                || !isTerminalLicensesApplied
                || !isPortsApplied
                || updateCustomDataTask != null && !(bool)updateCustomDataTask.Result)
            {
                // After a successful create, the view model switches to edit mode so a retry
                // updates the new unit instead of creating a second one.
                if (isSuccessCreateUpdateUnituUnit)
                {
                    _isInAddingMode = false;
                    UnitTabViewModel.IsAdding = false;
                }

                // On failure the event subscriptions stay in place so the dialog can keep
                // validating while the user corrects input.
                return new ObjectOperationResponse(false, errorTextStringBuilder.ToString());
            }

            // On full success the handlers are removed from the instances captured at the start,
            // so those tabs no longer raise _validationChanged.
            if (terminalTabViewModel != null)
            {
                terminalTabViewModel.SerialChanged -= OnValidationChanged;
            }

            if (unitTabViewModel != null)
            {
                unitTabViewModel.ContentChanged -= OnValidationChanged;
            }

            return new ObjectOperationResponse(true);
        }

        /// <summary>
        /// Returns true only for a non-null response with no ErrorCode. Every other case returns
        /// false with text formatted as "LicenseName: message". The Custom case uses the server's
        /// ErrorText, and each known code maps to its resource text. Unknown codes get the generic
        /// license-updating message, and a null response gets the response-null text without a
        /// license name.
        /// </summary>
        private bool TryGetErrorText(UnitLicenseBindingActionResponse response, out string errorText)
        {
            if (response == null)
            {
                errorText = Resources.ExtendedEditTerminalViewModel_License_response_null;
                return false;
            }

            if (!response.ErrorCode.HasValue)
            {
                errorText = string.Empty;
                return true;
            }

            switch (response.ErrorCode.Value)
            {
                case BindingActionErrorCode.Custom:
                    {
                        errorText = string.Format("{0}: {1}", response.LicenseName, response.ErrorText);
                        return false;
                    }
                case BindingActionErrorCode.LicenseNotFound:
                    {
                        errorText = string.Format("{0}: {1}", response.LicenseName, Resources.ExtendedEditTerminalViewModel_LicenseNotFound);
                        return false;
                    }
                case BindingActionErrorCode.LicenseGettingError:
                    {
                        errorText = string.Format("{0}: {1}", response.LicenseName, Resources.ExtendedEditTerminalViewModel_CantGetLicense);
                        return false;
                    }
                case BindingActionErrorCode.LicenseUpdatingError:
                    {
                        errorText = string.Format("{0}: {1}", response.LicenseName, Resources.ExtendedEditTerminalViewModel_CantUpdateLicense);
                        return false;
                    }
                default:
                    {
                        errorText = string.Format("{0}: {1}", response.LicenseName, Resources.ExtendedEditTerminalViewModel_LicenseUpdatingError);
                        return false;
                    }
            }
        }

        /// <summary>
        /// Same mapping as the unit overload, applied to terminal license binding responses.
        /// Success yields an empty string, which callers ignore because they only read the text on
        /// false.
        /// </summary>
        private bool TryGetErrorText(TerminalLicenseBindingActionResponse response, out string errorText)
        {
            if (response == null)
            {
                errorText = Resources.ExtendedEditTerminalViewModel_License_response_null;
                return false;
            }

            if (!response.ErrorCode.HasValue)
            {
                errorText = string.Empty;
                return true;
            }

            switch (response.ErrorCode.Value)
            {
                case BindingActionErrorCode.Custom:
                    {
                        errorText = string.Format("{0}: {1}", response.LicenseName, response.ErrorText);
                        return false;
                    }
                case BindingActionErrorCode.LicenseNotFound:
                    {
                        errorText = string.Format("{0}: {1}", response.LicenseName, Resources.ExtendedEditTerminalViewModel_LicenseNotFound);
                        return false;
                    }
                case BindingActionErrorCode.LicenseGettingError:
                    {
                        errorText = string.Format("{0}: {1}", response.LicenseName, Resources.ExtendedEditTerminalViewModel_CantGetLicense);
                        return false;
                    }
                case BindingActionErrorCode.LicenseUpdatingError:
                    {
                        errorText = string.Format("{0}: {1}", response.LicenseName, Resources.ExtendedEditTerminalViewModel_CantUpdateLicense);
                        return false;
                    }
                default:
                    {
                        errorText = string.Format("{0}: {1}", response.LicenseName, Resources.ExtendedEditTerminalViewModel_LicenseUpdatingError);
                        return false;
                    }
            }
        }

        /// <summary>
        /// Returns true only for a non-null response with no ErrorCode, and then leaves errorText
        /// null. Failures are formatted as "PortName: message", with server text for Custom and a
        /// general assign-error text for unknown codes.
        /// </summary>
        private bool TryGetPortAssignmentErrorText(TerminalPortAssignmentResponse response, out string errorText)
        {
            if (response == null)
            {
                errorText = Resources.ExtendedEditTerminalViewModel_Ports_ResponseEmpty;
                return false;
            }

            if (!response.ErrorCode.HasValue)
            {
                errorText = null;
                return true;
            }

            switch (response.ErrorCode.Value)
            {
                case TerminalPortAssignmentErrorCode.Custom:
                    {
                        errorText = string.Format("{0}: {1}", response.PortName, response.ErrorText);
                        return false;
                    }
                case TerminalPortAssignmentErrorCode.PortNotFound:
                    {
                        errorText = string.Format("{0}: {1}", response.PortName, Resources.ExtendedEditTerminalViewModel_Ports_PortNotFound);
                        return false;
                    }
                case TerminalPortAssignmentErrorCode.UpdateResponseIsNull:
                    {
                        errorText = string.Format("{0}: {1}", response.PortName, Resources.ExtendedEditTerminalViewModel_Ports_UpdateResponseIsEmpty);
                        return false;
                    }
                default:
                    {
                        errorText = string.Format("{0}: {1}", response.PortName, Resources.ExtendedEditTerminalViewModel_Ports_AssignError);
                        return false;
                    }
            }
        }

        /// <summary>
        /// Returns null when there is no unit tab, for example when no session existed at
        /// construction.
        /// </summary>
        public UnitDto GetUnit()
        {
            return UnitTabViewModel?.GetUnit();
        }

        /// <summary>
        /// Nothing is registered when the unit tab gives no unit. In adding mode, providers without
        /// IsCreationTimeAvailable are skipped. Dictionary.Add throws if two providers report the
        /// same custom data type.
        /// </summary>
        private void FillCustomDataViewProviders()
        {
            var unit = UnitTabViewModel?.GetUnit();
            if (unit == null)
                return;

            var allViewProviders = CustomDataViewController.Instance.GetEditViewProvidersByDomainObjectType(CoreDomainObject.Unit);
            foreach (var provider in allViewProviders)
            {
                if (provider == null)
                    continue;

                if (!provider.IsCreationTimeAvailable && _isInAddingMode)
                    continue;

                var customDataType = provider.GetCustomDataType();

                _customDataViewProviders.Add(customDataType, provider);
            }
        }

        /// <summary>
        /// Returns an empty array when the constructor stopped early and the dictionary was never
        /// created. Providers stored as null are skipped, and order follows dictionary enumeration.
        /// </summary>
        public Tuple<Guid, string>[] GetCustomDataTitles()
        {
            var viewProviders = _customDataViewProviders;
            if (viewProviders == null)
                return new Tuple<Guid, string>[0];

            var sourcesIds = new List<Tuple<Guid, string>>(viewProviders.Count);
            foreach (var viewProvider in viewProviders)
            {
                if (viewProvider.Value == null)
                    continue;

                sourcesIds.Add(new Tuple<Guid, string>(viewProvider.Key, viewProvider.Value.GetTitle()));
            }

            return sourcesIds.ToArray();
        }

        /// <summary>
        /// Returns null for a type with no registered provider. The first request loads the data
        /// and builds the view with IsBusy set, and later requests return the cached view.
        /// </summary>
        public async  Task<FrameworkElement> GetCustomDataViewAsync(Guid customDataType)
        {
            if (!_customDataViewProviders.TryGetValue(customDataType, out var viewProvider) || viewProvider == null)
                return null;

            if (!_viewsByCustomData.TryGetValue(customDataType, out var view) || view == null)
            {
                try
                {
                    IsBusy = true;
                    // IsBusy is cleared in the finally block even if loading throws. The exception
                    // itself still reaches the caller, and nothing is cached in that case.
                    var showResponse = await GetCustomDataEditTab(viewProvider);
                    view = viewProvider.GetViewToEdit(showResponse);
                    // The key comes from the provider's own GetCustomDataType, the same value it
                    // was registered under in FillCustomDataViewProviders.
                    _viewsByCustomData.Add(viewProvider.GetCustomDataType(), view);
                }
                finally
                {
                    IsBusy = false;
                } 
            }

            return view?.View;
        }

        /// <summary>
        /// Fetches the stored custom data of this type for the unit. A NotFound error is replaced
        /// by a response holding the provider's default data, so a unit without stored data still
        /// gets an editable view. Other error codes are returned unchanged, and a null response
        /// yields null.
        /// </summary>
        private async Task<CustomDataResponse> GetCustomDataEditTab(IShowCustomDataViewProvider viewProvider)
        {
            var unit = GetUnit();
            if (unit == null)
                return new CustomDataResponse {ErrorCode = CustomDataErrorCode.NotFound};

            var getCustomDataResponse =
                await CustomDataModel.Instance.GetCustomData(new CustomDataRequest
                {
                    CustomDataType = viewProvider.GetCustomDataType(),
                    DomainObjectType = CoreDomainObject.Unit,
                    DomainObjectId = unit.UnitId
                });

            if (getCustomDataResponse == null)
                return null;

            if (getCustomDataResponse.ErrorCode.HasValue)
            {
                if (getCustomDataResponse.ErrorCode.Value == CustomDataErrorCode.NotFound)
                {
                    return new CustomDataResponse
                    {
                        CustomData = new CustomData
                        {
                            CustomDataType = viewProvider.GetCustomDataType(),
                            DomainObjectId = unit.UnitId,
                            DomainObjectType = CoreDomainObject.Unit,
                            Data = viewProvider.GetDefaultCustomData()
                        }
                    };
                }
            }

            return getCustomDataResponse;
        }

        /// <summary>
        /// Reads data only from views already built and cached. Each entry is stamped with the
        /// current UnitId, and views whose provider returns null data are skipped. An exception
        /// from one view is logged and skipped, so the other views are still saved.
        /// </summary>
        public CustomData[] GetCustomDataForSave()
        {
            var unitDto = GetUnit();
            if (unitDto == null)
                return new CustomData[0];

            if (_customDataViewProviders == null)
                return new CustomData[0];

            var customDataArray = new List<CustomData>(_viewsByCustomData.Count);
            foreach (var view in _viewsByCustomData)
            {
                try
                {
                    if (!_customDataViewProviders.TryGetValue(view.Key, out var showViewProvider) || showViewProvider == null)
                        continue;

                    var customDataValue = showViewProvider.GetCustomData(view.Value.ViewModel);

                    if (customDataValue == null)
                        continue;

                    customDataArray.Add(new CustomData
                    {
                        CustomDataType = showViewProvider.GetCustomDataType(),
                        DomainObjectType = CoreDomainObject.Unit,
                        DomainObjectId = unitDto.UnitId,
                        Data = customDataValue
                    });
                }
                catch (Exception exp)
                {
                    LogManager.ExceptionLog.Error(exp);
                }
            }

            return customDataArray.ToArray();
        }

        /// <summary>
        /// Built the same way as the scope assignment SaveAsync sends, and returns null when there
        /// is no unit tab.
        /// </summary>
        public ObjectScopesAssignment GetScopesAssignment()
        {
            return UnitTabViewModel?.BuildScopesAssignment();
        }

        /// <summary>
        /// Handlers added here are raised on unit-content and terminal-serial changes until
        /// SaveAsync succeeds or RemoveChanged removes them.
        /// </summary>
        public void AddChanged(EventHandler handler)
        {
            _validationChanged += handler;
        }

        public void RemoveChanged(EventHandler handler)
        {
            _validationChanged -= handler;
        }

        #endregion
    }
}
