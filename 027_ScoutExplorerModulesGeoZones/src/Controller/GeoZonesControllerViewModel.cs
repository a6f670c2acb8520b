using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.GeoZones.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Plugins.Core.Client.GeoZones;
using Scout.Plugins.Core.GeoZones.Changes;
using Scout.Plugins.Map.Client;

namespace Scout.Explorer.Modules.GeoZones.Controller
{
    /// <summary>
    /// The geofence tree: one entry per geofence group, whose zones are loaded when the group is
    /// first expanded (GeoZonesControllerView), and moving a zone to another group by drag and drop.
    /// Groups and zones come from GeoZonesModel (V0/geozones).
    /// </summary>
    public class GeoZonesControllerViewModel : ViewModelBase, IDockable
    {
        /// <summary>
        /// Zones already loaded, by id, shared by all group entries so a zone is built once.
        /// </summary>
        private readonly Dictionary<int, GeoZoneViewModel> _existGeoZones = new Dictionary<int, GeoZoneViewModel>();
        private ObservableCollection<GeoZonesControllerItemViewModel> _items;
        private GeoZonesControllerItemViewModel _selectedItem;
        private bool _canAddGroups;

        public GeoZonesControllerViewModel()
        {
            _items = new ObservableCollection<GeoZonesControllerItemViewModel>();
        }

        public ObservableCollection<GeoZonesControllerItemViewModel> Items
        {
            get { return _items; }
            private set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public GeoZonesControllerItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value)
                    return;
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public bool CanAddGroups
        {
            get { return _canAddGroups; }
            private set
            {
                _canAddGroups = value;
                RaisePropertyChanged(nameof(CanAddGroups));
            }
        }

        /// <summary>
        /// Requests the groups; the tree is replaced when they arrive (on the UI thread).
        /// </summary>
        public void Load()
        {
            GeoZonesModel.Instance.RequestGeoGroups(collection =>
            {
                if (collection == null)
                    return;
                CanAddGroups = collection.CanAddGroups;
                Items = new ObservableCollection<GeoZonesControllerItemViewModel>(
                    (collection.Groups ?? new GeoZoneGroupViewModel[0])
                    .Where(group => group != null)
                    .Select(group => new GeoZonesControllerItemViewModel(group, _existGeoZones)));
            });
        }

        /// <summary>
        /// Loads the zones of a group entry; the callback runs once they are in, whether or not the
        /// list changed.
        /// </summary>
        public void LoadGeoZones(GeoZonesControllerItemViewModel item, Action loaded)
        {
            if (item == null)
                return;
            item.Load(changed => loaded?.Invoke());
        }

        /// <summary>
        /// Shows the selected zone's area on the map (a double click on its row); a group entry or
        /// a zone without an area does nothing.
        /// </summary>
        public void FocusCurrentZone()
        {
            var outerArea = SelectedItem?.Zone?.OuterArea;
            if (outerArea.HasValue)
                MapsController.Instance.ChangeViewArea(outerArea.Value);
        }

        /// <summary>
        /// Moves a zone into another group and saves the move as an updated zone.
        /// </summary>
        public void ChangeGeoZoneGroup(GeoZoneViewModel zone, GeoZoneGroupViewModel newGroup)
        {
            var oldGroup = zone?.GeoZoneGroup;
            if (newGroup == null || oldGroup == newGroup)
                return;

            oldGroup?.RemoveGeoZone(zone);
            newGroup.AddGeoZone(zone);

            var request = new GeozonesChangesRequest { UpdatedZones = new[] { zone.GetGeozone() } };
            GeoZonesModel.Instance.RequestSaveGeoZonesChanges(request, response =>
            {
                // Without an answer the move is undone, so the tree shows what the server holds.
                if (response != null)
                    return;
                newGroup.RemoveGeoZone(zone);
                oldGroup?.AddGeoZone(zone);
            });
        }

        #region IDockable

        public string Title
        {
            get { return Resources.Controller_Title; }
        }

        public bool CanUserClose
        {
            get { return true; }
        }

        /// <summary>
        /// Raised when the user closes the docked tree, so the module can untoggle its button.
        /// </summary>
        public event EventHandler Closed;

        public void OnUserClosing(ref bool cancel)
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
