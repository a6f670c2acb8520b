using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Scout.Explorer.Modules.Units;
using Scout.Explorer.Modules.Units.UnitInformation.Icons;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Properties;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Settings.IconSettings;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Units;

namespace Scout.Explorer.Modules.Units.UnitInformation
{
    /// <summary>
    /// View model for Unit Information view.
    /// </summary>
    public class UnitInformationViewModel : ViewModelBase
    {
        private IconsSetting _iconsSetting;
        private UnitViewModel _unit;
        private readonly UnitTypeDto[] _unitTypes;
        private OlsonTimeZoneViewModel[] _olsonTimeZones;
        private OlsonTimeZoneViewModel _selectedTimeZone;
        private bool _canEdit;
        private readonly bool _brandingCanEdit = true;
        private bool _isUnitChanged;

        private ObservableCollection<UnitIconSetViewModel> _unitIconSets;
        private readonly ObservableCollection<IconViewModel> _unitIcons;
        private UnitIconSetViewModel _selectedUnitIconSet;
        private List<FieldValidationCustomData> _fieldValidationCustomData;

        /// <summary>
        /// Gets or sets the icons setting.
        /// </summary>
        /// <value>The icons setting.</value>
        public IconsSetting IconsSetting
        {
            get { return _iconsSetting; }
            set { _iconsSetting = value; }
        }

        /// <summary>
        /// Gets or sets the type of the selected unit.
        /// </summary>
        /// <value>
        /// The type of the selected unit.
        /// </value>
        public UnitTypeDto SelectedUnitType
        {
            // The type is looked up by id each time. An id missing from UnitTypes reads as no
            // selection.
            get { return Unit == null ? null : UnitTypes?.FirstOrDefault(ut => ut != null && ut.UnitTypeId == Unit.UnitTypeId); }
            set { if (Unit == null) return;
                // Clearing the type raises no change notification and does not set IsChanged.
                if (value == null)
                {
                    Unit.UnitTypeId = null;
                    return;
                }
                // The nested unit receives the newly selected type from UnitTypes.
                if (Unit.Unit!=null)
                    Unit.Unit.UnitType = UnitTypes?.FirstOrDefault(ut => ut != null && ut.UnitTypeId == value.UnitTypeId);
                Unit.UnitTypeId = value.UnitTypeId;
                RaisePropertyChanged("SelectedUnitType");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        public UnitViewModel Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                CanEdit = false;
                if (_unit?.Unit != null)
                {
                    // Editing needs a role above Reader. The branding flag can still veto it
                    // through the CanEdit getter.
                    CanEdit = _unit.Unit.Role > Scout.Plugins.Core.Scopes.PositionRole.Reader;

                    // UnitIconSets is still null when this runs from the constructor, so the
                    // lookup only applies when Unit is replaced later.
                    if (UnitIconSets != null)
                        SelectedUnitIconSet = UnitIconSets.FirstOrDefault(item => item != null && _unit.UnitIconSet != null && item.Id == _unit.UnitIconSet.Id);
                    SetTimeZone();
                    RaisePropertyChanged("SelectedTimeZone");
                }

                RaisePropertyChanged("Unit");
            }
        }

        private void SetTimeZone()
        {
            // A unit with no Olson id maps to the list entry that has no TimeZone, if the list has
            // one. Otherwise the selection is null.
            _selectedTimeZone = !string.IsNullOrEmpty(Unit?.Unit?.OlsonId)
                ? AvailableTimeZones?.FirstOrDefault(z => z?.TimeZone != null && z.TimeZone.OlsonId == Unit.Unit.OlsonId)
                : AvailableTimeZones?.FirstOrDefault(z => z?.TimeZone == null);
        }

        /// <summary>
        /// Gets the unit types.
        /// </summary>
        /// <value>
        /// The unit types.
        /// </value>
        public UnitTypeDto[] UnitTypes => _unitTypes;

        /// <summary>
        /// Gets the olson time zones.
        /// </summary>
        /// <value>The olson time zones.</value>
        public OlsonTimeZoneViewModel[] AvailableTimeZones
        {
            get { return _olsonTimeZones; }
            set { _olsonTimeZones = value; }
        }

        /// <summary>
        /// Gets or sets the selected time zone.
        /// </summary>
        /// <value>The selected time zone.</value>
        public OlsonTimeZoneViewModel SelectedTimeZone
        {
            get { return _selectedTimeZone; }
            set
            {
                // IsChanged is raised even when the unit is missing, so picking a zone with no
                // unit still marks the view dirty.
                _selectedTimeZone = value;
                RaisePropertyChanged("SelectedTimeZone");
                IsChanged = true;

                if (Unit?.Unit == null)
                    return;
                // Choosing the entry without a TimeZone clears the unit's Olson id to null.
                Unit.Unit.OlsonId = _selectedTimeZone?.TimeZone?.OlsonId;
                IsChanged = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="UnitInformationViewModel"/> has permission to edit.
        /// </summary>
        /// <value><c>true</c> if can edit; otherwise, <c>false</c>.</value>
        public bool CanEdit
        {
            get
            {
                // The branding flag is checked first, so when it is false, _canEdit is ignored.
                if (!_brandingCanEdit)
                    return _brandingCanEdit;
                return _canEdit;
            }
            set
            {
                if (_canEdit == value)
                    return;
                _canEdit = value;
                RaisePropertyChanged("CanEdit");
                // IsReadOnly is derived from CanEdit, so both must be notified together.
                RaisePropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="UnitInformationViewModel"/> is readonly.
        /// </summary>
        /// <value><c>true</c> if readonly; otherwise, <c>false</c>.</value>
        public bool IsReadOnly => !CanEdit;

        /// <summary>
        /// Gets a value indicating whether this <see cref="UnitInformationViewModel"/> is unit changed.
        /// </summary>
        /// <value>True if changed, false if not.</value>
        public bool IsUnitChanged
        {
            get { return _isUnitChanged; }
            set
            {
                if (_isUnitChanged == value)
                    return;
                _isUnitChanged = value;
                RaisePropertyChanged("IsUnitChanged");
            }
        }

        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        /// <value>The name of the unit.</value>
        public string UnitName
        {
            get { return _unit?.Name; }
            set
            {
                if (_unit == null)
                    return;
                _unit.Name = value;
                RaisePropertyChanged("UnitName");
                IsChanged = true;
                // Only name, plate (state) number, description and icon set changes set
                // IsUnitChanged. The other fields only set IsChanged.
                IsUnitChanged = true;
                // An empty property name tells WPF that every property changed. This makes the
                // indexer re-check all masked fields, not just this one.
                this.RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the unit garage number.
        /// </summary>
        /// <value>The unit garage number.</value>
        public string UnitGarageNumber
        {
            get { return _unit?.GarageNumber; }
            set
            {
                if (_unit == null)
                    return;
                _unit.GarageNumber = value;
                RaisePropertyChanged("UnitGarageNumber");
                IsChanged = true;
                this.RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the unit state number.
        /// </summary>
        /// <value>The unit state number.</value>
        public string UnitStateNumber
        {
            get { return _unit?.StateNumber; }
            set
            {
                if (_unit == null)
                    return;
                _unit.StateNumber = value;
                RaisePropertyChanged("UnitStateNumber");
                IsChanged = true;
                IsUnitChanged = true;
                this.RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the unit description.
        /// </summary>
        /// <value>The unit description.</value>
        public string UnitDescription
        {
            get { return _unit?.Description; }
            set
            {
                if (_unit == null)
                    return;
                _unit.Description = value;
                RaisePropertyChanged("UnitDescription");
                IsChanged = true;
                IsUnitChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the unit owner.
        /// </summary>
        /// <value>The unit owner.</value>
        public string UnitOwner
        {
            get { return _unit?.Owner; }
            set
            {
                if (_unit == null)
                    return;
                _unit.Owner = value;
                RaisePropertyChanged("UnitOwner");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Gets the type of the unit protocol.
        /// </summary>
        /// <value>The type of the unit protocol.</value>
        public string UnitProtocolType => _unit?.ProtocolType;

        /// <summary>
        /// Gets or sets the unit model.
        /// </summary>
        /// <value>The unit model.</value>
        public string UnitModel
        {
            get { return _unit?.Model; }
            set
            {
                if (_unit == null)
                    return;
                _unit.Model = value;
                RaisePropertyChanged("UnitModel");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the unit brand.
        /// </summary>
        /// <value>The unit brand.</value>
        public string UnitBrand
        {
            get { return _unit?.Brand; }
            set
            {
                if (_unit == null)
                    return;
                _unit.Brand = value;
                RaisePropertyChanged("UnitBrand");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the unit vin number.
        /// </summary>
        /// <value>The unit vin number.</value>
        public string UnitVinNumber
        {
            get { return _unit?.VinNumber; }
            set
            {
                if (_unit == null)
                    return;
                _unit.VinNumber = value;
                RaisePropertyChanged("UnitVinNumber");
                IsChanged = true;
                this.RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the unit registration.
        /// </summary>
        /// <value>The unit registration.</value>
        public string UnitRegistration
        {
            get { return _unit?.Registration; }
            set
            {
                if (_unit == null)
                    return;
                _unit.Registration = value;
                RaisePropertyChanged("UnitRegistration");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the unit year.
        /// </summary>
        /// <value>The unit year.</value>
        public string UnitYear
        {
            get { return _unit?.Year; }
            set
            {
                if (_unit == null)
                    return;
                _unit.Year = value;
                RaisePropertyChanged("UnitYear");
                IsChanged = true;
                this.RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the unit color.
        /// </summary>
        /// <value>The unit color.</value>
        public string UnitColor
        {
            get { return _unit?.Color; }
            set
            {
                if (_unit == null)
                    return;
                _unit.Color = value;
                RaisePropertyChanged("UnitColor");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Gets the unit terminal serial code.
        /// </summary>
        /// <value>The unit terminal serial code.</value>
        public string UnitTerminalSerialId => _unit?.TerminalSerialId;

        /// <summary>
        /// Gets or sets the unit power.
        /// </summary>
        /// <value>The unit power.</value>
        public string UnitPower
        {
            get { return _unit?.Power; }
            set
            {
                if (_unit == null)
                    return;
                _unit.Power = value;
                RaisePropertyChanged("UnitPower");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the unit icon sets.
        /// </summary>
        /// <value>The unit icon sets.</value>
        public ObservableCollection<UnitIconSetViewModel> UnitIconSets
        {
            get { return _unitIconSets; }
            set { _unitIconSets = value; }
        }

        /// <summary>
        /// Gets the unit icons.
        /// </summary>
        /// <value>The unit icons.</value>
        public ObservableCollection<IconViewModel> UnitIcons => _unitIcons;

        /// <summary>
        /// Gets or sets the selected unit icon set.
        /// </summary>
        /// <value>The selected unit icon set.</value>
        public UnitIconSetViewModel SelectedUnitIconSet
        {
            get { return _selectedUnitIconSet; }
            set
            {
                // The check is by reference, so choosing the same set object again neither
                // rewrites the unit nor marks the view changed.
                if (_selectedUnitIconSet == value)
                {
                    return;
                }

                _selectedUnitIconSet = value;
                if (Unit != null && _selectedUnitIconSet != null)
                {
                    // A set view model without its own UnitIconSet gets a new object built from
                    // its id, default flag and name.
                    if (_selectedUnitIconSet.UnitIconSet != null)
                        Unit.UnitIconSet = _selectedUnitIconSet.UnitIconSet;
                    else
                    {
                        Unit.UnitIconSet = new UnitIconSet
                        {
                            Id = _selectedUnitIconSet.Id,
                            IsDefault = _selectedUnitIconSet.IsDefault,
                            Name = _selectedUnitIconSet.Name
                        };
                    }

                    // The notification and the dirty flag are posted to the UI thread, so the
                    // change shows up after the current call returns, not right after the
                    // assignment.
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        RaisePropertyChanged("UnitIconSet");
                        IsChanged = true;
                    });
                }
            }
        }

        /// <summary>
        /// Gets the show icon set manager command.
        /// </summary>
        /// <value>The show icon set manager command.</value>
        public DelegateCommand ShowIconSetManagerCommand { get; }

        /// <summary>
        /// Initialization of the <see cref="UnitInformationViewModel"/> class (used for passing of private profile permission to edit).
        /// </summary>
        /// <param name="canEdit">If true, passes permission to edit fields in Unit information</param>
        /// <param name="availableTimeZones">The available timezones.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="unitTypes">The unit types.</param>
        /// <param name="unitIconSets">The unit icon sets of menu.</param>
        /// <param name="unitIcons">The unit icons of menu.</param>
        public UnitInformationViewModel(bool canEdit, OlsonTimeZoneViewModel[] availableTimeZones, UnitViewModel unit, UnitTypeDto[] unitTypes, ObservableCollection<UnitIconSetViewModel> unitIconSets,
            ObservableCollection<IconViewModel> unitIcons)
        {
            // This flag overrides the role check. When false, CanEdit always reads false, whatever
            // the unit's role.
            _brandingCanEdit = canEdit;
            AvailableTimeZones = availableTimeZones ?? new OlsonTimeZoneViewModel[0];
            // Unit is assigned before the icon sets and unit types are stored. The setter's
            // icon-set lookup is therefore skipped here, and the selection is made explicitly
            // below.
            Unit = unit;
            // This runs again after the Unit setter because the setter only sets the time zone
            // when the unit has a Unit; here it is set in every case.
            SetTimeZone();
            _unitTypes = unitTypes;
            _unitIcons = unitIcons;
            UnitIconSets = unitIconSets;
            // A unit without an icon set gets the first set in the list. Because the setter writes
            // it back to the unit and marks the view changed, even a fresh view starts with
            // IsChanged raised asynchronously.
            SelectedUnitIconSet = Unit?.UnitIconSet == null
                ? UnitIconSets?.FirstOrDefault()
                : UnitIconSets?.FirstOrDefault(item => item != null && item.Id == Unit.UnitIconSet.Id);

            ShowIconSetManagerCommand = new DelegateCommand(ShowIconSetManager);
        }

        /// <summary>
        /// Initialization of the <see cref="UnitInformationViewModel"/> class.
        /// </summary>
        /// <param name="availableTimeZones">The available timezones.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="unitTypes">The unit types.</param>
        /// <param name="unitIconSets">The unit icon sets of menu.</param>
        /// <param name="unitIcons">The unit icons of menu.</param>
        public UnitInformationViewModel(OlsonTimeZoneViewModel[] availableTimeZones, UnitViewModel unit, UnitTypeDto[] unitTypes, ObservableCollection<UnitIconSetViewModel> unitIconSets,
            ObservableCollection<IconViewModel> unitIcons)
        {
            AvailableTimeZones = availableTimeZones ?? new OlsonTimeZoneViewModel[0];
            Unit = unit;
            SetTimeZone();
            _unitTypes = unitTypes;
            _unitIcons = unitIcons;
            UnitIconSets = unitIconSets;
            SelectedUnitIconSet = Unit?.UnitIconSet == null
                ? UnitIconSets?.FirstOrDefault()
                : UnitIconSets?.FirstOrDefault(item => item != null && item.Id == Unit.UnitIconSet.Id);

            ShowIconSetManagerCommand = new DelegateCommand(ShowIconSetManager);
            // Both waits block the calling thread, normally the UI thread, until the scopes and
            // masks arrive. The scopes must be set before the masks are requested, because the
            // request reads unit.AssignedScopes. A null unit throws here, although Unit = unit
            // above tolerates null.
            SetAssignedScopes(unit).Wait();
            // The callback stores the masks on both this view model and the unit, then refreshes
            // every binding so that fields already shown are checked again against the new masks.
            UnitsModel.Instance.RequestMasks(unit.AssignedScopes, masks =>
            {
                _fieldValidationCustomData = new List<FieldValidationCustomData>(masks.Values);
                Unit.FieldValidationCustomData = _fieldValidationCustomData;
                RaisePropertyChanged(string.Empty);
            }).Wait();
        }


        /// <summary>
        /// The repository is read on a worker thread. If no repository is registered,
        /// AssignedScopes is left as it was. A null response gives an empty scope list, never null.
        /// </summary>
        private Task SetAssignedScopes(UnitViewModel unit)
        {
            return Task.Factory.StartNew(() =>
            {
                var unitsRepo = RepositoryController.Instance?.GetRepository<IUnitsRepository>();
                if (unitsRepo != null)
                {
                    // An empty scope array means the mask request below has no scopes to match.
                    unit.AssignedScopes = unitsRepo.GetUnitAssignedScopes(new ObjectIdRequest(unit.UnitId))?.AssignedScopes ?? new int[0];
                }
            });
        }

        /// <summary>
        /// Operation for reacting on click of Show Icon Set Manager button.
        /// </summary>
        private void ShowIconSetManager()
        {
            var viewModel = new UnitIconSetManagerViewModel(UnitIconSets, UnitIcons);
            // Any IsChanged reported by the manager marks this view changed, even if the dialog is
            // later cancelled. The handler is removed when the dialog closes, so the manager does
            // not keep this view alive.
            viewModel.PropertyChanged += IconSetManagerPropertyChanged;
            viewModel.SelectedUnitIconSet = SelectedUnitIconSet;

            var iconSetManagerView = new UnitIconSetManagerView
            {
                Model = viewModel
            };

            DialogHelper.ShowWindow(iconSetManagerView, iconSetManagerView.Model, dialogResult =>
            {
                viewModel.PropertyChanged -= IconSetManagerPropertyChanged;
                // Cancel or close with no result keeps the current selection. IsUnitChanged is set
                // only on OK.
                if (Unit == null || !dialogResult.HasValue || !dialogResult.Value)
                    return;
                IsUnitChanged = true;
                if (viewModel.SelectedUnitIconSet != null)
                {
                    SelectedUnitIconSet = viewModel.SelectedUnitIconSet;
                }
                // The unit's icon set is written again even if the selection did not change,
                // because the setter returns early for the same set while its contents may have
                // been edited in the manager.
                if (_selectedUnitIconSet == null)
                    return;
                if (_selectedUnitIconSet.UnitIconSet != null)
                    Unit.UnitIconSet = _selectedUnitIconSet.UnitIconSet;
                else
                {
                    Unit.UnitIconSet = new UnitIconSet
                    {
                        Id = _selectedUnitIconSet.Id,
                        IsDefault = _selectedUnitIconSet.IsDefault,
                        Name = _selectedUnitIconSet.Name
                    };
                }
                RaisePropertyChanged("Unit.UnitIconSet");
                RaisePropertyChanged("UnitIconSet");
            });
        }

        private void IconSetManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "IsChanged")
                IsChanged = true;
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified column name.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Switch similar to enumeration")]
        public override string this[string columnName]
        {
            get
            {
                string warningMessage;
                // The name is the only field that is required whatever the masks say. The
                // empty-field error comes before any mask check.
                if (columnName == "UnitName")
                {
                    if (string.IsNullOrEmpty(UnitName))
                        return Resources.Validation_EmptyFieldError;
                    if (!IsValidField(UnitField.Name, UnitName, out warningMessage))
                        return warningMessage;
                }
                if (columnName == "UnitGarageNumber" && !IsValidField(UnitField.GarageNumber, UnitGarageNumber, out warningMessage))
                    return warningMessage;
                if (columnName == "UnitStateNumber" && !IsValidField(UnitField.StateNumber, UnitStateNumber, out warningMessage))
                    return warningMessage;
                if (columnName == "UnitVinNumber" && !IsValidField(UnitField.VinNumber, UnitVinNumber, out warningMessage))
                    return warningMessage;
                if (columnName == "UnitYear" && !IsValidField(UnitField.Year, UnitYear, out warningMessage))
                    return warningMessage;

                return string.Empty;
            }
        }

        private bool IsValidField(UnitField unitField, string actualValue, out string warningMessage)
        {
            var result = false;
            warningMessage = string.Empty;
            // Null is tested as an empty string, so a mask that rejects empty text also rejects a
            // cleared field.
            if (actualValue == null)
                actualValue = string.Empty;

            // With no masks loaded (no scopes, or the request has not answered yet), every field
            // counts as valid.
            if (_fieldValidationCustomData == null || _fieldValidationCustomData.Count == 0)
                return true;
            // Mask sets are tried in order. The first set that does not check this field accepts
            // the value at once. The first set whose mask matches also accepts it. A set whose
            // mask fails only records its warning and moves to the next set, so the value is
            // rejected only when every set checks the field and none matches. The warning returned
            // is from the last failing set.
            foreach (var fieldValidationCustomDataitem in _fieldValidationCustomData)
            {
                if (fieldValidationCustomDataitem.UnitFieldsValidationCustomData.IsFieldChecked(unitField))
                {
                    // The mask is compiled again on every call. The indexer and IsValid call this
                    // on each property refresh, so an invalid pattern from the mask settings
                    // throws here each time.
                    var regex = new Regex(fieldValidationCustomDataitem.UnitFieldsValidationCustomData.GetMask(unitField));
                    if (!regex.IsMatch(actualValue))
                    {
                        warningMessage = fieldValidationCustomDataitem.UnitFieldsValidationCustomData.GetWarningMessage(unitField);
                        continue;
                    }
                    result = true;
                    break;
                }
                    
                result = true;
                break;
            }
            return result;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "ok - conditions based on field masks")]
        public override bool IsValid
        {
            get
            {
                string warningMessage;
                // IsValid does not include the rule that a name is required, so an empty name
                // passes here unless a mask rejects it.
                return IsValidField(UnitField.Name, UnitName, out warningMessage) &&
                    IsValidField(UnitField.GarageNumber, UnitGarageNumber, out warningMessage) &&
                    IsValidField(UnitField.StateNumber, UnitStateNumber, out warningMessage) &&
                    IsValidField(UnitField.VinNumber, UnitVinNumber, out warningMessage) &&
                    IsValidField(UnitField.Year, UnitYear, out warningMessage);
            }
        }
    }
}
