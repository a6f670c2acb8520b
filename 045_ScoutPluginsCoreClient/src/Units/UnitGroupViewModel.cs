/*
 * Holds a named group of UnitViewModel items for binding, with the units in an observable
 * collection and a selected unit. Each constructor converts the group Guid once into an integer
 * ID, and a positive result marks the group as a server group. Setting Name raises notifications
 * for Name and DisplayName and keeps a lowered, trimmed copy of the name. Clone builds a new group
 * from the same name and Id, and can also copy the units.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Settings.IconSettings;

namespace Scout.Plugins.Core.Client.Units
{
    public class UnitGroupViewModel : ViewModelBase
    {
        private UnitViewModel _selectedUnit;
        private string _name;

        /// <summary>
        /// Id, GroupIntId and IsServerGroup are fixed at construction and can't change afterwards.
        /// </summary>
        public readonly Guid Id;
        public readonly bool IsServerGroup;
        public readonly int GroupIntId;

        public UnitGroupViewModel(string name, Guid id)
        {
            Id = id;
            Units = new ObservableCollection<UnitViewModel>();
            Name = name;
            // Only this constructor sets the default icon set; the UnitGroupInfo constructor
            // leaves UnitIconSetId as Guid.Empty.
            UnitIconSetId = UnitIconSet.DefaultIconSetId;

            GroupIntId = UnitGroupIdConverter.GuidToInt(id);
            IsServerGroup = GroupIntId > 0;
        }

        public UnitGroupViewModel(UnitGroupInfo info)
        {
            Id = info.Id;
            Units = new ObservableCollection<UnitViewModel>();
            Name = info.GroupName;

            GroupIntId = UnitGroupIdConverter.GuidToInt(Id);
            IsServerGroup = GroupIntId > 0;
        }

        public UnitViewModel SelectedUnit
        {
            get { return _selectedUnit; }
            set
            {
                _selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
                RaisePropertyChanged("DisplayName");
                // A null name leaves this null. For example, "  Trucks " becomes "trucks", lowered
                // with the current culture.
                LoweredTrimmedName = _name?.ToLower().Trim();
            }
        }

        public string LoweredTrimmedName { get; private set; }

        public string DisplayName
        {
            get
            {
                // For example, a group "Trucks" holding three units shows "Trucks (3)". The count
                // is read on each call, but a change is announced only by the Name setter.
                return string.Format("{0} ({1})", Name, Units.Count);
            }
        }

        public Guid UnitIconSetId { get; set; }

        public ObservableCollection<UnitViewModel> Units { get; set; }

        public int Count
        {
            get
            {
                return Units.Count;
            }
        }

        public bool IsEditable
        {
            get
            {
                // Every group except the legacy "all" group can be edited.
                return Id != UnitGroupInfo.LegacyAllGroupId;
            }
        }

        public UnitGroupViewModel Clone(bool withUnits)
        {
            // Going through the constructor recomputes GroupIntId and IsServerGroup from Id and
            // leaves SelectedUnit unset. The icon set is copied afterwards because the constructor
            // resets it to the default.
            var clone = new UnitGroupViewModel(Name, Id);
            clone.UnitIconSetId = UnitIconSetId;

            if (withUnits)
            {
                List<UnitViewModel> clonedUnits = new List<UnitViewModel>();

                foreach (UnitViewModel unit in Units)
                {
                    // Null entries are dropped, so the clone can hold fewer units. Without
                    // withUnits the clone keeps an empty collection.
                    if (unit != null)
                        clonedUnits.Add(unit.Clone());
                }

                clone.Units = new ObservableCollection<UnitViewModel>(clonedUnits);
            }
            return clone;
        }
    }
}
