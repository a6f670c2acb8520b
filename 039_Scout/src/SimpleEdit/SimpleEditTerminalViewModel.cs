/*
 * Edits a cloned terminal and its bound unit in one form and saves the result. Device, setting and
 * unit properties read and write the clone directly, and setters that can change IsValid raise
 * ValidityChanged for listeners registered through AddChanged. The constructor picks the mode from
 * isTerminalReversedWork: when it is true, protocols are filtered by creation restrictions, the
 * terminal goes into the all-company scope and SaveAsync creates it; when false, the current unit
 * is preselected and SaveAsync updates. SaveAsync first creates or updates the terminal, then
 * updates the unit and assigns scopes at the same time, and combines both results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Client.Manager.Terminals;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Terminals;
using Validation;

namespace SimpleEdit
{
    using Scout.Plugins.Core.ObjectOperations;
    using System.Threading.Tasks;

    internal sealed class SimpleEditTerminalViewModel : ViewModelBase
    {
        private ScopeAccessRightAssignmentViewModel _accessViewModel;
        /// <summary>
        /// Clone that device, setting and unit properties read and write. GetTerminal returns it,
        /// and SaveAsync sends it and writes the new TerminalId into it after a create.
        /// </summary>
        private readonly TerminalDto _tempTerminal;
        private DeviceTypeViewModel _selectedProtocol;
        private readonly DeviceTypeViewModel[] _availableProtocols;
        private bool _isShowAutoUpdateFirmware;
        /// <summary>
        /// Cached selection. The SelectedUnit getter rebuilds it when it is null or no longer wraps
        /// the clone's unit.
        /// </summary>
        private UnitViewModel _selectedUnit;
        private ObservableCollection<UnitViewModel> _units;
        private readonly ObservableCollection<TerminalConfigAccessViewModel> _availableConfigAccess;
        private TerminalConfigAccessViewModel _selectedConfigAccess;
        private bool _isAdmin;
        private ObservableCollection<UnitTypeDto> _unitTypes;
        private bool _isBindingToUnit;
        /// <summary>
        /// Holds the unit that was selected when binding was switched off, so that switching
        /// binding back on can restore it.
        /// </summary>
        private UnitViewModel _lastSaveBindingToUnit;

        /// <summary>
        /// Raised with null event args after edits that can change IsValid. AddChanged and
        /// RemoveChanged are the only ways to subscribe, because the event itself is private.
        /// </summary>
        private event EventHandler ValidityChanged;

        public void AddChanged(EventHandler handler)
        {
            ValidityChanged += handler;
        }

        public void RemoveChanged(EventHandler handler)
        {
            ValidityChanged -= handler;
        }

        #region Constructors

        /// <summary>
        /// Steps run in order. Binding, unit type and config access are set first, while Units is
        /// still null. Units and scopes come next, and serial, name and protocol are pushed through
        /// their setters last.
        /// </summary>
        public SimpleEditTerminalViewModel(Func<ScopeDto[]> getAccessibleScopes, int[] visibleScopes, UnitDto[] units, TerminalDto terminal,
            IReadOnlyList<UnitTypeDto> unitTypes, int? initialUnitScopeId, int allCompanyScope, bool isTerminalReversedWork, bool isAdmin)
        {
            IsAdmin = isAdmin;
            _canChangeEnableLog = isTerminalReversedWork;
            _unitTypes = new ObservableCollection<UnitTypeDto>(unitTypes);

            //create copy of terminal and unit for simple editing
            _tempTerminal = terminal.Clone(true);

            // Uses the incoming terminal's device type. The SelectedProtocol assignment at the end
            // of the constructor recomputes this value when a protocol matches.
            IsShowAutoUpdateFirmware = terminal.DeviceId.DeviceType.IsSupportAutoUpdate();

            //set is binding to unit when terminal has Terminal Id and has Unit binding
            if (terminal.TerminalId <= 0)
            {
                // Runs the IsBindingToUnit setter. Units is still null at this point, so
                // SelectedUnit reads as null. Assigning null to it clears the clone's Unit and
                // sets UnitId to 0, so a terminal with TerminalId <= 0 starts without a unit.
                IsBindingToUnit = false;
            }
            else if (_tempTerminal.Unit != null)
            {
                // With no remembered unit, setting true leaves the clone's unit in place, so the
                // unit type lookup below can write to it.
                IsBindingToUnit = true;
                UnitTypeDto unitType;
                if (_tempTerminal.Unit.UnitTypeId.HasValue)
                {
                    // An id missing from the list falls back to the entry with id -1, or to null
                    // if there is none. For example, UnitTypeId 7 with no type 7 in the list
                    // selects the -1 entry.
                    unitType = _unitTypes.FirstOrDefault(t => t.UnitTypeId == _tempTerminal.Unit.UnitTypeId) ??
                        _unitTypes.FirstOrDefault(t => t.UnitTypeId == -1);
                }
                else
                {
                    unitType = _unitTypes.FirstOrDefault(t => t.UnitTypeId == -1);
                }
                // The UnitType setter keeps only ids greater than 0. A -1 fallback therefore
                // leaves the clone's UnitTypeId null.
                UnitType = unitType;
            }
            else
            {
                // The unit is already null here, but the setter still runs the clearing path and
                // sets the clone's UnitId to 0.
                IsBindingToUnit = false;
            }

            //get device types and filter by restrictions
            var deviceTypeViewModels = DeviceTypeModel.Instance.GetDeviceTypes() ?? new DeviceTypeViewModel[0];
            // Restriction filtering applies only in create mode. Update mode offers every device
            // type, so the terminal's existing type can still be matched.
            _availableProtocols = _canChangeEnableLog ? deviceTypeViewModels.Where(viewModel =>
                    !DeviceTypeRestrictionsController.Instance.IsDeviceCreationRestricted(viewModel.DeviceType)).ToArray() :
                deviceTypeViewModels;
            RaisePropertyChanged(() => AvailableProtocols); //bind changed AvailableDeviceTypes

            _availableConfigAccess = new ObservableCollection<TerminalConfigAccessViewModel>(
                TerminalConfigAccessViewModel.GetAvailableConfigAccess());
            RaisePropertyChanged(() => AvailableConfigAccess);

            // Null when the access list is empty.
            TerminalConfigAccessViewModel defaultTerminalConfigAccess = AvailableConfigAccess.Count > 0 ? AvailableConfigAccess[0] : null;
            TerminalConfigAccessViewModel currentTerminalConfigAccess = null;

            // The first entry is the fallback, unless a NotChange entry appears before the match.
            // The loop stops at the terminal's current access type, so a NotChange entry listed
            // after the match does not replace the default.
            foreach (TerminalConfigAccessViewModel terminalConfigAccess in AvailableConfigAccess)
            {
                if (terminalConfigAccess.ConfigAccessType == TerminalConfigAccessType.NotChange)
                {
                    defaultTerminalConfigAccess = terminalConfigAccess;
                }

                if (terminalConfigAccess.ConfigAccessType == terminal.ConfiguratorAccessType)
                {
                    currentTerminalConfigAccess = terminalConfigAccess;
                    break;
                }
            }

            // Assigning through the property also writes ConfigAccessType into the clone. For
            // example, with entries [A, NotChange, B], type B selects B and a type that is not
            // listed selects NotChange.
            SelectedConfigAccess = currentTerminalConfigAccess ?? defaultTerminalConfigAccess;

            //select associated unit
            var scopes = getAccessibleScopes?.Invoke() ?? new ScopeDto[0];
            var sourceUnits = units ?? new UnitDto[0];
            // Only units that have no terminal are offered. In update mode the terminal's own unit
            // is inserted at the front below, so it can be selected as well.
            Units = new ObservableCollection<UnitViewModel>(sourceUnits.Where(u => u.Terminal == null).Select(u => new UnitViewModel(u)));
            int[] terminalScopes;
            if (_canChangeEnableLog)
            {
                // Create mode places the terminal in the all-company scope with the
                // SystemGroupHead role. For example, allCompanyScope 1 and initialUnitScopeId 5
                // give visible scopes {1, 5} and no preselected scopes.
                _tempTerminal.CompanyId = allCompanyScope;
                _tempTerminal.Role = PositionRole.SystemGroupHead; 
                visibleScopes = initialUnitScopeId.HasValue ? new[] { allCompanyScope, initialUnitScopeId.Value } : new[] { allCompanyScope };
                terminalScopes = new int[0];
            }
            else
            {
                //select current unit
                if (terminal.Unit != null)
                {
                    UnitViewModel associatedUnit = new UnitViewModel(terminal.Unit);
                    Units.Insert(0, associatedUnit);
                    // The setter finds this entry by UnitId, which is the first match because it
                    // was inserted at index 0. It then puts its unit on the clone and looks the
                    // unit type up by id; when nothing matches, UnitType becomes null.
                    SelectedUnit = associatedUnit;
                }

                // Update mode preselects every visible scope, using a separate array built by
                // ToArray.
                terminalScopes = visibleScopes.ToArray();
            }

            AccessViewModel = new ScopeAccessRightAssignmentViewModel(scopes, visibleScopes, terminalScopes, null, true, Resources.SimpleEditTerminalViewModel_SelectAllNotificationText);

            // Reassigns the serial so the DeviceId is rebuilt and ValidityChanged fires once the
            // access view model exists.
            Serial = _tempTerminal.DeviceId.SerialId;
            Name = _tempTerminal.Unit?.Name;
            // Null when the terminal's type was filtered out or is unknown. In that case the
            // setter stores Guid.Empty as the device type and IsValid stays false. In create mode
            // a match also clears the cloned firmware version and revision.
            SelectedProtocol = _availableProtocols.FirstOrDefault(p => p.DeviceType == terminal.DeviceId.DeviceType);

        }
        #endregion


        /// <summary>
        /// Set from isTerminalReversedWork. When true, SaveAsync creates instead of updates, the
        /// protocol list is filtered and protocol changes clear the firmware fields. SaveAsync
        /// clears it after a failure that happens once the terminal exists.
        /// </summary>
        private bool _canChangeEnableLog;

        #region DeviceProperties

        public bool CanChangeProtocol => _canChangeEnableLog;

        public string Serial
        {
            get { return _tempTerminal.DeviceId.SerialId; }
            set
            {
                // DeviceId is rebuilt instead of changed in place, and it keeps the current device
                // type.
                _tempTerminal.DeviceId = new Scout.Infrastructure.Devices.DeviceId(value, _tempTerminal.DeviceId.DeviceType);
                RaisePropertyChanged(() => Serial);
                ValidityChanged?.Invoke(this, null); //can change unit, change validity
            }
        }

        public string SimNumber
        {
            get { return _tempTerminal.SimNumber; }
            set
            {
                _tempTerminal.SimNumber = value;
                RaisePropertyChanged(() => SimNumber);
            }
        }

        public string DeviceRevision
        {
            get { return _tempTerminal.DeviceRevision; }
            set
            {
                _tempTerminal.DeviceRevision = value;
                RaisePropertyChanged(() => DeviceRevision);
            }
        }

        public string FirmwareVersion
        {
            get { return _tempTerminal.FirmwareVersion; }
            set
            {
                _tempTerminal.FirmwareVersion = value;
                RaisePropertyChanged(() => FirmwareVersion);
            }
        }

        public DeviceTypeViewModel SelectedProtocol
        {
            get { return _selectedProtocol; }
            set
            {
                _selectedProtocol = value;
                if (_selectedProtocol == null)
                {
                    // Clearing the protocol keeps the serial but sets the device type to
                    // Guid.Empty.
                    _tempTerminal.DeviceId = new Scout.Infrastructure.Devices.DeviceId(_tempTerminal.DeviceId.SerialId, Guid.Empty);
                }
                else
                {
                    _tempTerminal.DeviceId = new Scout.Infrastructure.Devices.DeviceId(_tempTerminal.DeviceId.SerialId, _selectedProtocol.DeviceType);
                    // Uses the property setters so that bound views see the cleared firmware
                    // version and revision.
                    if (CanChangeProtocol)
                    {
                        FirmwareVersion = null;
                        DeviceRevision = null;
                    }

                    // Updated only for a non-null protocol, so clearing the selection keeps the
                    // previous visibility.
                    IsShowAutoUpdateFirmware = _selectedProtocol.DeviceType.IsSupportAutoUpdate();
                }
                RaisePropertyChanged(() => SelectedProtocol);
                RaisePropertyChanged(() => CanChangeFirmwareInformation);
                ValidityChanged?.Invoke(this, null); //can change unit, change validity
            }
        }

        public DeviceTypeViewModel[] AvailableProtocols => _availableProtocols;

        /// <summary>
        /// False when no protocol is selected or when firmware editing is restricted for that
        /// protocol's device type.
        /// </summary>
        public bool CanChangeFirmwareInformation => _selectedProtocol != null && !DeviceTypeRestrictionsController.Instance.IsDeviceFirmwareEditRestricted(_selectedProtocol.DeviceType);

        #endregion

        #region Device Settings
        /// <summary>
        /// Depends on the admin flag, not on the create-mode flag.
        /// </summary>
        public bool CanChangeEnableLog => IsAdmin;

        public string Password
        {
            get { return _tempTerminal.Password; }
            set
            {
                _tempTerminal.Password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public bool EnableLog
        {
            get { return _tempTerminal.EnableLog; }
            set
            {
                // Returning early on an unchanged value avoids a change notification. The other
                // flags below use the same check.
                if (_tempTerminal.EnableLog == value)
                {
                    return;
                }
                _tempTerminal.EnableLog = value;
                RaisePropertyChanged(() => EnableLog);
            }
        }

        public bool EnableAutoUpdateFirmware
        {
            get { return _tempTerminal.EnableAutoUpdateFirmware; }
            set
            {
                if (_tempTerminal.EnableAutoUpdateFirmware == value)
                {
                    return;
                }
                _tempTerminal.EnableAutoUpdateFirmware = value;
                RaisePropertyChanged(() => EnableAutoUpdateFirmware);
            }
        }

        public bool ForbidDataReceive
        {
            get { return _tempTerminal.ForbidDataReceive; }
            set
            {
                if (_tempTerminal.ForbidDataReceive == value)
                {
                    return;
                }
                _tempTerminal.ForbidDataReceive = value;
                RaisePropertyChanged(() => ForbidDataReceive);
            }
        }

        public bool IsShowAutoUpdateFirmware
        {
            get { return _isShowAutoUpdateFirmware; }
            set
            {
                _isShowAutoUpdateFirmware = value;
                RaisePropertyChanged(() => IsShowAutoUpdateFirmware);
            }
        }
        #endregion
        #region Unit

        public UnitViewModel SelectedUnit
        {
            get
            {
                // Units is null during the first constructor steps. Returning null here lets the
                // IsBindingToUnit setter run before the list exists.
                if (Units == null)
                {
                    return null;
                }

                // The != test compares the cached wrapper's unit with the clone's current unit.
                // When they differ, the selection is found again by the clone's UnitId.
                if ((_selectedUnit == null) || (_selectedUnit.Unit != _tempTerminal.Unit))
                {
                    _selectedUnit = Units.FirstOrDefault(unit => unit.UnitId == _tempTerminal.UnitId);
                }

                return _selectedUnit;
            }
            set
            {
                // если значение было выбрано в выпадающем списке
                if (value != null)
                {
                    // The instance stored is the one in Units with the same UnitId, not the one
                    // passed in. A value missing from Units is handled like clearing.
                    _selectedUnit = Units.FirstOrDefault(unit => unit.UnitId == value.UnitId);
                }
                else
                {
                    _selectedUnit = null;
                }

                // если в выпадающем списке было выбрано значение или после нажатия на кнопку [x] чтобы очистить выбранное значение
                if (_selectedUnit != null)
                {
                    _tempTerminal.Unit = _selectedUnit.Unit;
                    // A unit type id with no match in UnitTypes gives null, which the UnitType
                    // setter turns into a null UnitTypeId.
                    UnitType = UnitTypes.FirstOrDefault(u => u.UnitTypeId == _selectedUnit.UnitTypeId);
                }
                else
                {
                    //запишем все значения в параметры модели, если SelectedUnit != null, то они выставятся в onChanged этого свойства 
                    _tempTerminal.Unit = null;
                    // Clearing here uses UnitId 0. SaveAsync writes null instead when binding is
                    // off.
                    _tempTerminal.UnitId = 0;
                }

                //оповестим другие view, которые используют эту модель об обновлении свойства 
                RaiseAllPropertiesChanged();
                // Selecting or clearing a unit decides whether IsValid requires a unit and a name.
                ValidityChanged?.Invoke(this, null);
            }
        }

        public ObservableCollection<UnitViewModel> Units
        {
            get { return _units; }
            set
            {
                if (_units == value)
                {
                    return;
                }
                _units = value;
                RaisePropertyChanged(() => Units);
            }
        }

        public ObservableCollection<TerminalConfigAccessViewModel> AvailableConfigAccess => _availableConfigAccess;

        public TerminalConfigAccessViewModel SelectedConfigAccess
        {
            get { return _selectedConfigAccess; }
            set
            {
                _selectedConfigAccess = value;
                // Writes the chosen access type straight into the clone.
                ConfigAccessType = value.ConfigAccessType;
                RaisePropertyChanged(() => SelectedConfigAccess);
            }
        }

        public TerminalConfigAccessType ConfigAccessType
        {
            get { return _tempTerminal.ConfiguratorAccessType; }
            private set { _tempTerminal.ConfiguratorAccessType = value; }
        }

        public bool IsAdmin
        {
            get { return _isAdmin; }
            private set { _isAdmin = value; }
        }

        /// <summary>
        /// True only while the clone holds a unit. IsBindingToUnit and SelectedUnit change it.
        /// </summary>
        public bool HasUnit => _tempTerminal.Unit != null;


        public string Name
        {
            get { return _tempTerminal.Unit?.Name; }
            set
            {
                // Without a unit the value is dropped. Validity is still signalled because IsValid
                // checks Name when binding is on.
                if (_tempTerminal.Unit != null)
                {
                    _tempTerminal.Unit.Name = value;
                    RaisePropertyChanged(() => Name);
                }
                ValidityChanged?.Invoke(this, null); //can change unit, change validity
            }
        }

        public string Description
		{
			// The unit getters return null when the clone has no unit. The setters write to the
			// clone's unit directly.
			get { return _tempTerminal.Unit?.Description; }
			set
			{
				_tempTerminal.Unit.Description = value;
				RaisePropertyChanged(() => Description);
			}
		}

        public string GarageNumber
        {
            get { return _tempTerminal.Unit?.GarageNumber; }
            set
            {
                _tempTerminal.Unit.GarageNumber = value;
                RaisePropertyChanged(() => GarageNumber);
            }
        }

        public string StateNumber
        {
            get { return _tempTerminal.Unit?.StateNumber; }
            set
            {
                // Skips the write and the notification when the value is unchanged. Model, Brand,
                // VinNumber, Registration, Year, Color and Owner follow the same pattern.
                if (_tempTerminal.Unit.StateNumber == value)
                {
                    return;
                }
                _tempTerminal.Unit.StateNumber = value;
                RaisePropertyChanged(() => StateNumber);
            }
        }
        
		public string Model 
		{ 
			get {  return _tempTerminal.Unit?.Model; }
			set
			{
				if (_tempTerminal.Unit.Model == value)
				{
					return;
				}
				_tempTerminal.Unit.Model = value;
				RaisePropertyChanged(() => Model);
			}
		}

		public string Brand 
		{ 
			get {  return _tempTerminal.Unit?.Brand; }
			set
			{
				if (_tempTerminal.Unit.Brand == value)
				{
					return;
				}
				_tempTerminal.Unit.Brand = value;
				RaisePropertyChanged(() => Brand);
			}
		}

		public string VinNumber 
		{ 
			get {  return _tempTerminal.Unit?.VinNumber; }
			set
			{
				if (_tempTerminal.Unit.VinNumber == value)
				{
					return;
				}
				_tempTerminal.Unit.VinNumber = value;
				RaisePropertyChanged(() => VinNumber);
			}
		}

		public string Registration 
		{ 
			get {  return _tempTerminal.Unit?.Registration; }
			set
			{
				if (_tempTerminal.Unit.Registration == value)
				{
					return;
				}
				_tempTerminal.Unit.Registration = value;
				RaisePropertyChanged(() => Registration);
			}
		}

		public string Year 
		{ 
			get {  return _tempTerminal.Unit?.Year; }
			set
			{
				if (_tempTerminal.Unit.Year == value)
				{
					return;
				}
				_tempTerminal.Unit.Year = value;
				RaisePropertyChanged(() => Year);
			}
		}
        
		public string Color 
		{ 
			get {  return _tempTerminal.Unit?.Color; }
			set
			{
				if (_tempTerminal.Unit.Color == value)
				{
					return;
				}
				_tempTerminal.Unit.Color = value;
				RaisePropertyChanged(() => Color);
			}
		}

        public UnitTypeDto UnitType
        {
            get { return _tempTerminal.Unit?.UnitType; }
            set
            {
                _tempTerminal.Unit.UnitType = value;
                // Only positive ids are kept. For example, 4 stays 4, while -1, 0 or a null value
                // store null.
                _tempTerminal.Unit.UnitTypeId = value?.UnitTypeId > 0 ? value.UnitTypeId : (int?)null;
                RaisePropertyChanged(() => UnitType);
            }
        }

        public ObservableCollection<UnitTypeDto> UnitTypes
        {
            get { return _unitTypes; }
            set
            {
                if (_unitTypes == value)
                {
                    return;
                }
                _unitTypes = value;
                RaisePropertyChanged(() => UnitTypes);
            }
        }

        public string Owner
        {
            get { return _tempTerminal.Unit?.Owner; }
            set
            {
                if (_tempTerminal.Unit.Owner == value)
                {
                    return;
                }
                _tempTerminal.Unit.Owner = value;
                RaisePropertyChanged(() => Owner);
            }
        }

		public bool IsBindingToUnit
		{
			get { return _isBindingToUnit; }
			set
			{
				//сохраним последнее выбранное транспортное средство, чтобы 
				//при повторной установке галочки bind to unit - значение подставилось автоматически
				_isBindingToUnit = value;
				// Field is set before SelectedUnit changes, so the validity check raised by that
				// setter already sees the new binding state.
				if (_isBindingToUnit)
				{
					// Restores the remembered unit only if one was saved. Otherwise the current
					// selection stays as it is.
					if (_lastSaveBindingToUnit != null)
						SelectedUnit = _lastSaveBindingToUnit;
				}
				else
				{
					// Remembers the selection before clearing it. Clearing removes the clone's
					// Unit and sets UnitId to 0.
					_lastSaveBindingToUnit = SelectedUnit;
					SelectedUnit = null;
				}

				RaisePropertyChanged(() => IsBindingToUnit);
				// HasUnit changes when the unit is set or cleared, so it is refreshed together
				// with the binding flag.
				RaisePropertyChanged(() => HasUnit);
				RaisePropertyChanged(() => SelectedUnit);
                ValidityChanged?.Invoke(this, null); //can change unit, change validity
			}
		}

        #endregion
        #region Access Rights

        public ScopeAccessRightAssignmentViewModel AccessViewModel
        {
            get { return _accessViewModel; }
            private set
            {
                _accessViewModel = value;
                RaisePropertyChanged(() => AccessViewModel);
            }
        }

        #endregion

        public TerminalDto GetTerminal()
        {
            // Returns the working clone itself, including any TerminalId written by a successful
            // create.
            return _tempTerminal;
        }

        public ObjectScopesAssignment GetScopesAssignment2()
        {
            var terminal = _tempTerminal;
            // Uses the clone's TerminalId, which after a create is the new id from the server.
            // Returns null when no access view model is set.
            return AccessViewModel?.GetScopesAssignment(terminal?.TerminalId ?? 0);
        }

        public async Task<ObjectOperationResponse> SaveAsync()
        {
            var terminal = _tempTerminal;
            if (terminal == null)
            {
                return new ObjectOperationResponse(false);
            }

            var errorTextStringBuilder = new StringBuilder();
            // Normalises the clone before sending. When bound, UnitId is copied from the unit, or
            // null if there is none. When unbound, the unit and its id are removed.
            if (IsBindingToUnit)
            {
                terminal.UnitId = terminal.Unit?.UnitId;
            }
            else
            {
                terminal.Unit = null;
                terminal.UnitId = null;
            }

            // Turns the callback-based model calls into an awaitable result. Each callback
            // completes its source exactly once, with true or false.
            var terminalCreateUpdateTask = new TaskCompletionSource<bool>();

            if (_canChangeEnableLog)
            {
                TerminalsModel.Instance.RequestCreateTerminal(terminal, (response) =>
                {
                    // A create also counts as failed when the response carries no Id. An empty or
                    // whitespace ErrorText falls back to the generic update error text.
                    if ((response == null) || !response.Result || (response.Id == null))
                    {
                        if (response != null)
                        {
                            errorTextStringBuilder.Append(!string.IsNullOrWhiteSpace(response.ErrorText)
                                ? response.ErrorText
                                : Resources.Terminals_UpdateTerminalError);
                        }
                        else
                        {
                            errorTextStringBuilder.Append(Resources.Terminals_UpdateTerminalError);
                        }

                        terminalCreateUpdateTask.SetResult(false);
                        return;
                    }

                    // Stores the new id so that the scope assignment and any later save refer to
                    // the created terminal.
                    terminal.TerminalId = response.Id.Value;
                    terminalCreateUpdateTask.SetResult(true);
                });
            }
            else
            {
                TerminalsModel.Instance.RequestUpdateTerminal(terminal, (response) =>
                {
                    if ((response == null) || !response.Result)
                    {
                        if (response != null)
                        {
                            errorTextStringBuilder.Append(!string.IsNullOrWhiteSpace(response.ErrorText)
                                ? response.ErrorText
                                : Resources.Terminals_UpdateTerminalError);
                        }
                        else
                        {
                            errorTextStringBuilder.Append(Resources.Terminals_UpdateTerminalError);
                        }

                        terminalCreateUpdateTask.SetResult(false);
                        return;
                    }

                    terminalCreateUpdateTask.SetResult(true);
                });
            }

            // A failed terminal step stops here, before the unit update and scope assignment. The
            // error text built by the callback is returned.
            if (!await terminalCreateUpdateTask.Task)
            {
                return new ObjectOperationResponse(false, errorTextStringBuilder.ToString());
            }

            var terminalUnitUpdateTask = new TaskCompletionSource<bool>();
            var terminalAssignScopesUpdateTask = new TaskCompletionSource<bool>();

            // The unit update is requested only when the clone still has a unit. Otherwise that
            // step is marked successful at once.
            if (terminal.Unit != null)
            {
                UnitsModel.Instance.RequestUpdateUnit(terminal.Unit, operationResponse =>
                {
                    if (operationResponse == null || !operationResponse.Result)
                    {
                        if (operationResponse != null)
                        {
                            errorTextStringBuilder.Append(!string.IsNullOrWhiteSpace(operationResponse.ErrorText)
                                ? operationResponse.ErrorText
                                : Resources.Terminals_UpdateTerminalError);
                        }
                        else
                        {
                            errorTextStringBuilder.Append(Resources.Terminals_UpdateTerminalError);
                        }

                        terminalUnitUpdateTask.SetResult(false);
                        return;
                    }

                    terminalUnitUpdateTask.SetResult(true);
                });
            }
            else
            {
                terminalUnitUpdateTask.SetResult(true);
            }

            var request = GetScopesAssignment2();
            // The assignment callback carries no result, so this step counts as successful
            // whenever the callback runs.
            TerminalsModel.Instance.RequestAssignScopes(request, () => { terminalAssignScopesUpdateTask.SetResult(true); });

            // The unit update and scope assignment run at the same time. Only the unit step
            // appends to the shared error text.
            await Task.WhenAll(terminalUnitUpdateTask.Task, terminalAssignScopesUpdateTask.Task);

            ObjectOperationResponse result;
            // Both tasks have finished after WhenAll, so reading Result does not block.
            if (terminalUnitUpdateTask.Task.Result && terminalAssignScopesUpdateTask.Task.Result)
            {
                result = new ObjectOperationResponse(true);
            }
            else
            {
                result = new ObjectOperationResponse(false, errorTextStringBuilder.ToString());
            }

            if (!result.Result)
            {
                //the terminal is already saved, so a repeated save updates it
                _canChangeEnableLog = false;
            }

            return result;
        }

        #region Validation

        /// <summary>
        /// Returns one error text per bound field, or an empty string when there is none. Name is
        /// checked here even when binding is off, while IsValid checks it only when bound.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string error;
                
                if (columnName == nameof(Serial))
                {
                    if (!InputValidator.IsSerialIdValid(Serial, out error))
                    {
                        return error;
                    }
                }

                if (columnName == nameof(Name))
                {
                    if (string.IsNullOrEmpty(Name))
                    {
                        return Resources.Validation_EmptyField;
                    }
                }

                if (columnName == nameof(SelectedProtocol))
                {
                    if (SelectedProtocol == null)
                    {
                        return Resources.Validation_EmptyField;
                    }
                }

                if (columnName == nameof(SelectedUnit))
                {
                    // A missing unit is an error only while binding is on.
                    if (IsBindingToUnit && (SelectedUnit == null))
                    {
                        return Resources.Validation_EmptyField;
                    }
                }

                return string.Empty;
            }
        }

        public override bool IsValid
        {
            get
            {
                // A bound terminal needs a unit with a non-empty name. For example, binding on
                // with no unit selected is invalid, while binding off skips the name check.
                if (IsBindingToUnit && (!HasUnit || string.IsNullOrEmpty(Name)))
                {
                    return false;
                }

                string errorMessage;
                if (!InputValidator.IsSerialIdValid(Serial, out errorMessage))
                {
                    return false;
                }

                // After the serial check passes, a selected protocol is the last requirement.
                return SelectedProtocol != null;
            }
        }

        #endregion
    }
}
