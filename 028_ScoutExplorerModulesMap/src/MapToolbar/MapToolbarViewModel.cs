/*
 * Backs the map toolbar. It mirrors the MapManager's map list and current map into bindable
 * properties, and keeps a collection of toolbar items sorted by Order, fed by the MapsController
 * singleton plus a built-in screenshot button. The constructor reads the current map, subscribes
 * to manager events, then fills the map list and the toolbar items. Every later change to the maps
 * or the current map rebuilds Maps from the manager. Setting CurrentMap pushes the choice back to
 * the manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.MapToolbar;

namespace Scout.Explorer.Modules.Map.MapToolbar
{
    public class MapToolbarViewModel : ViewModelBase
    {
        /// <summary>
        /// Manages the maps collection (Key-Value-Pair: Map Object with name and description and View Guid) and the current map
        /// </summary>
        private readonly MapManager _mapManager;

        /// <summary>
        /// Collection holding the maps (see _mapManager)
        /// </summary>
        private readonly ObservableCollection<IMap> _maps;

        /// <summary>
        /// Indicates if the map selector contains multiple maps to choose from
        /// </summary>
        private bool _isMapSelectorVisible;

        /// <summary>
        /// Collection holding the toolbar items
        /// </summary>
        private readonly ObservableCollection<IMapToolbarItem> _toolbarItems;

        public MapToolbarViewModel(MapManager mapManager)
        {
            _mapManager = mapManager;
            // The manager's own current map hits the equal branch of the setter, which only raises
            // PropertyChanged, so it is safe to do this before _maps exists.
            CurrentMap = _mapManager.CurrentMap;
            // This handler and OnMapManagerCurrentMapChanged both react to the same event, so one
            // current-map change sets CurrentMap twice and rebuilds Maps once.
            _mapManager.CurrentMapChanged += (s, e) => { CurrentMap = _mapManager.CurrentMap; };

            _toolbarItems = new ObservableCollection<IMapToolbarItem>();
            _maps = new ObservableCollection<IMap>();
            // Both collections must exist before this call, because RefreshMaps fills Maps and the
            // toolbar setup fills ToolbarItems.
            InitMapSelector();
            InitToolbarItems();
        }

        /// <summary>
        /// This collection holds the (current) maps to choose between
        /// </summary>
        public ObservableCollection<IMap> Maps
        {
            get { return _maps; }
        }

        /// <summary>
        /// The current map
        /// </summary>
        public IMap CurrentMap
        {
            get { return _mapManager.CurrentMap; }
            set
            {
                // An equal value still raises PropertyChanged, so bindings reread it, for example
                // after RefreshMaps has cleared and refilled Maps.
                if (_mapManager.CurrentMap == value)
                {
                    RaisePropertyChanged(nameof(CurrentMap));
                    return;
                }
                // The manager is updated first, so the getter already returns the new map when
                // PropertyChanged is raised.
                _mapManager.SetCurrentMap(value);
                RaisePropertyChanged(nameof(CurrentMap));
            }
        }

        /// <summary>
        /// Indicates if the map selector is availiable and should be shown
        /// </summary>
        public bool IsMapSelectorVisible
        {
            get { return _isMapSelectorVisible; }
            set
            {
                _isMapSelectorVisible = value;
                RaisePropertyChanged(nameof(IsMapSelectorVisible));
            }
        }


        #region MapSelector

        private void InitMapSelector()
        {
            // Starts hidden; RefreshMaps then sets the real value from the map count.
            IsMapSelectorVisible = false;
            RefreshMaps();
            _mapManager.MapsChanged += OnMapManagerMapsChanged;
            _mapManager.CurrentMapChanged += OnMapManagerCurrentMapChanged;
        }

        private void OnMapManagerMapsChanged(object sender, EventArgs e)
        {
            RefreshMaps();
        }

        private void OnMapManagerCurrentMapChanged(object sender, EventArgs e)
        {
            RefreshMaps();
        }

        private void RefreshMaps()
        {
            // Rebuilt from scratch on each event, so Maps always follows the order of
            // _mapManager.Maps.
            Maps.Clear();
            foreach (var map in _mapManager.Maps)
            {
                Maps.Add(map);
            }
            CurrentMap = _mapManager.CurrentMap;
            // The selector shows only when there is a choice: 0 or 1 maps hide it, and 2 or more
            // show it.
            IsMapSelectorVisible = Maps.Count > 1;
        }

        #endregion


        #region Toolbar

        /// <summary>
        /// This collection holds the toolbar items for the map toolbar
        /// </summary>
        public ObservableCollection<IMapToolbarItem> ToolbarItems
        {
            get { return _toolbarItems; }
        }

        private MapToolbarButton GetScreenShotButton()
        {
            // The icon is loaded from this assembly's resources through a relative pack URI.
            var result = new MapToolbarButton(
                new Uri(@"/Scout.Explorer.Modules.Map;component/Resources/Icons/cam_add_16x16.png", UriKind.Relative),
                4, Properties.Resources.MapToolBar_TakeScreenshotButtonToolTip);

            result.Clicked += ScreenShotButtonOnClicked;

            return result;
        }

        /// <summary>
        /// Initializes the toolbar items.
        /// </summary>
        private void InitToolbarItems()
        {
            // These handlers are removed only in Close.
            MapsController.Instance.ToolbarItemAdded += OnToolbarItemAdded;
            MapsController.Instance.ToolbarItemRemoved += OnToolbarItemRemoved;
            var mapToolbarItems = MapsController.Instance.GetAllToolbarItems();
            // Existing items are appended in ascending Order. Null items sort first under OrderBy
            // and are then dropped by SetToolbarItemProperties, since they have no control.
            mapToolbarItems?.OrderBy(item => item?.Order).ToList().ForEach(AddMapToolbarControl);
            // Inserted by Order rather than appended, so the screenshot button sits among the
            // controller's items.
            InsertMapToolbarControl(GetScreenShotButton());
        }

        private void OnToolbarItemAdded(object sender, MapToolbarItemEventArgs e)
        {
            // Null event args or a null item are ignored.
            if (e?.Item == null)
                return;
            InsertMapToolbarControl(e.Item);
        }

        private void OnToolbarItemRemoved(object sender, MapToolbarItemEventArgs e)
        {
            if (e?.Item == null)
                return;
            RemoveMapToolbarControl(e.Item);
        }

        private void RemoveMapToolbarControl(IMapToolbarItem item)
        {
            // Remove does nothing if the item is not in the collection.
            ToolbarItems.Remove(item);
        }

        private void AddMapToolbarControl(IMapToolbarItem item)
        {
            // Appends without sorting, so callers must pass items already in Order; items without
            // a control are skipped.
            if (!SetToolbarItemProperties(item))
                return;
            ToolbarItems.Add(item);
        }

        private void InsertMapToolbarControl(IMapToolbarItem item)
        {
            if (!SetToolbarItemProperties(item))
                return;
            // Inserts before the first item with a strictly higher Order, so equal Orders go after
            // existing ones. For Orders 1, 3, 5, a new item of Order 3 lands at index 2, giving 1,
            // 3, 3, 5. If no existing item is higher, the new one is appended.
            int index = 0;
            foreach (var existintItem in ToolbarItems)
            {
                if (item != null && item.Order < existintItem.Order)
                {
                    ToolbarItems.Insert(index, item);
                    RaisePropertyChanged(nameof(ToolbarItems));
                    return;
                }
                index++;
            }
            ToolbarItems.Add(item);
        }

        private bool SetToolbarItemProperties(IMapToolbarItem item)
        {
            //add item to our collection only if its view is not null
            FrameworkElement toolbarControlItemControl = item?.Control;
            if (toolbarControlItemControl == null)
                return false;

            //set datacontext of the view to IMapToolbarItem object, so the view can implement commands etc.
            toolbarControlItemControl.Tag = item;
            //set margin so that item looks fine in the toolbar
            toolbarControlItemControl.Margin = new System.Windows.Thickness(1, 1, 1, 1);
            return true;
        }

        private void ScreenShotButtonOnClicked(object sender, EventArgs eventArgs)
        {
            // The chosen entry is cast from FilterIndex, which counts from 1, to PictureFormats.
            // Reordering these entries therefore changes which format gets saved.
            var dialog = new SaveFileDialog
            {
                Filter =
                    "Tagged Image File Format(.tif)|*tif|Windows Metafile (.wmf)|" +
                    "*.wmf|Enhanced Windows Metafile (.emf)|*.emf|Portable Network Graphics (.png)|" +
                    "*.png|JPEG File Interchange Format (.jpg)|*.jpg|Bitmap Files (.bmp)|*.bmp|" +
                    "Graphics Interchange Format files (.gif)|*.gif"
            };
            if (dialog.ShowDialog() == true)
            {
                // The queued action waits 2000 ms before saving. CurrentMap is read only when it
                // runs, so the map that is current at that moment is the one saved.
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    System.Threading.Thread.Sleep(2000);
                    CurrentMap?.SavePicture(dialog.FileName, (PictureFormats) dialog.FilterIndex);
                });
            }
        }

        /// <summary>
        /// Unregister event handlers
        /// </summary>
        public void Close()
        {
            // The MapsController singleton keeps this view model reachable through these handlers
            // until they are removed here. The MapManager subscriptions from the constructor stay
            // attached.
            MapsController.Instance.ToolbarItemAdded -= OnToolbarItemAdded;
            MapsController.Instance.ToolbarItemRemoved -= OnToolbarItemRemoved;
        }

        #endregion
    }
}
