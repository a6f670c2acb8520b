/*
 * Backs an add/edit form for a unit by editing a copy of the unit passed in. The constructor picks
 * the starting unit type and time zone, then builds a scope access-right sub-model whose
 * preselected rights depend on IsAdding. Setters write straight into that copy and raise
 * property-change notifications, and Name, GarageNumber, StateNumber, VinNumber and Year also fire
 * ContentChanged. The indexer (per column) and IsValid (for all fields) run those same five fields
 * through IsValidString against the supplied mask data. Callers read the result back through
 * GetUnit and BuildScopesAssignment.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;

// ReSharper disable once CheckNamespace
namespace ExtendedEditUnitViewModels
{
    internal sealed class UnitEditViewModel : ViewModelBase
    {
        private UnitDto _unit;
        /// <summary>
        /// Backing delegate for ContentChanged. It is invoked with null event args, and only by the
        /// setters of the five fields that validation checks.
        /// </summary>
        private EventHandler _changeEventHandler;
        private List<FieldValidationCustomData> _fieldValidationCustomData;
        private ObservableCollection<UnitTypeDto> _unitTypes;
        private OlsonTimeZoneViewModel[] _availableTimeZones;
        private OlsonTimeZoneViewModel _selectedTimeZone;
        private ScopeAccessRightAssignmentViewModel _accessViewModel;

        public event EventHandler ContentChanged
        {
            add => this._changeEventHandler += value;
            remove => this._changeEventHandler -= value;
        }

        public UnitEditViewModel(UnitDto unit, IReadOnlyList<UnitTypeDto> unitTypes,
            Func<ScopeDto[]> availableScopesFunc, int[] availableScopeTemplatesModelIds, bool isAdding, int? defaultScopeTemplateId,
            int currentCompanyId, OlsonTimeZoneViewModel[] availableTimeZones,
            List<FieldValidationCustomData> fieldValidationCustomData)
        {
            IsAdding = isAdding;
            // All later edits go to the object returned by Clone, and GetUnit hands back that same
            // object.
            this._unit = unit.Clone(false);
            this._fieldValidationCustomData = fieldValidationCustomData;
            this.UnitTypes = new ObservableCollection<UnitTypeDto>(unitTypes);

            // A missing UnitTypeId, or one not found in the list, falls back to the entry with id
            // -1, or to null if there is none. For example, id 7 with types {-1, 3} selects the -1
            // entry, which the UnitType setter then stores back as a null UnitTypeId.
            UnitType = this._unit.UnitTypeId == null
                ? this.UnitTypes.FirstOrDefault(t => t.UnitTypeId == -1)
                : this.UnitTypes.FirstOrDefault(t => t.UnitTypeId == this._unit.UnitTypeId) ??
                  this.UnitTypes.FirstOrDefault(t => t.UnitTypeId == -1);

            AvailableTimeZones = availableTimeZones ?? new OlsonTimeZoneViewModel[0];
            var wasChanged = IsChanged;
            // An empty OlsonId selects the entry whose TimeZone is null. If no entry matches a
            // non-empty OlsonId, the selection is null and the setter clears the unit's OlsonId.
            SelectedTimeZone = string.IsNullOrEmpty(this._unit?.OlsonId) ? AvailableTimeZones.FirstOrDefault(z => z.TimeZone == null) : AvailableTimeZones.FirstOrDefault(z => z?.TimeZone != null && z.TimeZone.OlsonId == this._unit.OlsonId);
            IsChanged = wasChanged;

            // A null scopes factory yields an empty scope list instead of an exception.
            var scopes = availableScopesFunc?.Invoke() ?? new ScopeDto[0];

            int[] rights;
            // When adding, the passed template ids are replaced and nothing is preselected. When
            // editing, every passed template id becomes a preselected right, so that array must
            // not be null here because ToArray throws on null.
            if (IsAdding)
            {
                this._unit.CompanyId = currentCompanyId;

                this._unit.Role = PositionRole.Employee;

                // For example, company 5 with default template 12 gives {5, 12}, and without a
                // default it gives {5}.
                availableScopeTemplatesModelIds = defaultScopeTemplateId != null
                    ? new[] {currentCompanyId, defaultScopeTemplateId.Value}
                    : new[] {currentCompanyId};

                rights = new int[0];
            }
            else
            {
                rights = availableScopeTemplatesModelIds.ToArray();
            }

            this.AccessViewModel = new ScopeAccessRightAssignmentViewModel(scopes, availableScopeTemplatesModelIds,
                rights, null, true, Resources.ExtendedEditUnitTabViewModel_SelectAllNotificationText);
        }

        public string Name
        {
            get { return this._unit.Name; }
            // Blank or whitespace input falls back to StateNumber. For example, " " with
            // StateNumber "AB123" stores "AB123". If StateNumber is also blank, the stored name
            // stays as it was, yet the notification and ContentChanged still fire.
            set
            {
                var name = value;
                if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name))
                {
                    name = this.StateNumber;
                }
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrWhiteSpace(name))
                {
                    this._unit.Name = name;
                }
                RaisePropertyChanged(nameof(this.Name));
                this._changeEventHandler?.Invoke(this, null);
            }
        }

        public string Description
        {
            get { return this._unit?.Description; }
            set
            {
                this._unit.Description = value;

                RaisePropertyChanged(nameof(this.Description));
            }
        }

        public string GarageNumber
        {
            get { return this._unit?.GarageNumber; }
            set
            {
                this._unit.GarageNumber = value;

                RaisePropertyChanged(nameof(this.GarageNumber));
                this._changeEventHandler?.Invoke(this, null);
            }
        }


            
        public string StateNumber
        {
            get { return this._unit?.StateNumber; }
            set
            {
                this._unit.StateNumber = value;

                RaisePropertyChanged(nameof(this.StateNumber));
                this._changeEventHandler?.Invoke(this, null);
            }
        }

        public string Model
        {
            get { return this._unit?.Model; }
            set
            {
                this._unit.Model = value;

                RaisePropertyChanged(nameof(this.Model));
            }
        }

        public string Brand
        {
            get { return this._unit?.Brand; }
            set
            {
                this._unit.Brand = value;

                RaisePropertyChanged(nameof(this.Brand));
            }
        }

        public string VinNumber
        {
            get { return this._unit?.VinNumber; }
            set
            {
                this._unit.VinNumber = value;

                RaisePropertyChanged(nameof(this.VinNumber));
                this._changeEventHandler?.Invoke(this, null);
            }
        }

        public string Registration
        {
            get { return this._unit?.Registration; }
            set
            {
                this._unit.Registration = value;

                RaisePropertyChanged(nameof(this.Registration));
            }
        }

        public string Year
        {
            get { return this._unit?.Year; }
            set
            {
                this._unit.Year = value;

                RaisePropertyChanged(nameof(this.Year));
                this._changeEventHandler?.Invoke(this, null);
            }
        }

        public string Color
        {
            get { return this._unit?.Color; }
            set
            {
                this._unit.Color = value;

                RaisePropertyChanged(nameof(this.Color));
            }
        }

        public UnitTypeDto UnitType
        {
            get { return this._unit?.UnitType; }
            set
            {
                this._unit.UnitType = value;
                // Only positive ids are stored, so the -1 placeholder type or a null value leaves
                // UnitTypeId null while UnitType keeps the object.
                this._unit.UnitTypeId = value?.UnitTypeId > 0 ? (int?) value.UnitTypeId : null;

                RaisePropertyChanged(nameof(this.UnitType));
            }
        }

        public ObservableCollection<UnitTypeDto> UnitTypes
        {
            get { return this._unitTypes; }
            set
            {
                // Setting the same collection instance again raises no notification.
                if (Equals(this._unitTypes, value)) return;

                this._unitTypes = value;
                RaisePropertyChanged(nameof(this.UnitTypes));
            }
        }

        public string Owner
        {
            get { return this._unit?.Owner; }
            set
            {
                this._unit.Owner = value;

                RaisePropertyChanged(nameof(this.Owner));
            }
        }

        public String Power
        {
            get { return this._unit.Power; }
            set
            {
                // Unlike the other text properties, an unchanged value raises no notification.
                if (this._unit.Power == value) return;

                this._unit.Power = value;
                RaisePropertyChanged(nameof(Power));
            }
        }

        public OlsonTimeZoneViewModel[] AvailableTimeZones
        {
            get
            {
                return this._availableTimeZones;
            }
            set
            {
                // No change notification is raised, so the list is meant to be set once in the
                // constructor.
                this._availableTimeZones = value;
            }
        }

        public OlsonTimeZoneViewModel SelectedTimeZone
        {
            get
            {
                return this._selectedTimeZone;
            }
            set
            {
                this._selectedTimeZone = value;

                RaisePropertyChanged(nameof(this.SelectedTimeZone));

                // The setter marks the model changed even when the same zone is set again; the
                // constructor restores the previous state after its initial selection.
                IsChanged = true;

                // The time zone can still be selected without a unit, but nothing is written back.
                if (this._unit == null) return;
                this._unit.OlsonId = this._selectedTimeZone?.TimeZone?.OlsonId;
            }
        }

      
        /// <summary>
        /// Returns the error text for one bound property, or an empty string when it is valid.
        /// Columns other than the five checked here always come back empty. An empty Name gets the
        /// empty-field message before its mask is tried.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                var result = string.Empty;

                if (columnName == nameof(this.Name))
                {
                    if (string.IsNullOrEmpty(this.Name))
                    {
                        return Resources.Validation_EmptyField;
                    }
                    if (!this.IsValidString(UnitField.Name, this.Name, out result))
                    {
                        return result;
                    }
                }
                if (columnName == nameof(this.GarageNumber) && !this.IsValidString(UnitField.GarageNumber, this.GarageNumber, out result))
                {
                    return result;
                }
                if (columnName == nameof(this.StateNumber) && !this.IsValidString(UnitField.StateNumber, this.StateNumber, out result))
                {
                    return result;
                }
                if (columnName == nameof(this.VinNumber) && !this.IsValidString(UnitField.VinNumber, this.VinNumber, out result))
                {
                    return result;
                }
                if (columnName == nameof(this.Year) && !this.IsValidString(UnitField.Year, this.Year, out result))
                {
                    return result;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// A null unit counts as valid. Otherwise the checks short-circuit at the first failure,
        /// and the warning texts are discarded because only the boolean matters.
        /// </summary>
        public override bool IsValid => this._unit == null
            || (!string.IsNullOrEmpty(this.Name)
                && this.IsValidString(UnitField.Name, this.Name, out var result)
                && this.IsValidString(UnitField.GarageNumber, this.GarageNumber, out result)
                && this.IsValidString(UnitField.StateNumber, this.StateNumber, out result)
                && this.IsValidString(UnitField.VinNumber, this.VinNumber, out result)
                && this.IsValidString(UnitField.Year, this.Year, out result));

        public ScopeAccessRightAssignmentViewModel AccessViewModel
        {
            get { return this._accessViewModel; }
            private set
            {
                this._accessViewModel = value;
                RaisePropertyChanged(nameof(this.AccessViewModel));
            }
        }

        public bool IsAdding { get; set; }

        public ObjectScopesAssignment BuildScopesAssignment()
        {
            // Uses 0 as the object id when _unit is null, and returns null when no access model
            // exists.
            return this.AccessViewModel?.GetScopesAssignment(this._unit?.UnitId ?? 0);
        }

        public UnitDto GetUnit()
        {
            return this._unit;
        }

        /// <summary>
        /// No validation data means every value passes. Entries are tried in order, and the first
        /// entry that does not check the field, or that checks it and matches, makes the result
        /// true. A mismatch records that entry's warning and moves on, so the result is false only
        /// when every entry checks the field and none match, carrying the last warning. For
        /// example, a value failing entry A and then reaching entry B, which does not check the
        /// field, returns true while result still holds A's warning.
        /// </summary>
        private bool IsValidString(UnitField field, string valueToCheck, out string result)
        {
            var isValid = false;
            result = string.Empty;
            // Null is matched as an empty string, so each mask decides for itself whether a
            // missing value is acceptable.
            valueToCheck = valueToCheck ?? string.Empty;

            if (this._fieldValidationCustomData == null || this._fieldValidationCustomData.Count == 0)
            {
                return true;
            }
            foreach (var fvcd in this._fieldValidationCustomData)
            {
                if (fvcd.UnitFieldsValidationCustomData.IsFieldChecked(field))
                {
                    // A new Regex is built from the mask on every call, and a malformed mask makes
                    // the Regex constructor throw ArgumentException.
                    var regex = new Regex(fvcd.UnitFieldsValidationCustomData.GetMask(field));                  
                    if (!regex.IsMatch(valueToCheck))
                    {
                        result = fvcd.UnitFieldsValidationCustomData.GetWarningMessage(field);
                        continue;
                    }
                    isValid = true;
                    break;
                }
                isValid = true;
                break;
            }
            return isValid;
        }
    }
}
