/*
 * Represents one row of a two-level geo zone tree, wrapping either a zone group or a single zone,
 * with zone rows as children of group rows. Read-through properties take the group's value when
 * one is wrapped, else the zone's, and changes on the wrapped object are re-raised under the same
 * name. Selection is tri-state: zone rows make their group recompute, while a group row with a
 * definite value loads its zones and pushes that value down. Load fetches a group's zones and
 * raises Loaded on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using System.Windows.Media;
using System.Linq;

namespace Scout.Plugins.Core.Client.GeoZones.GeoZonesTree
{
    public class GeoZonesTreeItemViewModel : ViewModelBase
    {
        private ObservableCollection<GeoZonesTreeItemViewModel> _items;

        public GeoZoneGroupViewModel Group { get; private set; }
        public GeoZoneViewModel Zone { get; private set; }
        public bool IsGroup { get { return Group != null; } }
        public bool IsZone { get { return Zone != null; } }
        public GeoZonesTreeItemViewModel Parent { get; private set; }
        public ObservableCollection<GeoZonesTreeItemViewModel> Items
        {
            get { return this._items; }
            set
            {
                // Moving the CollectionChanged handler from the old collection to the new one
                // means any add or remove recomputes the group's selection, and a replaced
                // collection no longer triggers it.
                if (this._items != null)
                    this._items.CollectionChanged -= OnItemsCollectionChanged;
                if (value != null)
                    value.CollectionChanged += OnItemsCollectionChanged;

                this._items = value;
                this.RaisePropertyChanged("Items");
            }
        }
        /// <summary>
        /// Starts false; null means a group's children are mixed.
        /// </summary>
        private bool? _isSelected = false;

        public GeoZonesTreeItemViewModel(GeoZoneGroupViewModel geoZoneGroup)
        {
            this.Group = geoZoneGroup;
            this.Group.PropertyChanged += OnGroupPropertyChanged;
            // Child rows come only from the zones the group already holds now; OnGroupLoaded in
            // the tree model later replaces Items after a load.
            this.Items = new ObservableCollection<GeoZonesTreeItemViewModel>(this.Group.Geozones.Select(geoZone => new GeoZonesTreeItemViewModel(geoZone, this)));
        }

        public GeoZonesTreeItemViewModel(GeoZoneViewModel geoZone, GeoZonesTreeItemViewModel parent)
        {
            this.Zone = geoZone;
            this.Zone.PropertyChanged += OnZonePropertyChanged;
            this.Parent = parent;
            this.Items = new ObservableCollection<GeoZonesTreeItemViewModel>();
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Invalidate();
        }

        private void OnGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged(e.PropertyName);
        }

        private void OnZonePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged(e.PropertyName);
        }

        public int Id
        {
            get
            {
                // A group row's Id is the group id, so group and zone ids share this property.
                return this.Group == null ? this.Zone.GeozoneId : this.Group.GroupId;
            }
        }
        public string Description
        {
            get
            {
                return this.Group == null ? string.Empty : this.Group.Description;
            }
        }
        public string Name
        {
            get
            {
                return this.Group == null ? this.Zone.Name : this.Group.Name;
            }
        }
        public TimeSpan MinimalTimeInZone
        {
            get
            {
                return this.Zone != null ? this.Zone.MinimalTimeInZone : TimeSpan.FromSeconds(0);
            }
            set
            {
                if (this.Zone == null) return;
                this.Zone.MinimalTimeInZone = value;
                this.RaisePropertyChanged("MinimalTimeInZone");
            }
        }
        public string Comment
        {
            get
            {
                if (this.Zone == null)
                    return null;
                return string.IsNullOrEmpty(this.Zone.Description) ? null : this.Zone.Description;
            }
        }

        public Color Color
        {
            get
            {
                return this.Group == null ? this.Zone.Color : this.Group.Color;
            }
        }

        public bool? IsVisible
        {
            get
            {
                return this.Group == null ? this.Zone.IsVisible : this.Group.IsVisible;
            }
        }

        public bool? IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                // The value is stored before the parent recomputes, because Invalidate reads this
                // row's IsSelected. A group row notifies only from InvalidateChildren's callback;
                // for null that method returns before its callback, so the row raises nothing.
                this._isSelected = value;
                if (this.IsZone && this.Parent != null)
                    this.Parent.Invalidate();
                if (this.IsGroup)
                    this.InvalidateChildren(() => RaisePropertyChanged("IsSelected"));
                else this.RaisePropertyChanged("IsSelected");
            }
        }

        public bool? UseGeocoding
        {
            get
            {
                return this.Group == null ? this.Zone.UseInGeocoding : this.Group.UseInGeocoding;
            }
        }

        public bool HasIcon
        {
            get
            {
                return this.IsZone;
            }
        }
        public Uri Icon
        {
            get
            {
                return !this.IsZone ? null : this.Zone != null ? this.Zone.Icon : null;               
            }
        }

        public event EventHandler Loaded;

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Load(Action callback = null)
        {
            // Only a group whose zones are not yet loaded starts a fetch; otherwise the callback
            // runs at once on the calling thread. After a fetch, Loaded and then the callback run
            // on the UI thread, so OnGroupLoaded rebuilds Items before callers such as AddGeoZone
            // inspect them.
            if (this.IsGroup && this.Group != null && !this.Group.Loaded)
            {
                try
                {
                    // ContinueWith runs whether the task succeeded or faulted, so Loaded and the
                    // callback follow either way.
                    this.Group.Load(new Dictionary<int, GeoZoneViewModel>()).ContinueWith(task =>
                    {
                        ThreadExtensions.BeginInvokeInUiThread(() =>
                        {
                            if (this.Loaded != null)
                                this.Loaded(this, EventArgs.Empty);
                            if (callback != null)
                                callback();
                        });
                    });
                }
                catch
                {
                    // A failure while starting the load still runs the callback before rethrowing,
                    // so callers waiting on it are not left hanging.
                    if (callback != null)
                        callback();
                    throw;
                }
            }
            else if (callback != null)
                callback();
        }

        private void Invalidate()
        {
            if (!this.IsGroup)
                return;
            // Example: children true, true give true; false, false give false; true, false give
            // null. With no children both checks pass and the group reads as true; a null Items
            // gives null.
            bool isAllSelected = this.Items != null && this.Items.All(zone => zone.IsSelected == true);
            bool isAllUnSelected = this.Items != null && this.Items.All(zone => zone.IsSelected == false);
            this._isSelected = isAllSelected || isAllUnSelected ? (bool?)isAllSelected : null;
            this.RaisePropertyChanged("IsSelected");
        }

        private void InvalidateChildren(Action callback = null)
        {
            if (!this.IsGroup || !IsSelected.HasValue || this.Group == null)
                return;
            // The group is loaded first so the value reaches the children present after loading;
            // each child's field is set directly rather than through IsSelected, which would call
            // the parent's Invalidate for every child.
            this.Group.Load(null).ContinueWith(task =>
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    if (this.Loaded != null)
                        this.Loaded(this, EventArgs.Empty);
                    foreach (GeoZonesTreeItemViewModel item in this.Items)
                    {
                        item._isSelected = this.IsSelected;
                        item.RaisePropertyChanged("IsSelected");
                    }
                    if (callback != null)
                        callback();
                });
            });
        }
    }
}
