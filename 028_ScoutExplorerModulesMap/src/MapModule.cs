/*
 * Plugs the map document into the explorer and tears it down again. Plug registers the settings
 * description and listens for requests to show the map. Start creates the geocoding-search and
 * maximize toolbar buttons and the selection and geocoding layers, then asks for saved settings.
 * The settings callback builds the MapManager, picks the map, docks the map area view and wires
 * the layer events; it uses the button and layer Start created, so Start must create them first.
 * Stop saves the current map and its visible area and unregisters what Start and the callback
 * added; UnPlug undoes Plug.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Scout.Explorer.Modules.Map.Layer.GeocodingSearch;
using Scout.Explorer.Modules.Map.Layer.MapSelection;
using Scout.Explorer.Modules.Map.MapArea;
using Scout.Explorer.Modules.Map.MapSettings;
using Scout.Explorer.Modules.Map.Properties;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Explorer;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Plugins;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.MapToolbar;
using Resources = Scout.Explorer.Modules.Map.Properties.Resources;
using System.Threading.Tasks;

namespace Scout.Explorer.Modules.Map
{
    public class MapModule : IPlugin
    {
        
        /// <summary>
        /// Created by OnMapModuleSettingsReceived and null until that callback has run, which the
        /// handlers and Stop check.
        /// </summary>
        private MapManager _mapManager;
        private MapAreaView _mapAreaView;
        private MapAreaViewModel _mapAreaViewModel;
        private MapSelectionLayer _mapSelectionLayer;
        private GeocodingSearchLayer _geocodingSearchLayer;
        private MapToolbarToggleButton _maximizeMapToolbarToggleButton;
        private MapToolbarToggleButton _geocodingSearchToolbarToggleButton;

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void OnMapModuleSettingsReceived (MapsSetting mapSetting)
        {
            // Unsubscribing first keeps a repeated settings callback from subscribing twice, and
            // keeps layer events from reaching the manager while it is rebuilt; removing a handler
            // that is not attached is harmless.
            MapsController.Instance.LayerRegistered -= OnLayerRegistered;
            MapsController.Instance.LayerUnregistered -= OnLayerUnregistered;

            // A null setting gives a manager with no saved area.
            _mapManager = new MapManager (mapSetting?.Area);
            _mapManager.CursorLocationChanged += MapCursorLocationChanged;

            IMap[] maps = MapsController.Instance.GetAllMaps ();

            _mapManager.Clear ();
            _mapManager.AddMaps (maps);
            // Prefers the map whose id was saved; with no match it falls back to the first map,
            // and with no maps at all mapToSet is null.
            IMap mapToSet = maps?.FirstOrDefault (m => mapSetting?.SelectedMapId == m?.Id) ?? maps?.FirstOrDefault ();

            // Undocks the previous map area so that only one map document stays docked when
            // settings arrive again.
            if (_mapAreaViewModel != null)
            {
                ViewController.Instance.Undock (_mapAreaViewModel);
            }
            _mapAreaViewModel = new MapAreaViewModel (_mapManager, _geocodingSearchLayer);
            _mapAreaView = new MapAreaView {Model = _mapAreaViewModel};
            _mapAreaView.MouseEnter += MapAreaMouseEnter;
            _mapAreaView.MouseLeave += MapAreaMouseLeave;
            ViewController.Instance.Dock (_mapAreaViewModel, _mapAreaView, DockingPlace.Document);
            _geocodingSearchToolbarToggleButton.Checked += ShowGeocodingSearch;
            _geocodingSearchToolbarToggleButton.Unchecked += HideGeocodingSearch;

            // Layers already registered are added here after the current map is chosen; layers
            // registered later arrive through OnLayerRegistered, which is subscribed just below.
            ILayer[] layer = MapsController.Instance.GetAllLayers ();
            _mapManager.SetCurrentMap (mapToSet);
            _mapManager.AddLayers (layer);

            MapsController.Instance.LayerRegistered += OnLayerRegistered;
            MapsController.Instance.LayerUnregistered += OnLayerUnregistered;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void ShowGeocodingSearch (object sender, EventArgs args)
        {
            if (_mapAreaViewModel != null)
            {
                _mapAreaViewModel.GeocodingSearchViewModel.IsVisible = true;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void HideGeocodingSearch (object sender, EventArgs args)
        {
            if (_mapAreaViewModel != null)
            {
                _mapAreaViewModel.GeocodingSearchViewModel.IsVisible = false;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void OnLayerUnregistered (object sender, LayerEventArgs e)
        {
            _mapManager?.RemoveLayer (e?.Layer);
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void OnLayerRegistered (object sender, LayerEventArgs e)
        {
            _mapManager?.AddLayer (e?.Layer);
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void OnMapShowRequestEvent (object sender, CallbackEventArgs e)
        {
            // Activation is queued to the UI thread, while the caller's callback runs on a
            // separate task; the two are not ordered, so the callback may run before the map view
            // is activated.
            ThreadExtensions.BeginInvokeInUiThread (() =>
            {
                if (_mapAreaViewModel != null)
                {
                    ViewController.Instance.Activate (_mapAreaViewModel);
                }
            });
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                e?.Callback?.Invoke();
            }); 
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void MapCursorLocationChanged (object sender, LocationEventArgs e)
        {
            if (_mapAreaView?.Model == null)
            {
                return;
            }
            // A null location leaves the last shown coordinates in place.
            if (e != null)
            {
                if (e.Location != null)
                {
                    _mapAreaView.Model.CursorLatitude = e.Location.Value.Latitude;
                    _mapAreaView.Model.CursorLongitude = e.Location.Value.Longitude;
                }
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void MapAreaMouseLeave (object sender, MouseEventArgs e)
        {
            if (_mapAreaView?.Model == null)
            {
                return;
            }
            _mapAreaView.Model.IsCursorLocationVisible = false;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private void MapAreaMouseEnter (object sender, MouseEventArgs e)
        {
            if (_mapAreaView?.Model == null)
            {
                return;
            }
            // Cursor coordinates show only while the pointer is inside the map area;
            // MapAreaMouseLeave hides them again.
            _mapAreaView.Model.IsCursorLocationVisible = true;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public void Plug ()
        {
            SettingsController.Instance.RegisterSettingsInfo (new MapsSettingInfo {IsInDefaultView = true});

            // Subscribed in Plug rather than Start, so show requests are handled for as long as
            // the plugin stays plugged in.
            MapsController.Instance.MapShowRequestEvent += OnMapShowRequestEvent;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public void UnPlug ()
        {
            SettingsController.Instance.UnregisterSettingsInfo (MapsSetting.Id);
            MapsController.Instance.MapShowRequestEvent -= OnMapShowRequestEvent;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public void Start ()
        {
            _geocodingSearchToolbarToggleButton = new MapToolbarToggleButton (new Uri ("Map/MapToolbar/geocodingSearch_16x16.png", UriKind.Relative), 1, Resources.MapModule_GeocodingSearchButtonTooltip);
            MapsController.Instance.RegisterToolbarItem (_geocodingSearchToolbarToggleButton);

            _mapSelectionLayer = new MapSelectionLayer ();
            MapsController.Instance.RegisterLayer (_mapSelectionLayer);

            _geocodingSearchLayer = new GeocodingSearchLayer ();
            MapsController.Instance.RegisterLayer (_geocodingSearchLayer);

            // The callback builds the map view; everything it needs from Start is created before
            // this call.
            SettingsController.Instance.GetSettings<MapsSetting> (OnMapModuleSettingsReceived);
            
            Uri normalMapSizeImageUri = new Uri("Map/MapToolbar/maximize_16x16.png", UriKind.Relative);
            Uri maximizedMapSizeImageUri = new Uri("Map/MapToolbar/minimize_16x16.png", UriKind.Relative);
            // The toggle gets two images and two tooltips, one pair for the normal size and one
            // for the maximized size.
            _maximizeMapToolbarToggleButton = new MapToolbarToggleButton(normalMapSizeImageUri, 
                2,  Resources.MapModule_MaximizeTooltip, 
                maximizedMapSizeImageUri, Resources.MapModule_MinimizeTooltip);
            _maximizeMapToolbarToggleButton.Checked += MaximizeMapToolbarToggleButtonOnChecked;
            _maximizeMapToolbarToggleButton.Unchecked += MaximizeMapToolbarToggleButtonOnUnchecked;
            MapsController.Instance.RegisterToolbarItem(_maximizeMapToolbarToggleButton);

            ViewController.Instance.Show += DockHostOnShow;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
      public void Stop ()
        {
            // Until the settings callback has created the manager, Stop returns at once without
            // saving or unregistering anything.
            if (_mapManager == null)
            {
                return;
            }
            IMap map = _mapManager.CurrentMap;
            // With no current map, Area is null and SelectedMapId is Guid.Empty, so the next start
            // falls back to the first map unless some map has that id.
            MapsSetting mapsSetting = new MapsSetting
            {
                Area = _mapManager.CurrentMap?.GetViewArea (),
                SelectedMapId = map?.Id ?? Guid.Empty,
            };
            ViewController.Instance.Show -= DockHostOnShow;

            // Settings are read from the live manager before it is cleared and closed below.
            SettingsController.Instance.FlushSettingsOnClose (mapsSetting);

            _maximizeMapToolbarToggleButton.Checked -= MaximizeMapToolbarToggleButtonOnChecked;
            _maximizeMapToolbarToggleButton.Unchecked -= MaximizeMapToolbarToggleButtonOnUnchecked;
            MapsController.Instance.UnRegisterToolbarItem(_maximizeMapToolbarToggleButton);

            _geocodingSearchToolbarToggleButton.Checked -= ShowGeocodingSearch;
            _geocodingSearchToolbarToggleButton.Unchecked -= HideGeocodingSearch;
            MapsController.Instance.UnRegisterToolbarItem (_geocodingSearchToolbarToggleButton);

            // Each layer is emptied before it is unregistered.
            _geocodingSearchLayer.Clear ();
            MapsController.Instance.UnregisterLayer (_geocodingSearchLayer);

            _mapSelectionLayer.ClearLayer ();
            MapsController.Instance.UnregisterLayer (_mapSelectionLayer);

            if (_mapManager != null)
            {
                _mapManager.CursorLocationChanged -= MapCursorLocationChanged;
                _mapManager.Clear ();
                _mapManager.Close ();
            }

            if (_mapAreaViewModel != null)
            {
                ViewController.Instance.Undock (_mapAreaViewModel);
            }

            if (_mapAreaView != null)
            {
                // The view is cleared and detached from its model, then dropped, so a later
                // settings callback builds a fresh one.
                _mapAreaView.Clear ();
                _mapAreaView.Model = null;
                _mapAreaView = null;
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public ScoutId GetId ()
        {
            // A fixed GUID paired with the current assembly version identifies this plugin.
            return new ScoutId (new Guid ("06512CA2-0ED6-4B12-96CE-BB7EF5EB6671"), VersionHelper.CurrentAssemblyVersion);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DockHostOnShow(object sender, EventArgs eventArgs)
        {
            // Any view shown through ViewController clears the maximize toggle, so the toggle
            // stops reporting a maximized map once other views appear.
            _maximizeMapToolbarToggleButton.IsChecked = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MaximizeMapToolbarToggleButtonOnUnchecked(object sender, EventArgs eventArgs)
        {
            ViewController.Instance.ShowAll();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MaximizeMapToolbarToggleButtonOnChecked(object sender, EventArgs eventArgs)
        {
            // Maximizing hides every dockable except the map area; unchecking the toggle shows
            // them all again.
            ViewController.Instance.HideAll(new IDockable[] {_mapAreaViewModel});
        }
    }
}
