/*
 * Builds the geo zone tree from a set of groups and keeps it in sync: zone rows appear when a
 * group finishes loading, minus any excluded zones, and AddGeoZone, LoadGroup and RemoveGeoZone
 * each act inside a group's Load callback so they see the loaded children. The model's own
 * IsSelected is true whenever any zone row in any group is selected, recomputed on each group
 * selection change. Without auto loading, groups are marked loaded at construction, so expanding
 * them fetches nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;

namespace Scout.Plugins.Core.Client.GeoZones.GeoZonesTree
{
    public class GeoZonesTreeViewModel : ViewModelBase
    {
        private readonly GeoZoneViewModel[] _excludedZones;
        private bool _isSelected;
        private bool _isTimeInZoneSettingVisible;

        public ObservableCollection<GeoZonesTreeItemViewModel> Items { get; private set; }
        public bool AutoLoading { get; set; }

        public GeoZonesTreeViewModel(IEnumerable<GeoZoneGroupViewModel> groups, GeoZoneViewModel[] excludedZones, bool autoLoading, bool isTimeInZoneSettingVisible = false)
        {
            // After this _excludedZones is never null, just an empty array when none are given.
            this._excludedZones = excludedZones ?? new GeoZoneViewModel[0];
            this._isTimeInZoneSettingVisible = isTimeInZoneSettingVisible;
            this.AutoLoading = autoLoading;
            this.Items = new ObservableCollection<GeoZonesTreeItemViewModel>(groups.Select(group => new GeoZonesTreeItemViewModel(group)));
            foreach (GeoZonesTreeItemViewModel group in this.Items)
            {
                group.PropertyChanged += OnGroupPropertyChanged;
                group.Loaded += OnGroupLoaded;
                // Marking the group loaded makes later Load calls skip the fetch and run callbacks
                // at once; setting IsSelected false goes through InvalidateChildren, which raises
                // Loaded, so OnGroupLoaded builds the filtered children and they all start
                // unselected.
                if (!autoLoading) { group.Group.Loaded = true; group.IsSelected = false; }
            }
        }        

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsTimeInZoneSettingVisible
        {
            get
            {
                return _isTimeInZoneSettingVisible;
            }
            set
            {
                _isTimeInZoneSettingVisible = value;
                RaisePropertyChanged("IsTimeInZoneSettingVisible");
            }
        }

        public GeoZonesTreeItemViewModel[] GetAllGeoZones()
        {
            return this.Items.SelectMany(group => group.Items).ToArray();
        }

        public GeoZonesTreeItemViewModel[] GetSelectedGeoZones()
        {
            return this.Items.SelectMany(group => group.Items).Where(zone => zone.IsSelected == true).ToArray();
        }

        public void AddGeoZone(GeoZoneViewModel geoZone)
        {
            if (geoZone == null)
                return;
            if (geoZone.GeoZoneGroup == null)
                return;
            // An unknown group gets a fresh row; its zone list is cleared first so the new row
            // starts without children and only this zone is added.
            GeoZonesTreeItemViewModel groupItem = this.Items.FirstOrDefault(g => g.Id == geoZone.GeoZoneGroup.GroupId);
            if (groupItem == null)
            {
                if (geoZone.GeoZoneGroup == null)
                    return;
                geoZone.GeoZoneGroup.Geozones.Clear();
                groupItem = new GeoZonesTreeItemViewModel(geoZone.GeoZoneGroup);
                groupItem.PropertyChanged += OnGroupPropertyChanged;
                this.Items.Add(groupItem);
            }
            groupItem.Load(() =>
            {
                // A zone already present under the same id is not added twice.
                if (groupItem.Items.Any(z => z.Id == geoZone.GeozoneId))
                    return;
                var zoneItem = new GeoZonesTreeItemViewModel(geoZone, groupItem);
                AddZoneToGroup(zoneItem, groupItem);
            });
        }

        public void LoadGroup(int geoZoneGroupId, int[] selectedZones)
        {
            var groupItem = this.Items.FirstOrDefault(g => g.Id == geoZoneGroupId);
            if (groupItem == null)
                return;
            groupItem.Load(() =>
            {
                // Selecting through IsSelected makes the group recompute its tri-state value; ids
                // in selectedZones with no matching row are ignored.
                foreach (int  selectedZone in selectedZones)
                {
                    foreach (var geoZone in groupItem.Items)
                    {
                        if (geoZone.Id == selectedZone) 
                            geoZone.IsSelected = true;
                    }
                }
            });
        }

        public void RemoveGeoZone(GeoZoneViewModel geoZone)
        {
            if (geoZone == null)
                return;
            if (geoZone.GeoZoneGroup == null)
                return;
            var groupItem = this.Items.FirstOrDefault(g => g.Id == geoZone.GeoZoneGroup.GroupId);
            if (groupItem == null)
                return;
            groupItem.Load(() =>
            {
                var zoneItem = groupItem.Items.FirstOrDefault(z => z.Id == geoZone.GeozoneId);
                if (zoneItem == null)
                    return;
                // Removal is queued onto the UI thread; when the last zone goes, the group row is
                // unsubscribed and removed from the tree.
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    groupItem.Items.Remove(zoneItem);
                    if (groupItem.Items.Count <= 0)
                    {
                        groupItem.PropertyChanged -= OnGroupPropertyChanged;
                        this.Items.Remove(groupItem);
                    }
                });               
            });
        }
        
        private void OnGroupLoaded(object sender, EventArgs e)
        {
            // filter excluded items
            var excludedZoneIds = new HashSet<int>();
            foreach (GeoZoneViewModel ezone in this._excludedZones ?? new GeoZoneViewModel[0])
            {
                if (ezone != null)
                {
                    excludedZoneIds.Add(ezone.GeozoneId);
                }
            }

            var gItem = sender as GeoZonesTreeItemViewModel;
            if (gItem == null || !gItem.IsGroup || gItem.Group == null || gItem.Group.Geozones == null)
                return;

            // Rows are rebuilt from the group's current Geozones, skipping null entries and
            // excluded ids; a new row keeps the MinimalTimeInZone of an old row with the same id,
            // while its selection starts false.
            var zoneSettingsById = new Dictionary<int, GeoZonesTreeItemViewModel>();
            if (gItem.Items != null)
            {
                foreach (GeoZonesTreeItemViewModel zoneItem in gItem.Items)
                {
                    zoneSettingsById[zoneItem.Id] = zoneItem;
                }
            }

            // Example: Geozones with ids 1, 2 and 3, zone 2 excluded and an old row for 3 holding
            // five minutes give rows 1 and 3, with row 3 keeping its five minutes.
            var filteredItems = new List<GeoZonesTreeItemViewModel>(gItem.Group.Geozones.Count);
            foreach (GeoZoneViewModel gzvm in gItem.Group.Geozones)
            {
                if (gzvm != null && !excludedZoneIds.Contains(gzvm.GeozoneId))
                {
                    var zoneItem = new GeoZonesTreeItemViewModel(gzvm, gItem);
                    GeoZonesTreeItemViewModel existingZoneItem;
                    if (zoneSettingsById.TryGetValue(zoneItem.Id, out existingZoneItem))
                    {
                        zoneItem.MinimalTimeInZone = existingZoneItem.MinimalTimeInZone;
                    }
                    filteredItems.Add(zoneItem);
                }
            }
            // assign directly - avoid unnecessary CollectionChanged events
            gItem.Items = new ObservableCollection<GeoZonesTreeItemViewModel>(filteredItems);
        }

        private void AddZoneToGroup(GeoZonesTreeItemViewModel zone, GeoZonesTreeItemViewModel group)
        {
            group.Items.Add(zone);
        }

        private void OnGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any selection change on a group row recomputes whether at least one zone anywhere is
            // selected; one selected zone in any group makes this true.
            if (e.PropertyName == "IsSelected")
                this.IsSelected =
                    this.Items.SelectMany(group => group.Items).Any(zone => zone.IsSelected == true);
        }
    }
}
