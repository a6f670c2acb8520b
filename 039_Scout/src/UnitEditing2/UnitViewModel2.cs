/*
 * View model that edits a UnitDto through bindable properties, writing each edit straight into the
 * object it holds and returning that same object from GetUnit. The constructor and LoadUnit set
 * that object from the result of Clone(false). The constructor also picks the starting unit type
 * and time zone from the supplied lists. Validation asks only for a non-empty Name while a unit is
 * loaded. ModelChangedEvent fires with null arguments on Name edits and on every LoadUnit call.
 */
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Units;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace UnitEditing2
{
    internal sealed class UnitViewModel2 : Scout.Infrastructure.Client.ViewModelBase
    {
        private UnitDto unit;
        /// <summary>
        /// Private event, so other classes subscribe and unsubscribe through AddChangedHandler and
        /// RemoveChangedHandler.
        /// </summary>
        private event System.EventHandler ModelChangedEvent;
        private ObservableCollection<UnitTypeDto> _unitTypes;
        private OlsonTimeZoneViewModel selectedTimeZone;

        public void AddChangedHandler(System.EventHandler handler)
        {
            ModelChangedEvent += handler;
        }

        public void RemoveChangedHandler(System.EventHandler handler)
        {
            ModelChangedEvent -= handler;
        }

        public UnitViewModel2(UnitDto unit, IReadOnlyList<UnitTypeDto> unitTypes, OlsonTimeZoneViewModel[] availableTimeZones)
        {
            _unitTypes = new ObservableCollection<UnitTypeDto>(unitTypes);
            // With a null unit, no type or time zone is chosen and AvailableTimeZones stays null.
            if (unit != null)
            {
                this.unit = unit.Clone(false);
                // A null UnitTypeId picks the entry with id -1. An id missing from the list also
                // falls back to that entry: id 5 with no match gives the -1 entry. Assigning
                // through the property also rewrites unit.UnitTypeId.
                UnitType = (this.unit.UnitTypeId == null ?
                    _unitTypes.FirstOrDefault(t => t.UnitTypeId == -1 ) :
                    _unitTypes.FirstOrDefault(t => t.UnitTypeId == this.unit.UnitTypeId)) ?? 
                        _unitTypes.FirstOrDefault(t => t.UnitTypeId == -1);

                AvailableTimeZones = availableTimeZones ?? new OlsonTimeZoneViewModel[0];
                // An empty or null OlsonId selects the entry whose TimeZone is null. Otherwise the
                // match is by OlsonId, and selectedTimeZone stays null if nothing matches.
                selectedTimeZone = string.IsNullOrEmpty(this.unit?.OlsonId)
                    ? AvailableTimeZones.FirstOrDefault(z => z.TimeZone is null)
                    : AvailableTimeZones.FirstOrDefault(a => a != null && a.TimeZone != null && a.TimeZone.OlsonId == this.unit.OlsonId);
            }
        }

        #region properies

        public string Name
        {
            get => unit?.Name;
            set
            {
                unit.Name = value;
                RaisePropertyChanged(nameof(Name));
                // Only Name raises ModelChangedEvent among the edited fields, because it is the
                // only field that validation checks.
                ModelChangedEvent?.Invoke(this, null);
            }
        }

        public string Description
        {
            get => unit?.Description;
            set
            {
                unit.Description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public string GarageNumber
        {
            get => unit?.GarageNumber;
            set
            {
                unit.GarageNumber = value;
                RaisePropertyChanged(nameof(GarageNumber));
            }
        }

        public string StateNumber
        {
            get => unit?.StateNumber;
            set
            {
                unit.StateNumber = value;
                RaisePropertyChanged(nameof(StateNumber));
            }
        }

        public string Model
        {
            get => unit?.Model;
            set
            {
                unit.Model = value;
                RaisePropertyChanged(nameof(Model));
            }
        }

        public string Brand
        {
            get => unit?.Brand;
            set
            {
                unit.Brand = value;
                RaisePropertyChanged(nameof(Brand));
            }
        }

        public string VinNumber
        {
            get => unit?.VinNumber;
            set
            {
                unit.VinNumber = value;
                RaisePropertyChanged(nameof(VinNumber));
            }
        }

        public string Registration
        {
            get => unit?.Registration;
            set
            {
                unit.Registration = value;
                RaisePropertyChanged(nameof(Registration));
            }
        }

        public string Year
        {
            get => unit?.Year;
            set
            {
                unit.Year = value;
                RaisePropertyChanged(nameof(Year));
            }
        }

        public string Color
        {
            get => unit?.Color;
            set
            {
                unit.Color = value;
                RaisePropertyChanged(nameof(Color));
            }
        }

        public UnitTypeDto UnitType
        {
            get => unit?.UnitType;
            set
            {
                unit.UnitType = value;
                // Ids of zero or below, such as the -1 entry, are stored as null, while an id of 7
                // is stored as 7.
                unit.UnitTypeId = (value != null && value.UnitTypeId > 0) ? value.UnitTypeId : (int?)null;
                RaisePropertyChanged(nameof(UnitType));
            }
        }

        public ObservableCollection<UnitTypeDto> UnitTypes
        {
            get => _unitTypes;
            set
            {
                // Compares references, so assigning the same collection again raises no
                // notification.
                if (_unitTypes == value)
                {
                    return;
                }

                _unitTypes = value;
                RaisePropertyChanged(nameof(UnitTypes));
            }
        }

        public string Owner
        {
            get => unit?.Owner;
            set
            {
                unit.Owner = value;
                RaisePropertyChanged(nameof(Owner));
            }
        }

        public string Power
        {
            get => unit.Power;
            set
            {
                // An unchanged value returns early, so no PropertyChanged event is raised.
                if (unit.Power == value)
                {
                    return;
                }

                unit.Power = value;
                RaisePropertyChanged(nameof(Power));
            }
        }

        public OlsonTimeZoneViewModel[] AvailableTimeZones { get; set; }

        public OlsonTimeZoneViewModel SelectedTimeZone
        {
            get => selectedTimeZone;
            set
            {
                selectedTimeZone = value;
                RaisePropertyChanged(nameof(SelectedTimeZone));
                // The field is assigned before the notification, and the entry without a TimeZone
                // clears OlsonId to null.
                unit.OlsonId = selectedTimeZone.TimeZone?.OlsonId;
            }
        }

        #endregion

        /// <summary>
        /// This functionality is to display of the errors in the view
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                // Only Name is ever reported. An empty string means the column has no error.
                if (columnName == nameof(Name) && string.IsNullOrEmpty(Name))
                {
                    return Scout.Plugins.Core.Client.Manager.Properties.Resources.Validation_EmptyField;
                }

                return string.Empty;
            }
        }

        public override bool IsValid
        {
            get
            {
                // With no unit loaded there is nothing to check, so the model counts as valid.
                if (unit != null)
                {
                    return !string.IsNullOrEmpty(Name);
                }

                return true;
            }
        }

        #region public methods

        public void LoadUnit(UnitDto unit)
        {
            if (unit != null)
            {
                // Only the held unit is replaced. SelectedTimeZone and UnitType keep whatever
                // values were set before.
                this.unit = unit.Clone(false);
                RaiseAllPropertiesChanged();
            }
            else
            {
                this.unit = null;
            }

            // Subscribers are told even when the unit was cleared to null.
            ModelChangedEvent?.Invoke(this, null);
        }

        public UnitDto GetUnit()
        {
            // Returns the held object itself, so later property edits still change what the caller
            // received.
            return unit;
        }

        #endregion
    }
}
