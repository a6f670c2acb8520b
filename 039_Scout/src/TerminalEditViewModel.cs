/*
 * Edits a working copy of a terminal's settings for a form: protocol, serial, SIM and firmware
 * data, configurator access, log and data-receive flags, the unit it is bound to, and scope access
 * rights. The constructor clones the terminal, fills the protocol, configurator-access and unit
 * lists, and picks a mode: dealers get a new unit created and their company's rights, while other
 * users may bind to a given unit and get the passed status rights. Property setters write straight
 * into the clone and report outward through the callbacks given to the constructor. GetTerminal
 * and BuildScopesAssignment read out the result, and IsValid and the indexer report validation.
 */
#pragma warning disable 1591

using System;
using System.Collections.ObjectModel;
using System.Linq;

using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Infrastructure.Client;

using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Scout.Plugins.Core.Client.Manager.Terminals;

using Validation;

internal sealed class TerminalEditViewModel : ViewModelBase
{
    /// <summary>
    /// Working copy that every property reads and writes; GetTerminal returns this instance, not
    /// the one passed to the constructor.
    /// </summary>
    private readonly TerminalDto terminalClone;
    /// <summary>
    /// Callbacks supplied by the owner. Setters call them directly with no null check, so all four
    /// must be non-null.
    /// </summary>
    private readonly Action<string> SaveSerial;
    private readonly Action<UnitDto> UnitChanged;
    private readonly Action<Guid> ProtocolChanged;
    private readonly Action NotifyChanges;

    private DeviceTypeViewModel selectedProtocol;
    private UnitViewModel selectedUnit;
    private ObservableCollection<UnitViewModel> units;
    private TerminalConfigAccessViewModel selectedConfigAccess;
    private bool isBindingToUnit;
    private bool isCreatingUnit;
    private ScopeAccessRightAssignmentViewModel accessViewModel;

    public bool IsAdmin { get; private set; }

    public TerminalEditViewModel(Func<ScopeDto[]> getScopes, int[] statusRightsIDs,
                                UnitDto[] linkedUnits, TerminalDto terminal, UnitDto selectedUnit,
                                int? parentCompanyId, int CompanyId, bool IsDealer, bool IsAdmin,
                                Action<string> saveSerial, Action<UnitDto> unitChanged, Action notifyChanges, Action<Guid> protocolChanged)
    {
        // Callbacks are stored before any setter runs, because the SelectedProtocol,
        // IsCreatingUnit and IsBindingToUnit setters below invoke them during construction.
        terminalClone = terminal.Clone(false);

        this.IsAdmin = IsAdmin;
        this.IsDealer = IsDealer;

        SaveSerial = saveSerial;
        UnitChanged = unitChanged;
        ProtocolChanged = protocolChanged;
        NotifyChanges = notifyChanges;

        IsShowAutoUpdateFirmware = terminal.DeviceId.DeviceType.IsSupportAutoUpdate();

        var allProtocols = DeviceTypeModel.Instance.GetDeviceTypes() ?? new DeviceTypeViewModel[0];
        // Dealers only see protocols for which device creation is not restricted.
        AvailableProtocols = IsDealer 
            ? allProtocols.Where(viewModel => !DeviceTypeRestrictionsController.Instance.IsDeviceCreationRestricted(viewModel.DeviceType)).ToArray()
            : allProtocols;

        RaisePropertyChanged("AvailableProtocols");

        // Runs the full setter. For a dealer this clears FirmwareVersion and DeviceRevision on the
        // clone. If no offered protocol matches the terminal's type, the selection is null, the
        // device type becomes Guid.Empty, and ProtocolChanged receives Guid.Empty.
        SelectedProtocol = AvailableProtocols.FirstOrDefault(p => p.DeviceType == terminal.DeviceId.DeviceType);

        AvailableConfigAccess = new ObservableCollection<TerminalConfigAccessViewModel>(TerminalConfigAccessViewModel.GetAvailableConfigAccess());
       
        RaisePropertyChanged("AvailableConfigAccess");

        // Fallback order for the configurator access: the entry matching the terminal's type, then
        // the NotChange entry, then the first entry. The loop stops at the first match, so a NotChange
        // entry that comes after the match is never looked at.
        var configAccessLogin = AvailableConfigAccess.Count > 0 ? AvailableConfigAccess[0] : null;
        TerminalConfigAccessViewModel configAccessForType = null;
        foreach (var configAccess in AvailableConfigAccess)
        {
            if (configAccess.ConfigAccessType == TerminalConfigAccessType.NotChange)
            {
                configAccessLogin = configAccess;
            }

            if (configAccess.ConfigAccessType == terminal.ConfiguratorAccessType)
            {
                configAccessForType = configAccess;
                break;
            }
        }

        // The setter also writes the chosen entry's type back into the clone. A terminal whose
        // type is not offered is therefore saved with NotChange or the first entry's type.
        SelectedConfigAccess = configAccessForType ?? configAccessLogin;

        var scopes = getScopes?.Invoke() ?? new ScopeDto[0];

        var units = linkedUnits ?? new UnitDto[0];
        // Only linked units that have no terminal yet are offered for binding.
        Units = new ObservableCollection<UnitViewModel>(units.Where(u => u.Terminal == null).Select(u => new UnitViewModel(u)));

        if (IsDealer)
        {
            // CompanyId must be set before IsCreatingUnit, because the unit built in that setter
            // copies the clone's CompanyId.
            terminalClone.CompanyId = CompanyId;
            terminalClone.Role = PositionRole.Support;
            // Sets IsBindingToUnit to false and passes a new support-role unit, named after the
            // current serial, to UnitChanged.
            IsCreatingUnit = true;

            // The rights editor starts with the dealer's company and, if known, its parent
            // company, for example { 12, 3 }, and an empty second list.
            var ids = parentCompanyId != null ? new[] { CompanyId, (int)parentCompanyId } : new[] { CompanyId };
            AccessViewModel = new ScopeAccessRightAssignmentViewModel(scopes,
                                                              ids,
                                                              new int[0],
                                                              null,
                                                              true,
                                                              Resources.ExtendedEditTerminalTabViewModel_SelectAllNotificationText);
        }
        else
        {
            if (selectedUnit != null)
            {
                // Clears IsCreatingUnit. The unit view model is assigned below through the field,
                // so neither UnitChanged nor NotifyChanges runs again for it.
                IsBindingToUnit = true;

                var unit = new UnitViewModel(selectedUnit);
                // The given unit is put first even if it already has a terminal and so was
                // filtered out above.
                Units.Insert(0, unit);

                this.selectedUnit = unit;

                RaisePropertyChanged("SelectedUnit");
            }

            // Same ids as the status rights, passed as a separate array so the two arguments are
            // distinct instances.
            var rightsIds = statusRightsIDs.ToArray();
            AccessViewModel = new ScopeAccessRightAssignmentViewModel(scopes,
                                                              statusRightsIDs,
                                                              rightsIds,
                                                              null,
                                                              true,
                                                              Resources.ExtendedEditTerminalTabViewModel_SelectAllNotificationText);
        }
    }

    private bool IsDealer { get; set; }

    public bool CanChangeProtocol { get { return IsDealer; } }

    public string Serial
    {
        // Keeps the device type and replaces only the serial, since the DeviceId is rebuilt as a
        // whole.
        get { return terminalClone.DeviceId.SerialId; }
        set
        {
            terminalClone.DeviceId = new DeviceId(value, terminalClone.DeviceId.DeviceType);
            
            // While a new unit is being created, the owner is given each serial change so the unit
            // name can follow it. No change notification for Serial is raised here.
            if(IsCreatingUnit)
            {
                SaveSerial(value); 
            }
                
            NotifyChanges();
        }
    }

    public string SimNumber
    {
        get { return terminalClone.SimNumber; }
        set
        {
            terminalClone.SimNumber = value;
            RaisePropertyChanged("SimNumber");
        }
    }

    public string DeviceRevision
    {
        get
        { 
            return terminalClone.DeviceRevision;
        }
        set
        { 
            terminalClone.DeviceRevision = value;
            RaisePropertyChanged("DeviceRevision");
        }
    }
    
    public string FirmwareVersion
    {
        get
        {
            return terminalClone.FirmwareVersion;
        }
        set
        {
            terminalClone.FirmwareVersion = value;
            RaisePropertyChanged("FirmwareVersion");
        }
    }

    public DeviceTypeViewModel SelectedProtocol
    {
        get { return selectedProtocol; }
        set
        {
            selectedProtocol = value;
            // Clearing the protocol keeps the serial and sets the type to Guid.Empty.
            // IsShowAutoUpdateFirmware keeps its last value.
            if (selectedProtocol == null)
            {
                terminalClone.DeviceId = new DeviceId(terminalClone.DeviceId.SerialId, Guid.Empty);
            }
            else
            {
                terminalClone.DeviceId = new DeviceId(terminalClone.DeviceId.SerialId, selectedProtocol.DeviceType);
                IsShowAutoUpdateFirmware = selectedProtocol.DeviceType.IsSupportAutoUpdate();

                // For dealers, changing protocol drops firmware version and revision, because they
                // belong to the previous device type.
                if (CanChangeProtocol)
                {
                    FirmwareVersion = null;
                    DeviceRevision = null;
                }
            }
            
            RaisePropertyChanged("SelectedProtocol");
            // CanChangeFirmwareInformation depends on the selected protocol, so it is refreshed
            // here.
            RaisePropertyChanged("CanChangeFirmwareInformation");

            ProtocolChanged(terminalClone.DeviceId.DeviceType);

            NotifyChanges();
        }
    }

    public DeviceTypeViewModel[] AvailableProtocols { get; }

    public bool CanChangeFirmwareInformation
    {
        get
        {
            // False with no protocol, or when firmware editing is restricted for the selected
            // device type.
            return SelectedProtocol != null && !DeviceTypeRestrictionsController.Instance.IsDeviceFirmwareEditRestricted(SelectedProtocol.DeviceType);
        }
    }

    public bool CanChangeEnableLog { get { return IsAdmin; } }

    public string Password
    {
        get { return terminalClone.Password; }
        set
        {
            terminalClone.Password = value;
            RaisePropertyChanged("Password");
        }
    }

    public bool EnableLog
    {
        get
        {  
            return terminalClone.EnableLog; 
        }
        set
        {
            // Equal values return early, so no change notification is raised.
            if (terminalClone.EnableLog == value)
            {
                return;
            }

            terminalClone.EnableLog = value; 
            RaisePropertyChanged("EnableLog");
        }
    }

    public bool ForbidDataReceive
    {
        get { return terminalClone.ForbidDataReceive; }
        set
        {
            if (terminalClone.ForbidDataReceive == value)
            {
                return;
            }                
            
            terminalClone.ForbidDataReceive = value;
            RaisePropertyChanged("ForbidDataReceive");
        }
    }

    /// <summary>
    /// Relies on the ordering of PositionRole values: Support and every higher role may change it.
    /// Dealers may change it whatever the role.
    /// </summary>
    public bool CanChangeForbidDataReceive { get { return IsDealer || terminalClone.Role >= PositionRole.Support; } }

    public bool EnableAutoUpdateFirmware
    {
        get
        {
            return terminalClone.EnableAutoUpdateFirmware;
        }
        set
        {
            if (terminalClone.EnableAutoUpdateFirmware == value)
            {
                return;
            }

            terminalClone.EnableAutoUpdateFirmware = value;
            RaisePropertyChanged("EnableAutoUpdateFirmware");
        }
    }

    private bool isShowAutoUpdateFirmware;
    public bool IsShowAutoUpdateFirmware
    {
        get 
        {
            return isShowAutoUpdateFirmware;
        }
        set
        {
            isShowAutoUpdateFirmware = value;
            RaisePropertyChanged("IsShowAutoUpdateFirmware");
        }
    }

    public UnitViewModel SelectedUnit
    {
        get
        {
            // Null until the constructor has filled Units.
            if (Units == null)
            {
                return null;
            }

            return selectedUnit;
        }
        set
        {
            // The comparison is by reference, so an equal unit in a different instance still goes
            // through the lookup.
            if (selectedUnit == value)
            {
                return;
            }

            if(value != null)
            {
                // Maps the incoming item to the instance held in Units by UnitId, so the selection
                // is always an item of the list. An id that is not in the list makes the selection
                // null.
                selectedUnit = Units.FirstOrDefault(unit => unit.UnitId == value.UnitId);
            }

            UnitChanged(selectedUnit?.Unit);

            RaisePropertyChanged("SelectedUnit");
            NotifyChanges();
        }
    }

    public ObservableCollection<UnitViewModel> Units
    {
        get { return units; }
        set
        {
            if (units == value)
            {
                return;
            }
            units = value;
            RaisePropertyChanged("Units");
        }
    }

    public ObservableCollection<TerminalConfigAccessViewModel> AvailableConfigAccess { get; }
    public TerminalConfigAccessViewModel SelectedConfigAccess
    {
        get { return selectedConfigAccess; }
        set
        {
            selectedConfigAccess = value;
            // Stores the choice in the clone immediately, so ConfigAccessType always follows the
            // selected entry.
            ConfigAccessType = value.ConfigAccessType;

            RaisePropertyChanged("SelectedConfigAccess");
        }
    }

    public TerminalConfigAccessType ConfigAccessType
    {
        get { return terminalClone.ConfiguratorAccessType; }
        private set { terminalClone.ConfiguratorAccessType = value; }
    }

    public bool IsBindingToUnit
    {
        get { return isBindingToUnit; }
        set
        {
            // Binding to an existing unit and creating a new one are mutually exclusive. The field
            // is written before the other flag is changed, so that setter sees this mode as active
            // and does not send UnitChanged(null).
            isBindingToUnit = value;

            if (isBindingToUnit)
            {
                IsCreatingUnit = false;
                UnitChanged(selectedUnit?.Unit);
            }
            else
            {
                // The unit is cleared only when neither mode remains active.
                if (!IsCreatingUnit)
                {
                    UnitChanged(null);
                }
            }

            NotifyChanges();
            RaisePropertyChanged("SelectedUnit");
            RaisePropertyChanged("IsBindingToUnit");
        }
    }

    public bool IsCreatingUnit
    {
        get { return isCreatingUnit; }
        set
        {
            // Mirrors IsBindingToUnit: the field is set before the cross call, and turning
            // creation off clears the unit only if binding is off too.
            isCreatingUnit = value;

            if (isCreatingUnit)
            {
                IsBindingToUnit = false;
                // The name is the serial at this moment; later serial edits reach the owner
                // through SaveSerial.
                var createUnit = new UnitDto() { Name = Serial, Role = PositionRole.Support, CompanyId = terminalClone.CompanyId };
                UnitChanged(createUnit);
            }
            else
            {
                if(!IsBindingToUnit)
                {
                    UnitChanged(null);
                }
            }

            RaisePropertyChanged("IsCreatingUnit");
        }
    }

    public ScopeAccessRightAssignmentViewModel AccessViewModel
    {
        get { return accessViewModel; }
        private set
        {
            accessViewModel = value;
            RaisePropertyChanged("AccessViewModel");
        }
    }

    public ObjectScopesAssignment BuildScopesAssignment()
    {
        // A clone without a TerminalId, such as a new terminal, is assigned under id 0.
        return AccessViewModel?.GetScopesAssignment(terminalClone?.TerminalId ?? 0);
    }

    public TerminalDto GetTerminal() => terminalClone;

    public override string this[string columnName]
    {
        get
        {
            string message;
            // Returns the validator's message for an invalid serial, a required-field message for
            // a missing protocol, or a missing unit while binding, and an empty string when the
            // named property has no error.
            if (columnName == "Serial" && !InputValidator.IsSerialIdValid(Serial, out message))
            {
                return message;
            }

            if (columnName == "SelectedProtocol" && SelectedProtocol == null)
            {
                return Resources.Validation_EmptyField;
            }

            if (columnName == "SelectedUnit" && IsBindingToUnit && SelectedUnit == null)
            {
                return Resources.Validation_EmptyField;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Valid only when the serial passes InputValidator, a protocol is selected, and a unit is
    /// selected while binding is on.
    /// </summary>
    public override bool IsValid { get { return IsValidSerial(Serial) && IsValidUnit(); } }

    private bool IsValidSerial(string serial)
    {
        string message;
        // The validator's message is discarded; the indexer shows it instead.
        if (!InputValidator.IsSerialIdValid(serial, out message))
        {
            return false;
        }

        return true;
    }

    private bool IsValidUnit()
    {
        // Checks the protocol here too, so a form with a valid serial and no protocol is invalid.
        if(selectedProtocol == null)
        {
            return false;
        }

        if (IsBindingToUnit && SelectedUnit == null)
        {
            return false;
        }

        return true;
    }
}
