/*
 * Edits one unit through a working UnitDto obtained from Clone(false) on the supplied unit. Its
 * fields are exposed as bindable properties that write straight through to it. The constructor
 * matches the unit's type id against the supplied unit types and its Olson id against the supplied
 * time zones. SetUnit later swaps the working copy, and GetUnit returns it with the edits applied.
 * The unit type with id -1 and the time zone entry whose TimeZone is null act as the empty choice:
 * selecting them writes null to UnitTypeId and OlsonId respectively.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Units;
namespace UnitEditor
{
    internal sealed class UnitEditorViewModel : ViewModelBase
    {
        /// <summary>
        /// Working copy; it stays null when no unit is given, and every setter dereferences it, so
        /// setters need a unit to be held first.
        /// </summary>
        private UnitDto _unit;
        private ObservableCollection<UnitTypeDto> _unitTypes;
        private OlsonTimeZoneViewModel[] _availableTimeZones;
        private OlsonTimeZoneViewModel _selectedTimeZone;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnitEditorViewModel(UnitDto unit, IReadOnlyList<UnitTypeDto> unitTypes, OlsonTimeZoneViewModel[] timeZones)
        {
            // The type list is wrapped even when unit is null, so UnitTypes is always available.
            _unitTypes = new ObservableCollection<UnitTypeDto>(unitTypes);
            if (unit != null)
            {
                // Edits go to the result of Clone(false), not to the caller's object.
                _unit = unit.Clone(false);
                UnitTypeDto m;
                if (_unit.UnitTypeId.HasValue)
                {
                    // A type id with no match falls back to the -1 entry, and if that is missing
                    // too UnitType becomes null. For example, UnitTypeId 7 with types {-1, 3}
                    // selects the -1 entry.
                    m = _unitTypes.FirstOrDefault((UnitTypeDto t) => t.UnitTypeId == _unit.UnitTypeId) ?? _unitTypes.FirstOrDefault((UnitTypeDto t) => t.UnitTypeId == -1);
                }
                else
                {
                    m = _unitTypes.FirstOrDefault((UnitTypeDto t) => t.UnitTypeId == -1);
                }
                // Assigned through the setter, which also rewrites _unit.UnitTypeId from the
                // chosen entry, so an unmatched id such as 7 ends up null.
                UnitType = m;
                // A null array becomes empty so the lookups below work on it.
                AvailableTimeZones = timeZones ?? new OlsonTimeZoneViewModel[0];
                // Set on the field rather than the property, so no notification fires and
                // _unit.OlsonId is left untouched. A null or empty OlsonId picks the entry with a
                // null TimeZone, and an OlsonId with no matching zone leaves the selection null.
                _selectedTimeZone = (string.IsNullOrEmpty(_unit?.OlsonId) ? AvailableTimeZones.FirstOrDefault((OlsonTimeZoneViewModel z) => z.TimeZone == null) : AvailableTimeZones.FirstOrDefault((OlsonTimeZoneViewModel z) => z?.TimeZone != null && z.TimeZone.OlsonId == _unit.OlsonId));
            }
        }
        /// <summary>
        /// The text getters use ?. so they return null while no unit is held.
        /// </summary>
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.Description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.Description = value;
                RaisePropertyChanged("Description");
            }
        }
        public string GarageNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.GarageNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.GarageNumber = value;
                RaisePropertyChanged("GarageNumber");
            }
        }
        public string StateNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.StateNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.StateNumber = value;
                RaisePropertyChanged("StateNumber");
            }
        }
        public string Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.Model;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.Model = value;
                RaisePropertyChanged("Model");
            }
        }
        public string Brand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.Brand;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.Brand = value;
                RaisePropertyChanged("Brand");
            }
        }
        public string VinNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.VinNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.VinNumber = value;
                RaisePropertyChanged("VinNumber");
            }
        }
        public string Registration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.Registration;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.Registration = value;
                RaisePropertyChanged("Registration");
            }
        }
        public string Year
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.Year;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.Year = value;
                RaisePropertyChanged("Year");
            }
        }
        public string Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.Color;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.Color = value;
                RaisePropertyChanged("Color");
            }
        }
        public UnitTypeDto UnitType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.UnitType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.UnitType = value;
                UnitDto obj = _unit;
                int? unitTypeId;
                // A null value or any id of zero or below, including the -1 entry, is stored as a
                // null UnitTypeId. For example, choosing type 3 stores 3 and choosing -1 stores
                // null, while UnitType keeps the chosen object either way.
                if (value == null || value.UnitTypeId <= 0)
                {
                    int? num = default(int?);
                    unitTypeId = num;
                }
                else
                {
                    unitTypeId = value.UnitTypeId;
                }
                obj.UnitTypeId = unitTypeId;
                RaisePropertyChanged("UnitType");
            }
        }
        public ObservableCollection<UnitTypeDto> UnitTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unitTypes;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only a different collection reference replaces the list and raises a
                // notification.
                if (_unitTypes != value)
                {
                    _unitTypes = value;
                    RaisePropertyChanged("UnitTypes");
                }
            }
        }
        public string Owner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit?.Owner;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unit.Owner = value;
                RaisePropertyChanged("Owner");
            }
        }
        public string Power
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unit.Power;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Unlike the other text fields, an equal value causes neither a write nor a
                // notification.
                if (!(_unit.Power == value))
                {
                    _unit.Power = value;
                    RaisePropertyChanged("Power");
                }
            }
        }
        /// <summary>
        /// The setter raises no notification; in this class only the constructor assigns it.
        /// </summary>
        public OlsonTimeZoneViewModel[] AvailableTimeZones
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _availableTimeZones;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _availableTimeZones = value;
            }
        }
        public OlsonTimeZoneViewModel SelectedTimeZone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _selectedTimeZone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Notifies before writing back. The entry with a null TimeZone writes null, which
                // clears the unit's Olson id.
                _selectedTimeZone = value;
                RaisePropertyChanged("SelectedTimeZone");
                _unit.OlsonId = _selectedTimeZone.TimeZone?.OlsonId;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUnit(UnitDto unit)
        {
            // Replaces the working copy and refreshes every binding. The time zone is not matched
            // again, so SelectedTimeZone keeps its earlier entry while UnitType now reads the new
            // unit's own UnitType.
            if (unit != null)
            {
                _unit = unit.Clone(false);
                RaiseAllPropertiesChanged();
            }
            else
            {
                // Clearing raises no notification.
                _unit = null;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnitDto GetUnit()
        {
            // Returns the working copy itself with all edits applied, or null when none is held.
            return _unit;
        }
    }
}
