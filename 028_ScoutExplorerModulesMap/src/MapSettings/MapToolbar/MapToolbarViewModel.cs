/*
 * Supplies the map toolbar's state and commands, all routed to the current map of a MapManager. It
 * mirrors the manager's map list into Maps, showing the selector only when there is more than one
 * map. It keeps ToolbarItems sorted by each item's Order as the MapsController singleton adds and
 * removes items. Zoom, show-all and rotation do nothing while there is no current map. Close
 * detaches the instance from the controller's events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.MapToolbar;

namespace Scout.Explorer.Modules.Map.MapSettings.MapToolbar
{

    public class MapToolbarViewModel : ViewModelBase
    {
        private readonly MapManager _mapManager;

        /// <summary>
        /// Last rotation sent to a map. It is returned by MapRotation and never read back from the
        /// map.
        /// </summary>
        private double _lastRotation;
        private bool _isMapRotatorVisible;
        private bool _isMapSelectorVisible;
        public MapToolbarViewModel(MapManager mapManager)
        {
            _mapManager = mapManager;
            CurrentMap = _mapManager.CurrentMap;
            // Raises a CurrentMap change so bindings refresh when the manager switches maps by
            // other means.
            _mapManager.CurrentMapChanged += (sender, args) =>
                {
                    RaisePropertyChanged(() => CurrentMap);
                };

            // Map rotator
            IsMapRotatorVisible = true;

            InitZoomItems();
            InitOtherItems();
            InitMapSelector();
            InitToolbarItems();
        }

        public ObservableCollection<IMap> Maps { get; private set; }

        public IMap CurrentMap
        {
            get { return _mapManager.CurrentMap; }
            set
            {
                // RefreshMaps assigns the manager's own current map back through this setter. This
                // check turns that assignment into a no-op with no notification.
                if (_mapManager.CurrentMap == value )
                {
                    return;
                }
                _mapManager.SetCurrentMap(value);
                RaisePropertyChanged(() => CurrentMap);
            }
        }

        public double MapRotation
        {
            get { return _lastRotation; }
            set
            {
                // With no current map, the value is dropped and no change is raised.
                if (_mapManager.CurrentMap == null)
                {
                    return;
                }
                _lastRotation = value;
                _mapManager.CurrentMap.SetRotation(_lastRotation);
                RaisePropertyChanged(() => MapRotation);
            }
        }

        public bool IsMapRotatorVisible
        {
            get { return _isMapRotatorVisible; }
            set
            {
                _isMapRotatorVisible = value;
                RaisePropertyChanged(() => IsMapRotatorVisible);
            }
        }

        public bool IsMapSelectorVisible
        {
            get { return _isMapSelectorVisible; }
            set
            {
                _isMapSelectorVisible = value;
                RaisePropertyChanged(() => IsMapSelectorVisible);
            }
        }

        private void InitMapSelector()
        {
            IsMapSelectorVisible = false;
            Maps = new ObservableCollection<IMap>();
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
            // The list is rebuilt from scratch rather than diffed. This runs on both MapsChanged
            // and CurrentMapChanged.
            Maps.Clear();
            foreach(var map in _mapManager.Maps)
            {
                Maps.Add(map);
            }
            CurrentMap = _mapManager.CurrentMap;
            // For example, one map gives false and two maps give true.
            IsMapSelectorVisible = Maps.Count > 1;
        }

        public ObservableCollection<IMapToolbarItem> ToolbarItems { get; private set; }


        private void InitToolbarItems()
        {
            ToolbarItems = new ObservableCollection<IMapToolbarItem>();
            MapsController.Instance.ToolbarItemAdded += OnToolbarItemAdded;
            MapsController.Instance.ToolbarItemRemoved += OnToolbarItemRemoved;

            var items = MapsController.Instance.GetAllToolbarItems();
            // Existing items are appended in ascending Order. OrderBy is stable, so items with
            // equal Order keep the controller's sequence. Items announced later go through
            // InsertMapToolbarControl to keep that sort.
            items.OrderBy(item => item.Order).ToList().ForEach(AddMapToolbarControl);
        }

        private void OnToolbarItemAdded(object sender, MapToolbarItemEventArgs e)
        {
            if (e == null || e.Item == null)
            {
                return;
            }
            InsertMapToolbarControl(e.Item);
        }

        private void OnToolbarItemRemoved(object sender, MapToolbarItemEventArgs e)
        {
            if (e == null || e.Item == null)
            {
                return;
            }
            RemoveMapToolbarControl(e.Item);
        }

        private void RemoveMapToolbarControl(IMapToolbarItem item)
        {
            // Removing an item that is not in the collection leaves it unchanged.
            ToolbarItems.Remove(item);
        }

        private void AddMapToolbarControl(IMapToolbarItem item)
        {
            // Items with no control are never added, so the view never receives a null control
            // from here.
            if (!SetToolbarItemProperties(item))
            {
                return;
            }

            ToolbarItems.Add(item);
        }

        private void InsertMapToolbarControl(IMapToolbarItem item)
        {
            if (!SetToolbarItemProperties(item))
            {
                return;
            }

            // The item is inserted before the first element with a strictly greater Order, so
            // equal Orders go after existing ones. For example, with Orders [0, 2, 5] a new item
            // with Order 2 scans past 0 and 2 and is inserted at index 2, before 5. If no element
            // is greater, it is appended.
            var index = 0;
            foreach (var elem in ToolbarItems)
            {
                if (item.Order < elem.Order)
                {
                    ToolbarItems.Insert(index, item);
                    return;
                }
                index++;
            }
            ToolbarItems.Add(item);
        }

        private bool SetToolbarItemProperties(IMapToolbarItem item)
        {
            if (item == null)
            {
                return false;
            }

            var control = item.Control;
            if (control == null)
            {
                return false;
            }

            // Tag links the control back to its item. Every item control is sized to 24 by 24 with
            // a margin of 1.
            control.Tag = item;
            control.Margin = new Thickness(1, 1, 1, 1);
            control.VerticalAlignment = VerticalAlignment.Center;
            control.Width = 24;
            control.Height = 24;

            return true;
        }

        public DelegateCommand ZoomInCommand { get; set; }
        public DelegateCommand ZoomOutCommand { get; set; }
        public DelegateCommand ShowAllCommand { get; set; }

        private void InitZoomItems()
        {
            ZoomInCommand = new DelegateCommand(ZoomIn);
            ZoomOutCommand = new DelegateCommand(ZoomOut);
            ShowAllCommand = new DelegateCommand(ShowAll);
        }


        public DelegateCommand TakeScreenshotCommand { get; set; }

        private void InitOtherItems()
        {
            TakeScreenshotCommand = new DelegateCommand(OnTakeScreenshot);
        }

        private void ZoomIn()
        {
            if (CurrentMap == null)
            {
                return;
            }
            CurrentMap.ZoomIn();
        }

        private void ZoomOut()
        {
            if (CurrentMap == null)
            {
                return;
            }
            CurrentMap.ZoomOut();
        }

        private void ShowAll()
        {
            if (CurrentMap == null)
            {
                return;
            }
            CurrentMap.ShowAllMap();
        }

        private void OnTakeScreenshot()
        {
            // FilterIndex is 1-based in the order of this filter: 1 for JPEG, 2 for PNG and 3 for
            // Bitmap. Because it is cast straight to PictureFormats, the enum's values must follow
            // that order.
            var dialog = new SaveFileDialog { Filter = @"JPEG (*.jpeg)|*.jpeg|PNG (*.png)|*.png|Bitmap(*.bmp)|*.bmp" };

            var result = dialog.ShowDialog();
            if (result == true)
            {
                // The save only runs when ShowDialog returns true. The two-second sleep runs
                // inside the delegate passed to BeginInvokeInUiThread, before SavePicture.
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    Thread.Sleep(2000);
                    CurrentMap.SavePicture(dialog.FileName, (PictureFormats)dialog.FilterIndex);
                });
            }
        }

        private double _cursorLatitude;
        public double CursorLatitude
        {
            get
            {
                // Rounding applies only on read, and the full value is kept. For example,
                // 51.123456 is shown as 51.1235.
                return Math.Round(_cursorLatitude, 4);
            }
            set
            {
                _cursorLatitude = value;
                RaisePropertyChanged(() => CursorLatitude);
            }
        }
        
        private double _cursorLongitude;
        public double CursorLongitude
        {
            get
            {
                return Math.Round(_cursorLongitude, 4);
            }
            set
            {
                _cursorLongitude = value;
                RaisePropertyChanged(() => CursorLongitude);
            }
        }
        
        private bool _isCursorLocationVisible;
        public bool IsCursorLocationVisible
        {
            get { return _isCursorLocationVisible; }
            set
            {
                _isCursorLocationVisible = value;
                RaisePropertyChanged(() => IsCursorLocationVisible);
            }
        }

        /// <summary>
        /// Only the MapsController events are detached here. The handlers added to MapManager stay
        /// attached.
        /// </summary>
        public void Close()
        {
            MapsController.Instance.ToolbarItemAdded -= OnToolbarItemAdded;
            MapsController.Instance.ToolbarItemRemoved -= OnToolbarItemRemoved;
        }
    }
}
