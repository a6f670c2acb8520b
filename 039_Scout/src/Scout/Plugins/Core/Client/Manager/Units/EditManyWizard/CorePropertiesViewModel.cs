/*
 * Builds the state of a page in the bulk unit edit wizard from the units selected in a
 * UnitMassEditWizardContext. All work happens once in the constructor: it keeps only the selected
 * units, fills the unit type and time zone lists, then seeds each editable value from the first
 * unit. A value is cleared when any selected unit disagrees, so a null text value, the default
 * time zone or the placeholder unit type means the units hold different values. If the context is
 * null, its units or unit types are null or empty, or no unit is selected, the constructor returns
 * early and UnitTypes and TimeZones stay null.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Units;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Units.EditManyWizard
{
	public class CorePropertiesViewModel : ViewModelBase
    {
    	/// <summary>
    	/// Используется для отображения единиц объектов
    	/// </summary>
    	private UnitTypeDto _unitType;

    	public UnitTypeDto UnitType
    	{
            get { return _unitType; }
            set
            {
                // Assigning the value already held raises no notification.
                if (_unitType == value)
                {
                    return;
                }
                _unitType = value;
                RaisePropertyChanged("UnitType");
            }
        }

        private readonly ObservableCollection<UnitTypeDto> _unitTypes;
        public ObservableCollection<UnitTypeDto> UnitTypes
        {
            get { return _unitTypes; }
        }

        private readonly ObservableCollection<OlsonTimeZoneViewModel> _timeZones;
        public ObservableCollection<OlsonTimeZoneViewModel> TimeZones
        {
            get { return _timeZones; }
        }

        private OlsonTimeZoneViewModel _selectedTimeZone;
        public OlsonTimeZoneViewModel SelectedTimeZone
        {
            get { return _selectedTimeZone; }
            set
            {
                // Unlike the other setters, this one raises a notification even when the same
                // value is assigned again.
                _selectedTimeZone = value;
                RaisePropertyChanged("SelectedTimeZone");
            }
        }

        public string Year
        {
            get { return _year; }
            set
            {
                if (_year == value)
                {
                    return;
                }
                _year = value;
                RaisePropertyChanged("Year");
            }
        }

        public string Brand
        {
            get { return _brand; }
            set
            {
                if (_brand == value)
                {
                    return;
                }
                _brand = value;
                RaisePropertyChanged("Brand");
            }
        }

        public string Model
        {
            get { return _model; }
            set
            {
                if (_model == value)
                {
                    return;
                }
                _model = value;
                RaisePropertyChanged("Model");
            }
        }

        public string Color
        {
            get { return _color; }
            set
            {
                if (_color == value)
                {
                    return;
                }
                _color = value;
                RaisePropertyChanged("Color");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                {
                    return;
                }
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        public string Owner
        {
            get { return _owner; }
            set
            {
                if (_owner == value)
                {
                    return;
                }
                _owner = value;
                RaisePropertyChanged("Owner");
            }
        }

        /// <summary>
        /// Backing fields for the text properties; after construction, null means the selected
        /// units differ in that value.
        /// </summary>
        private string _year;
        private string _brand;
        private string _model;
        private string _color;
        private string _description;
        private string _owner;

        public CorePropertiesViewModel(UnitMassEditWizardContext context)
        {
            if (context == null)
            {
                return;
            }

            var unitTypes = context.UnitTypes;
            var units = context.Units;

            if ((units == null) || (units.Length == 0) || (unitTypes == null) || (unitTypes.Length == 0))
                return;

            // Only units flagged IsSelected take part; every comparison below runs over this
            // filtered array.
            units = units.Where(item => item.IsSelected).ToArray();
            if (units.Length == 0)
                return;


            _unitTypes = new ObservableCollection<UnitTypeDto>(unitTypes);
            // The placeholder has id 0 and heads the list; it is chosen below when the selected
            // units differ in unit type.
            UnitTypes.Insert(0, new UnitTypeDto { Description = Resources.EditUnitView_NotChangedUnitTypeTitle, Name = Resources.EditUnitView_NotChangedUnitTypeTitle, UnitTypeId = 0 });
            
            _timeZones = new ObservableCollection<OlsonTimeZoneViewModel>(context.TimeZones ?? new OlsonTimeZoneViewModel[0]);
            // The default zone is the entry whose id is null or empty; it is null if the list has
            // no such entry.
            var defaultTimeZone = TimeZones.FirstOrDefault(tz => string.IsNullOrEmpty(tz.TimeZoneId));

            var unit = units.FirstOrDefault();
            if (unit?.Unit != null)
            {
                var firstUnitTimeZone = TimeZones.FirstOrDefault(tz => tz.TimeZoneId == unit.Unit.OlsonId);
                if (firstUnitTimeZone == null)
                {
                    SelectedTimeZone = defaultTimeZone;
                }
                else
                {
                    // The shared zone is kept only if every selected unit has a Unit with the same
                    // OlsonId. For example, three units on one zone select that zone, but if one
                    // unit is on another zone, or has no Unit, the default zone is selected.
                    SelectedTimeZone = units.Any(u => u?.Unit == null || u.Unit.OlsonId != firstUnitTimeZone.TimeZoneId) ? defaultTimeZone : firstUnitTimeZone;
                }
            }
            else
            {
                SelectedTimeZone = defaultTimeZone;
            }

            // The first non-null unit supplies the starting value for each field below.
            var firstUnit = units.FirstOrDefault(item => item != null);

            if (firstUnit == null)
                return;

            #region Общие данные

            Description = firstUnit.Description;
            // Each field follows the same rule: copy the first unit's value, then set it to null
            // if any selected unit differs. For example, descriptions "A", "A", "B" leave
            // Description null, while "A", "A" keep "A".
            if (units.Any(a => a.Description != Description))
            {
                Description = null;
            }

            Model = firstUnit.Model;
            if (units.Any(a => a.Model != Model))
            {
                Model = null;
            }
		
            Brand = firstUnit.Brand;
            if (units.Any(a => a.Brand != Brand))
            {
                Brand = null;
            }

            Year = firstUnit.Year;
            if (units.Any(a => a.Year != Year))
            {
                Year = null;
            }

            Color = firstUnit.Color;
            if (units.Any(a => a.Color != Color))
            {
                Color = null;
            }

			#endregion

            #region UnitType

            // If the first unit's type id is not in the list, UnitType becomes null, just as it
            // does when the first unit has no type id.
            UnitType = !firstUnit.UnitTypeId.HasValue
                                ? null
                                : UnitTypes.FirstOrDefault(item => item.UnitTypeId == firstUnit.UnitTypeId);

            // The nullable comparison lets units with no type id match a null UnitType. For
            // example, ids 5 and 5 keep type 5, and ids 5 and 7 select the placeholder. If the
            // first unit's id was not found, its own id differs from null, so the placeholder is
            // selected.
            if (units.Any(a => a.UnitTypeId != UnitType?.UnitTypeId))
            {
                UnitType = UnitTypes.FirstOrDefault(x => x.UnitTypeId == 0);
            }

            #endregion

            #region Owner

            // Owner follows the same rule: it is cleared to null when the selected units have
            // different owners.
            Owner = firstUnit.Owner;
            if (units.Any(a => a.Owner != Owner))
            {
                Owner = null;
            }

            #endregion
        }
    }
}
