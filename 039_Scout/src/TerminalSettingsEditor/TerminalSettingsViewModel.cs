/*
 * Edits a terminal's settings on a private clone of the supplied DTO, so the caller's object is
 * never written through this view model. Property setters write straight into that clone, and
 * GetTerminal returns the same clone instance. The constructor resolves the device type from
 * DeviceTypeModel, builds the configurator-access options and selects one. Validation covers only
 * Serial: IsValid, the column indexer and the SerialChanged event all concern that one field. Edit
 * permissions come from the admin flag, the access level and per-device-type firmware
 * restrictions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Manager.Terminals;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Terminals;
using Validation;

namespace TerminalSettingsEditor
{
    sealed class TerminalSettingsViewModel : ViewModelBase
    {
        #region Fields
        readonly bool _isAdmin;                                         // признак, является ли текущий пользователь - администратором
        readonly int? _accessLevel;
        readonly TerminalDto _terminalDto;                              // клон редактируемого/создаваемого экземпляра терминала
        EventHandler _validationChanged;

        readonly DeviceTypeViewModel _deviceType;
        readonly ObservableCollection<TerminalConfigAccessViewModel> _availableConfigAccess;
        TerminalConfigAccessViewModel _selectedConfigAccess;
        bool _isShowAutoUpdateController;
        #endregion //Fields

        #region .ctor

        /// <summary>
        /// The clone is taken before any other step, and every later read of DTO values goes
        /// through it, except the two comparisons against terminalDto.DeviceId.DeviceType and
        /// terminalDto.ConfiguratorAccessType.
        /// </summary>
        public TerminalSettingsViewModel(TerminalDto terminalDto, int? accessLevel, bool isAdmin)
        {
            _isAdmin = isAdmin;
            _accessLevel = accessLevel;
            _terminalDto = terminalDto.Clone(false);

            IsShowAutoUpdateFirmware = _terminalDto.DeviceId.DeviceType.IsSupportAutoUpdate();

            var supportedTypes = DeviceTypeModel.Instance.GetDeviceTypes() ?? new DeviceTypeViewModel[0];
            // Stays null when the terminal's device type is not among the supported types, which
            // makes DeviceProtocol null and CanChangeFirmwareInformation false.
            _deviceType = supportedTypes.FirstOrDefault(p => p.DeviceType == terminalDto.DeviceId.DeviceType);

            _availableConfigAccess = new ObservableCollection<TerminalConfigAccessViewModel>(TerminalConfigAccessViewModel.GetAvailableConfigAccess());
            RaisePropertyChanged(() => AvailableConfigAccess);

            // Fallback starts as the first option and is replaced by the Administrator option if
            // the scan reaches it. For options [A, Administrator, B]: a DTO type of B selects B; a
            // type missing from the list selects Administrator; with no Administrator entry it
            // selects A.
            TerminalConfigAccessViewModel defaultAdmin = _availableConfigAccess.Count > 0 ? _availableConfigAccess[0] : null;
            TerminalConfigAccessViewModel current = null;
            foreach (var c in _availableConfigAccess)
            {
                if (c.ConfigAccessType == TerminalConfigAccessType.Administrator)
                    defaultAdmin = c;

                if (c.ConfigAccessType == terminalDto.ConfiguratorAccessType)
                {
                    current = c;
                    break;
                }
            }

            SelectedConfigAccess = current ?? defaultAdmin;
        }
        #endregion // Constructors

        #region Validation

        /// <summary>
        /// Only the serial is checked, so other fields never make the view model invalid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                string serialErrorMessage;
                return InputValidator.IsSerialIdValid(Serial, out serialErrorMessage); 
            }
        }

        /// <summary>
        /// Empty string means no error; every column other than "Serial" always reports none.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string error;

                if (columnName == "Serial" && !InputValidator.IsSerialIdValid(Serial, out error))
                    return error;

                return string.Empty;
            }
        }

        /// <summary>
        /// Custom accessors store handlers in _validationChanged; only the Serial setter raises it,
        /// with null event args.
        /// </summary>
        public event EventHandler SerialChanged
        {
            add { _validationChanged += value; }
            remove { _validationChanged -= value; }
        }

        #endregion

        #region Properties for binding
        public bool IsAdmin
        {
            get { return _isAdmin; }
        }

        public string Serial
        {
            get { return _terminalDto.DeviceId.SerialId; }
            set
            {
                // DeviceId is replaced with a new instance rather than mutated, keeping the
                // existing device type. The setter raises SerialChanged instead of
                // PropertyChanged.
                _terminalDto.DeviceId = new DeviceId(value, _terminalDto.DeviceId.DeviceType);
                _validationChanged?.Invoke(this, null);
            }
        }

        public string SimNumber
        {
            get { return _terminalDto.SimNumber; }
            set
            {
                _terminalDto.SimNumber = value;
                RaisePropertyChanged(() => SimNumber);
            }
        }

        public string DeviceRevision
        {
            get { return _terminalDto.DeviceRevision; }
            set
            {
                _terminalDto.DeviceRevision = value;
                RaisePropertyChanged(() => DeviceRevision);
            }
        }

        public string FirmwareVersion
        {
            get { return _terminalDto.FirmwareVersion; }
            set
            {
                _terminalDto.FirmwareVersion = value;
                RaisePropertyChanged(() => FirmwareVersion);
            }
        }

        public DeviceTypeViewModel DeviceProtocol
        {
            get
            {
                return _deviceType;
            }
        }

        /// <summary>
        /// Requires a known device type that has no firmware-edit restriction in
        /// DeviceTypeRestrictionsController.
        /// </summary>
        public bool CanChangeFirmwareInformation
        {
            get { return _deviceType != null && !DeviceTypeRestrictionsController.Instance.IsDeviceFirmwareEditRestricted(_deviceType.DeviceType); }
        }

        public bool CanChangeEnableLog
        {
            get { return IsAdmin; }
        }

        public string Password
        {
            get { return _terminalDto.Password; }
            set
            {
                _terminalDto.Password = value;
                RaisePropertyChanged(()=> Password);
            }
        }

        public bool EnableLog
        {
            get { return _terminalDto.EnableLog; }
            set
            {
                if (_terminalDto.EnableLog == value)
                    return;

                _terminalDto.EnableLog = value;
                RaisePropertyChanged(() => EnableLog);
            }
        }

        public bool EnableAutoUpdateFirmware
        {
            get { return _terminalDto.EnableAutoUpdateFirmware; }
            set
            {
                if (_terminalDto.EnableAutoUpdateFirmware == value)
                    return;

                _terminalDto.EnableAutoUpdateFirmware = value;
                RaisePropertyChanged(() => EnableAutoUpdateFirmware);
            }
        }

        public bool ForbidDataReceive
        {
            get { return _terminalDto.ForbidDataReceive; }
            set
            {
                if (_terminalDto.ForbidDataReceive == value)
                    return;

                _terminalDto.ForbidDataReceive = value;
                RaisePropertyChanged(() => ForbidDataReceive);
            }
        }

        public bool CanChangeForbidDataReceive
        {
            // A null level yields false. The byte cast keeps only the low 8 bits, so 5 gives true,
            // 3 gives false, and 260 becomes 4 and gives true.
            get { return _accessLevel.HasValue && (byte)_accessLevel.Value >= 4; }
        }

        public ObservableCollection<TerminalConfigAccessViewModel> AvailableConfigAccess
        {
            get { return _availableConfigAccess; }
        }

        public TerminalConfigAccessViewModel SelectedConfigAccess
        {
            get { return _selectedConfigAccess; }
            // The value must be non-null because its ConfigAccessType is read immediately and
            // copied into the DTO. ConfigAccessType itself raises no change notification.
            set
            {
                _selectedConfigAccess = value;
                ConfigAccessType = value.ConfigAccessType;
                RaisePropertyChanged(() => SelectedConfigAccess);
            }
        }

        public TerminalConfigAccessType ConfigAccessType
        {
            get
            {
                return _terminalDto.ConfiguratorAccessType;
            }
            private set
            {
                _terminalDto.ConfiguratorAccessType = value;
            }
        }

        /// <summary>
        /// Set once in the constructor from the device type's IsSupportAutoUpdate.
        /// </summary>
        public bool IsShowAutoUpdateFirmware
        {
            get { return _isShowAutoUpdateController; }
            set
            {
                _isShowAutoUpdateController = value;
                RaisePropertyChanged(() => IsShowAutoUpdateFirmware);
            }
        }
        #endregion // Properties for binding

        #region Methods

        /// <summary>
        /// Returns the working clone itself, not a copy, so any later edit made through this view
        /// model also changes the returned object.
        /// </summary>
        public TerminalDto GetTerminal()
        {
            return _terminalDto;
        }

        #endregion //Methods
    }
}
