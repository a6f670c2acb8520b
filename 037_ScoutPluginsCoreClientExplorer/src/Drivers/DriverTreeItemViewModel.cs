/*
 * Builds a two-level tree of drivers for display. A group node wraps a drivers group and holds one
 * child node per driver, sorted by name when the node is built. Each child wraps a driver and its
 * assigned unit. The group node listens to the group's driver collection, so children are added or
 * removed as drivers come and go. Property changes on the wrapped group or driver are raised again
 * on the node under the same name. Update walks from a group to its drivers and rewraps each
 * assigned unit with the matching unit from a fresh array.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
	public class DriverTreeItemViewModel : ViewModelBase
	{
		private ObservableCollection<DriverTreeItemViewModel> _items;
		private DriverAvailableUnitViewModel _assignedUnit;
		private DateTime? _assignedDateTime;

		/// <summary>
		/// Builds a group node. With a null group the node stays empty, and with a null driver list
		/// Items stays null and nothing is subscribed.
		/// </summary>
		public DriverTreeItemViewModel(DriversGroupViewModel driverGroup, IDictionary<int, UnitViewModel> units = null)
		{
			if (driverGroup == null)
				return;

			Group = driverGroup;
			Group.PropertyChanged += OnGroupPropertyChanged;

            if (driverGroup.Drivers == null)
				return;
			var driverModels = new List<DriverTreeItemViewModel>(Group.Drivers.Count);

            foreach (var driver in driverGroup.Drivers.OrderBy(x => x.Name))
			{
				UnitViewModel unitModel = null;
				// A missing id or a null dictionary leaves unitModel null, but a wrapper around
				// null is still created.
				if (driver.AssignedUnitId.HasValue && units != null)
					units.TryGetValue(driver.AssignedUnitId.Value, out unitModel);

				driverModels.Add(new DriverTreeItemViewModel(driver, this, new DriverAvailableUnitViewModel(unitModel)));
			}

 		    // The subscription happens after the sorted initial list is built. Setting Items also
 		    // raises ItemsListChanged.
 		    Group.Drivers.CollectionChanged += DriversCollectionChanged;
            Items = new ObservableCollection<DriverTreeItemViewModel>(driverModels);
		}

        private void DriversCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) 
        {
            if (e.NewItems != null && e.NewItems.Count > 0) 
            {
                // Drivers added later are appended at the end, not in name order, and get no
                // assigned unit wrapper.
                foreach (DriverViewModel driver in e.NewItems)
                    Items.Add(new DriverTreeItemViewModel(driver, this));
            }

            if (e.OldItems != null && e.OldItems.Count > 0) 
            {
                foreach (DriverViewModel driver in e.OldItems)
                {
                    // Removes the first child whose Driver compares equal to the removed driver,
                    // and ignores drivers with no matching child.
                    var item = Items.FirstOrDefault(i => i.Driver == driver);
                    if (item != null)
                        Items.Remove(item);
                }
            }
        }

		/// <summary>
		/// Builds a driver node under a group node. A null driver or parent yields an empty node,
		/// and a parent that is not a group throws ArgumentException.
		/// </summary>
		public DriverTreeItemViewModel(DriverViewModel driver, DriverTreeItemViewModel parent, DriverAvailableUnitViewModel assignedUnit = null)
		{
			if (driver == null || parent == null)
				return;

			if (!parent.IsGroup)
				throw new ArgumentException();

			Driver = driver;
			Driver.PropertyChanged += OnDriverPropertyChanged;
			// Points the driver back at the parent's group, so the driver model is changed as a
			// side effect.
			Driver.DriversGroup = parent.Group;
			Parent = parent;

			_assignedUnit = assignedUnit;
			// The assignment time is copied once here and is not refreshed when the driver changes
			// later.
			_assignedDateTime = driver.AssignedDateTime;
		}

		public DriversGroupViewModel Group { get; private set; }
		public DriverViewModel Driver { get; private set; }
		public DriverTreeItemViewModel Parent { get; private set; }

		public ObservableCollection<DriverTreeItemViewModel> Items
		{
			get { return _items; }
			private set
			{
				_items = value;
				OnItemsListChanged();
				RaisePropertyChanged("Items");
			}
		}

		public event EventHandler ItemsListChanged;

		protected virtual void OnItemsListChanged()
		{
			var handler = ItemsListChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public DriverAvailableUnitViewModel AssignedUnit
		{
			get { return _assignedUnit; }

			set
			{
				// UnitTitle is derived from the unit, so three names are raised so bindings on
				// each one refresh.
				if (_assignedUnit == value)
					return;

				_assignedUnit = value;
				RaisePropertyChanged("AssignedUnit");
				RaisePropertyChanged("AssignedUnitId");
				RaisePropertyChanged("UnitTitle");
			}
		}

		public bool IsGroup
		{
			get { return Group != null; }
		}

		public bool IsDriver
		{
			get { return Driver != null; }
		}

		public int Id
		{
			// A group node reports the group's values and a driver node reports the driver's, and
			// Name below follows the same rule.
			get { return Group == null ? Driver.Id : Group.Id; }
		}

		public string Description
		{
			get {
			    if (Group == null)
                    return string.Empty;
			    return Group.Description;
			}
		}

		public string Name
		{
			get { return Group == null ? Driver.Name : Group.Name; }
		}

		public string UnitTitle
		{
			// Is empty unless this is a driver node whose wrapper holds a unit view model.
			get { return IsDriver && AssignedUnit != null && AssignedUnit.UnitViewModel != null ? AssignedUnit.CompositeName : ""; }
		}

		public DateTime? AssignedDateTime
		{
			get { return IsDriver && _assignedDateTime.HasValue ? _assignedDateTime : null; }
			set
			{
				_assignedDateTime = value;
				// Raises only "AssignedUnitId", so bindings on that name refresh.
				RaisePropertyChanged("AssignedUnitId");
			}
		}

		private void OnGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(e.PropertyName);
		}

                private void OnDriverPropertyChanged(object sender, PropertyChangedEventArgs e)
                {
                        RaisePropertyChanged(e.PropertyName);
                }

        /// <summary>
        /// For example, if a driver's wrapper has UnitId 5 and models holds unit 5, the wrapper is
        /// replaced by one around that unit. If unit 5 is absent, the wrapper wraps null and
        /// UnitTitle becomes "".
        /// </summary>
        public void Update(UnitViewModel[] models)
		{
			if (IsGroup) 
            {
				foreach(var item in Items) 
                {
					item.Update(models);
				}

				return;
			} 

            if (IsDriver && AssignedUnit != null) 
            {
				var unit = models.FirstOrDefault(u => u.UnitId == AssignedUnit.UnitId);
				AssignedUnit = new DriverAvailableUnitViewModel(unit);;
            }
		}
	}
}
