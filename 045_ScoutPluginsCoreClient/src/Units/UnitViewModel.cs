/*
 * Wraps a unit's UnitDto and TerminalDto for data binding, and exposes their fields as properties
 * that read from and write straight into those DTOs. It also holds live signal state (speed,
 * location, direction, navigation time) and map state (selection, tracking, visibility, info box)
 * in its own fields. The unit and terminal references are kept linked: assigning one replaces the
 * other from its own link. Most setters compare values first and raise notifications both for the
 * field and for properties derived from it, such as CompositeName and IsValid. Validation matches
 * string fields against regex masks from FieldValidationCustomData, and the icon properties pick
 * images from the assigned UnitIconSet.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Properties;
using Scout.Plugins.Core.Client.Settings.IconSettings;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Client.Units
{
    /// <summary>
    /// Base class for the units.
    /// </summary>
    public class UnitViewModel : ViewModelBase
    {
        /// <summary>
        /// Editable properties write into this DTO object directly, so an edit changes it in place
        /// rather than a copy held here.
        /// </summary>
        private UnitDto _unit;
        private TerminalDto _terminal;
        /// <summary>
        /// Used only when no UnitDto is present. It is set by the int constructor or copied by the
        /// copy constructor, and UnitId falls back to it.
        /// </summary>
        private readonly int _unitId;

        // Сигналы
        private double? _speed;
        private Location? _location;
        private DateTime? _navigationTime;
        private short _direction;

        // Пиктограмма блока состояния
        private ImageSource _unitIconSetImageSource;

        // Отслеживание
        private bool _tracking;
        
        // Выбранный объект
        private bool _isSelected;

        // Текущий выбранный набор пиктограмм
        private UnitIconSet _unitIconSet;

        // Видимость юнита на карте.
        private bool _isVisible = true;

        // Юнит имеет информационное окно
        private bool _isInfoboxVisible;

        /// <summary>
        /// When this list is null or empty, every field passes validation.
        /// </summary>
        public List<FieldValidationCustomData> FieldValidationCustomData
        {
            get; set;
        }

        public bool CanEdit
        {
            // Relies on the numeric order of PositionRole: any role at or above Owner allows
            // editing, and no unit gives false.
            get { return _unit != null && (_unit.Role >= PositionRole.Owner); }
        }

        /// <summary>
        /// Used only by Clone, which sets Unit and UnitIconSet afterwards. All other state keeps
        /// its defaults, with IsVisible true from its initializer.
        /// </summary>
        private UnitViewModel()
        {
        }

        /// <summary>
        /// A null unit is accepted: UnitId then falls back to 0 and Name to the default-name
        /// resource. The icon set is assigned either way.
        /// </summary>
        public UnitViewModel(UnitDto unit, UnitIconSet unitIconSet)
        {
            if (unit != null)
            {
                _unit = unit;

                if (unit.Terminal != null)
                {
                    _terminal = unit.Terminal;
                }
            }

            UnitIconSet = unitIconSet;
        }

        /// <summary>
        /// Unlike the previous constructor, this one rejects null and leaves UnitIconSet unset.
        /// </summary>
        public UnitViewModel(UnitDto unit)
        {
            if (unit == null)
                throw new ArgumentNullException("unit");

            _unit = unit;
            if (unit.Terminal != null)
                _terminal = unit.Terminal;
        }

        public UnitViewModel(int unitId)
        {
            _unitId = unitId;
        }

        /// <summary>
        /// Goes through the Terminal setter, which also takes the terminal's Unit and raises
        /// notifications for all properties.
        /// </summary>
        public UnitViewModel(TerminalDto terminal)
        {
            if (terminal == null)
                throw new ArgumentException("terminal is null");

            Terminal = terminal;
            if (terminal.Unit != null)
                _unit = terminal.Unit;
        }

        /// <summary>
        /// Takes the other instance's DTO references as they are, without calling Clone.
        /// NavigationTime, IsInfoboxVisible, FieldValidationCustomData and AssignedScopes are not
        /// copied and keep their defaults.
        /// </summary>
        public UnitViewModel(UnitViewModel unitViewModel)
        {
            _tracking = unitViewModel.Tracking;
            _speed = unitViewModel.Speed;
            _location = unitViewModel.Location;
            _direction = unitViewModel.Direction;
            _isVisible = unitViewModel.IsVisible;
            _isSelected = unitViewModel.IsSelected;

            _unit = unitViewModel._unit;
            _unitId = unitViewModel._unitId;
            _terminal = unitViewModel._terminal;
            UnitIconSet = unitViewModel.UnitIconSet;
        }

        public UnitDto Unit
        {
            get { return _unit; }
            // Raises no notifications. A non-null unit replaces the terminal with its own
            // Terminal, even when that is null; assigning null clears only the unit.
            set
            {
                _unit = value;
                if (_unit != null)
                    _terminal = _unit.Terminal;
            }
        }

        public TerminalDto Terminal
        {
            get { return _terminal; }
            // Always overwrites _unit with the terminal's Unit, null included. It then notifies
            // every property, because nearly all of them read through these two references.
            set
            {
                _terminal = value;
                _unit = _terminal.Unit;
                RaiseAllPropertiesChanged();
            }
        }

        public int UnitId
        {
            get
            {
                // For example, new UnitViewModel(42) has no DTO and returns 42. Once Unit is set,
                // the DTO's UnitId is returned instead.
                if (Unit != null)
                    return _unit.UnitId;
                return _unitId;
            }
        }

        public string Name
        {
            get
            {
                // Fallback order: the unit's own name, then the absent-unit text for a terminal
                // with a positive TerminalId but no unit, otherwise the default unit name.
                if (_unit != null)
                    return _unit.Name;
                
                if (_terminal != null && _terminal.TerminalId > 0)
                    return Resources.UnitViewModel_UnitAbsentName;

                return Resources.UnitViewModel_DefaultUnitName;
            }

            set
            {
                // This setter and the other DTO-backed setters below require _unit to be set.
                if (_unit.Name == value)
                    return;

                // A blank or whitespace-only value is replaced by StateNumber. If that is blank
                // too, nothing changes and no notification is raised. For example, setting "  "
                // with StateNumber "A123" stores "A123".
                string name = value;
                if (!IsValidName(name))
                    name = StateNumber;

                if (!IsValidName(name))
                    return;

                _unit.Name = name;
                // IntName, CompositeName and IsValid all depend on Name, so their bindings are
                // refreshed as well.
                RaisePropertyChanged("Name");
                RaisePropertyChanged("IntName");
                RaisePropertyChanged("CompositeName");
                RaisePropertyChanged("IsValid");
            }
        }
        
        public int IntName
        {
            get
            {
                int interpretedValue;
                // For example, Name "105" gives 105, while "Truck 5" or a number outside the int
                // range gives 0.
                if (Int32.TryParse(Name, out interpretedValue))
                    return interpretedValue;

                return 0;
            }
        }

        public string CompositeName
        { 
            get 
            {
                // For example, Name "Truck" with StateNumber "A123" gives "Truck (A123)", and with
                // no state number just "Truck".
                if (!String.IsNullOrEmpty(StateNumber))
                    return String.Format("{0} ({1})", Name, StateNumber);

                return Name;
            } 
        }

        private bool IsValidName(string value)
        {
            // True only for a string that has at least one non-whitespace character.
            return !String.IsNullOrEmpty(value) && !String.IsNullOrWhiteSpace(value);
        }

        public string StateNumber
        {
            get
            {
                if (_unit != null)
                    return _unit.StateNumber;

                return null;
            }
            set
            {
                if (_unit.StateNumber == value)
                    return;

                _unit.StateNumber = value;
                // CompositeName and IsValid both read StateNumber, so they are refreshed too.
                RaisePropertyChanged("StateNumber");
                RaisePropertyChanged("CompositeName");
                RaisePropertyChanged("IsValid");
            }
        }

        public string GarageNumber
        {
            get
            {
                if (_unit != null)
                    return _unit.GarageNumber;

                return null;
            }
            set
            {
                if (_unit.GarageNumber == value)
                    return;

                _unit.GarageNumber = value;
                RaisePropertyChanged("GarageNumber");
                RaisePropertyChanged("IsValid");
            }
        }

        public string Description
        {
            get
            {
                if (_unit != null)
                    return _unit.Description;

                return null;
            }
            set
            {
                if (_unit.Description == value)
                    return;

                _unit.Description = value;
                RaisePropertyChanged("Description");
            }
        }

        public PositionRole Role
        {
            get
            {
                if (_unit != null)
                    return _unit.Role;

                return PositionRole.Unknown;
            }
            set
            {
                // With no unit the role is silently dropped; no notification is raised in either
                // case.
                if (_unit != null)
                    _unit.Role = value;
            }
        }

        public int? UnitTypeId
        {
            get
            {
                if (_unit != null)
                    return _unit.UnitTypeId;

                return null;
            }
            set
            {
                if (_unit.UnitTypeId == value)
                    return;

                _unit.UnitTypeId = value;
                RaisePropertyChanged("UnitTypeId");
            }
        }

        public string UnitTypeName
        {
            get 
            {
                if (Unit != null)
                {
                    // Null when there is no unit or the unit has no type.
                    return Unit.UnitType?.Name;
                }
                return null; 
            }
        }

        public string Model
        {
            get
            {
                if (_unit != null)
                    return _unit.Model;

                return null;
            }
            set
            {
                if (_unit.Model == value)
                    return;

                _unit.Model = value;
                RaisePropertyChanged("Model");
            }
        }

        /// <summary>
        /// UnitPower and Power both read and write the same DTO field, but each setter raises only
        /// its own property name.
        /// </summary>
        public string UnitPower
        {
            get
            {
                if (_unit != null)
                    return _unit.Power;

                return null;
            }
            set
            {
                if (_unit.Power == value)
                    return;

                _unit.Power = value;
                RaisePropertyChanged("UnitPower");
            }
        }

        public string Power
        {
            get
            {
                if (_unit != null)
                    return _unit.Power;

                return null;
            }
            set
            {
                if (_unit.Power == value)
                    return;

                _unit.Power = value;
                RaisePropertyChanged("Power");
            }
        }

        public string Brand
        {
            get
            {
                if (_unit != null)
                    return _unit.Brand;

                return null;
            }
            set
            {
                if (_unit.Brand == value)
                    return;

                _unit.Brand = value;
                RaisePropertyChanged("Brand");
            }
        }

        public string VinNumber
        {
            get
            {
                if (_unit != null)
                    return _unit.VinNumber;

                return null;
            }
            set
            {
                if (_unit.VinNumber == value)
                    return;

                _unit.VinNumber = value;
                RaisePropertyChanged("VinNumber");
                RaisePropertyChanged("IsValid");
            }
        }

        public string Registration
        {
            get
            {
                if (_unit != null)
                    return _unit.Registration;

                return null;
            }
            set
            {
                if (_unit.Registration == value)
                    return;

                _unit.Registration = value;
                RaisePropertyChanged("Registration");
            }
        }

        public string Year
        {
            get
            {
                if (_unit != null)
                    return _unit.Year;

                return null;
            }
            set
            {
                if (_unit.Year == value)
                    return;

                _unit.Year = value;
                RaisePropertyChanged("Year");
                RaisePropertyChanged("IsValid");
            }
        }

        public string Color
        {
            get
            {
                if (_unit != null)
                    return _unit.Color;

                return null;
            }
            set
            {
                if (_unit.Color == value)
                    return;

                _unit.Color = value;
                RaisePropertyChanged("Color");
            }
        }
        
        public string Owner
        {
            get
            {
                if (_unit != null)
                    return _unit.Owner;

                return null;
            }
            set
            {
                if (_unit.Owner == value)
                    return;

                _unit.Owner = value;
                RaisePropertyChanged("Owner");
            }
        }

        public virtual double? Speed
        {
            get { return _speed; }
            set
            {
                // There is no equality check, so every assignment raises Speed plus the derived
                // SpeedImage, IsMoving and IsSpeedValid notifications.
                _speed = value;
                RaisePropertyChanged("Speed");
                RaisePropertyChanged("SpeedImage");
                RaisePropertyChanged("IsMoving");
                RaisePropertyChanged("IsSpeedValid");
            }
        }

        public bool IsSpeedValid
        {
            get { return _speed.HasValue; }
        }
        
        public bool IsMoving
        {
            // This is a lifted comparison, so a null speed gives false. For example, 2.9 counts as
            // not moving and 3 counts as moving.
            get { return Speed >= 3; }
        }

        public virtual Location? Location
        {
            get { return _location; }
            set
            {
                // Skips only when a location is already set and equals the new one. While
                // _location is null, every assignment, null included, raises a notification.
                if (_location.HasValue && _location.Equals(value))
                    return;

                _location = value;
                RaisePropertyChanged("Location");
            }
        }

        public virtual DateTime? NavigationTime
        {
            get { return _navigationTime; }
            set
            {
                if (_navigationTime == value)
                    return;

                _navigationTime = value;
                RaisePropertyChanged("NavigationTime");
            }
        }

        public virtual short Direction
        {
            get { return _direction; }
            set
            {
                if (_direction == value)
                    return;

                _direction = value;
                RaisePropertyChanged("Direction");
            }
        }

        public string TerminalSerialId
        {
            get
            {
                if (Terminal == null)
                    return null;
                // Null without a terminal; otherwise the serial part of the terminal's DeviceId.
                return Terminal.DeviceId.SerialId;
            }
        }

        public string SimNumber
        {
            get
            {
                if (Terminal == null)
                    return null;
                return Terminal.SimNumber;
            }
        }

        public string ProtocolType
        {
            get
            {
                // Returns an empty string rather than null when there is no terminal. Otherwise
                // the title comes from DeviceTypeModel for the terminal's device type.
                if (Terminal == null)
                    return string.Empty;
                return DeviceTypeModel.Instance.GetDeviceTypeTitle(Terminal.DeviceId.DeviceType);
            }
        }

        public int TerminalId
        {
            get
            {
                if (Terminal != null)
                    return Terminal.TerminalId;

                // -1 stands for "no terminal" to callers of this property.
                return -1;
            }
        }

        public string Firmware
        {
            get
            {
                if (Terminal == null) return null;
                return Terminal.FirmwareVersion;
            }
        }

        public string DeviceRevision
        {
            get
            {
                if (Terminal == null)
                    return null;

                return Terminal.DeviceRevision;
            }
        }

        public bool HasTerminal
        {
            get { return Terminal != null; }
        }

        public string EnableLogText
        {
            get
            {
                // No text for a missing terminal or one whose TerminalId is zero or below;
                // otherwise EnableLog picks the enabled or disabled resource.
                if (Terminal == null || Terminal.TerminalId <= 0)
                    return string.Empty;

                if (!Terminal.EnableLog)
                    return Resources.Terminal_LogTextDisabled;

                return Resources.Terminal_LogTextEnabled;
            }
        }

        public UnitIconSet UnitIconSet
        {
            get { return _unitIconSet; }

            set
            {
                // A different set clears the cached image, so UnitIconSetImageSource rebuilds it
                // on the next read. No change notification is raised.
                if (_unitIconSet == value)
                    return;

                _unitIconSet = value;
                _unitIconSetImageSource = null;
            }
        }

        public ImageSource UnitIconSetImageSource
        {
            get
            {
                // Built lazily from the moving icon and cached. With no set, or a moving icon
                // without a Uri, the cache stays null and the check repeats on every read.
                if (_unitIconSetImageSource == null)
                {
                    if ((_unitIconSet != null) &&
                        (_unitIconSet.MovingIcon.Uri != null))
                    {
                        _unitIconSetImageSource = _unitIconSet.MovingIcon.GetImageSource();
                    }
                    else
                    {
                        _unitIconSetImageSource = null;
                    }
                }

                return _unitIconSetImageSource;
            }
        }

        public ImageSource MovingIconSource
        {
            get
            {
                // Custom icons are rendered through GetImageSource. Built-in ones are loaded as a
                // new BitmapImage from their Uri on every read, and a missing Uri gives null.
                if (UnitIconSet.MovingIcon.IsCustom)
                    return UnitIconSet.MovingIcon.GetImageSource();

                if (UnitIconSet.MovingIcon.Uri != null)
                    return new System.Windows.Media.Imaging.BitmapImage(UnitIconSet.MovingIcon.Uri);

                return null;
            }
        }

        public ImageSource StoppedIconSource
        {
            get
            {
                if (UnitIconSet.MovingIcon.IsCustom)
                    return UnitIconSet.StoppedIcon.GetImageSource();

                // As with the moving icon, a new BitmapImage is created on each read.
                if (UnitIconSet.StoppedIcon.Uri != null)
                    return new System.Windows.Media.Imaging.BitmapImage(UnitIconSet.StoppedIcon.Uri);

                return null;
            }
        }

        public ImageInfo CurrentIcon
        {
            get
            {
                // Chooses among four icons: selected and moving, selected and stopped, unselected
                // and moving, unselected and stopped. Moving follows the IsMoving threshold.
                if (IsSelected)
                {
                    if (IsMoving)
                        return UnitIconSet.MovingSelectedIcon;

                    return UnitIconSet.StoppedSelectedIcon;
                }
                else
                {
                    if (IsMoving)
                        return UnitIconSet.MovingIcon;

                    return UnitIconSet.StoppedIcon;
                }
            }
        }

        public bool Tracking
        {
            get { return _tracking; }
            set
            {
                if (_tracking == value)
                    return;

                _tracking = value;
                // TrackingImage depends on Tracking, so its binding is refreshed too.
                RaisePropertyChanged("Tracking");
                RaisePropertyChanged("TrackingImage");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible == value)
                    return;

                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public bool IsInfoboxVisible
        {
            get { return _isInfoboxVisible; }
            set
            {
                if (_isInfoboxVisible == value)
                    return;

                _isInfoboxVisible = value;
                RaisePropertyChanged("IsInfoboxVisible");
            }
        }

        public override string this[string columnName]
        {
            get
            {
                string warningMessage;
                // Name alone gets an empty check before the masks, which returns the general
                // empty-field message. The other columns are checked against masks only, and
                // unknown column names give an empty string.
                if (columnName == "Name")
                {
                    if (String.IsNullOrEmpty(Name))
                    {
                        return Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                    }

                    if (!IsValidField(UnitField.Name, Name, out warningMessage))
                    {
                        return warningMessage;
                    }
                }

                if (columnName == "GarageNumber" && !IsValidField(UnitField.GarageNumber, GarageNumber, out warningMessage))
                {
                    return warningMessage;
                }

                if (columnName == "StateNumber" && !IsValidField(UnitField.StateNumber, StateNumber, out warningMessage))
                {
                    return warningMessage;
                }

                if (columnName == "VinNumber" && !IsValidField(UnitField.VinNumber, VinNumber, out warningMessage))
                {
                    return warningMessage;
                }

                if (columnName == "Year" && !IsValidField(UnitField.Year, Year, out warningMessage))
                {
                    return warningMessage;
                }

                return string.Empty;
            }
        }

        private bool IsValidField(UnitField unitField, string actualValue, out string warningMessage)
        {
            bool result = false;
            warningMessage = string.Empty;

            // A null value becomes "" because Regex.IsMatch throws on null, so the masks are
            // matched against an empty string.
            if (actualValue == null)
            {
                actualValue = string.Empty;
            }

            if (FieldValidationCustomData == null || FieldValidationCustomData.Count == 0)
            {
                return true;
            }

            // Entries are tried in order, and the first one that accepts the value decides: an
            // entry that doesn't check this field passes it at once, a matching mask passes it,
            // and a failing mask records its warning and moves on. For example, entries A (mask
            // fails) and B (field unchecked) give true; if A and B both fail, the result is false
            // with B's warning.
            foreach (var fieldCustomData in FieldValidationCustomData)
            {
                if (fieldCustomData.UnitFieldsValidationCustomData.IsFieldChecked(unitField))
                {
                    // The regex is built from the mask string on every call.
                    Regex regex = new Regex(fieldCustomData.UnitFieldsValidationCustomData.GetMask(unitField));
                    if (!regex.IsMatch(actualValue))
                    {
                        warningMessage = fieldCustomData.UnitFieldsValidationCustomData.GetWarningMessage(unitField);
                    }
                    else
                    {
                        result = true;
                        break;
                    }
                }
                else
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        public override bool IsValid
        {
            get
            {
                string warningMessage;
                // Runs all five fields through the masks and stops at the first failure. The
                // indexer's separate empty-Name check is not part of this.
                return IsValidField(UnitField.Name, Name, out warningMessage)
                    && IsValidField(UnitField.GarageNumber, GarageNumber, out warningMessage)
                    && IsValidField(UnitField.StateNumber, StateNumber, out warningMessage)
                    && IsValidField(UnitField.VinNumber, VinNumber, out warningMessage)
                    && IsValidField(UnitField.Year, Year, out warningMessage);
            }
        }

        public UnitViewModel Clone()
        {
            // Only Unit and UnitIconSet are carried over, as copies made by their own Clone
            // methods. Setting Unit through the property also takes the cloned unit's Terminal.
            // Signal, selection and visibility state start at their defaults.
            var result = new UnitViewModel();

            result.Unit = Unit == null ? null : Unit.Clone(true);
            result.UnitIconSet = UnitIconSet == null ? null : UnitIconSet.Clone();

            return result;
        }

        public int[] AssignedScopes { get; set; }
    }
}
