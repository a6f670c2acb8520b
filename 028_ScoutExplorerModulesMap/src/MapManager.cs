/*
 * Keeps a list of maps and layers, switches which map is current, and passes view-area, center and
 * rotation requests from the MapsController singleton to that map. SetCurrentMap unhooks and
 * unplugs the old map and hooks the new map's Loaded event. OnMapLoaded then updates the map
 * selector toolbar item, applies the remembered or default area, marks the map as loaded and moves
 * every layer from the old map to the new one. Requests that arrive before the map has loaded are
 * only stored, and are applied at load. Shared state is guarded by _mapLocker, and Close must be
 * called to drop the singleton subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.MapToolbar;
using Scout.Explorer.Modules.Map.MapToolbar;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Geo;

namespace Scout.Explorer.Modules.Map
{
    public class MapManager
    {
        public readonly Area DefaultArea;

        private readonly List<IMap> _maps;
        /// <summary>
        /// Last requested or saved view area; OnMapLoaded applies it to a newly loaded map.
        /// </summary>
        private Area? _currentArea;
        /// <summary>
        /// False from a map switch until that map's Loaded fires; while false, layers are not
        /// attached and area or rotation requests are only stored.
        /// </summary>
        private bool _isCurrentMapLoaded;
        private readonly object _mapLocker = new object();
        private double? _currentRotation;
        private Location? _currentCenter;
        private MapSelectorView _mapSelectorView;
        /// <summary>
        /// Previous map, kept so OnMapLoaded can tell each layer which map it is leaving.
        /// </summary>
        private IMap _oldMap;
        private readonly List<ILayer> _layers;

        public MapManager(Area? currentViewArea)
        {
            // Fallback area used by OnMapLoaded when no area has been remembered.
            DefaultArea = new Area(60.041532, 29.74205, 59.814102, 31.019211);
            CurrentArea = currentViewArea;
            // The singleton's events hold references to this instance until Close removes these
            // handlers.
            MapsController.Instance.MapCenterChangeRequestEvent += OnCenterChangeRequested;
            MapsController.Instance.MapCenterIfOutOfBoundsChangeRequestEvent += OnCenterIfOutOfBoundsChangeRequested;
            MapsController.Instance.MapViewAreaChangeRequestEvent += OnViewAreaChangeRequested;
            MapsController.Instance.MapRotationChangeRequestEvent += OnRotationChangeRequested;
            _maps = new List<IMap>();
            _layers = new List<ILayer>();
        }

        public event EventHandler MapsChanged;

        public event EventHandler CurrentMapChanged;

        public event EventHandler<LocationEventArgs> CursorLocationChanged;

        public List<IMap> Maps
        {
            get { return _maps; }
        }

        public IMap CurrentMap { get; private set; }

        public Area? CurrentArea
        {
            get { return _currentArea; }
            private set
            {
                _currentArea = value;
                // Assigning CurrentArea also resets ActualCurrentArea; afterwards
                // ActualCurrentArea also follows the map's own view changes through
                // SetActualCurrentArea.
                ActualCurrentArea = value;
            }
        }

        public Area? ActualCurrentArea { get; private set; }

        public void Close()
        {
            MapsController.Instance.MapCenterChangeRequestEvent -= OnCenterChangeRequested;
            MapsController.Instance.MapCenterIfOutOfBoundsChangeRequestEvent -= OnCenterIfOutOfBoundsChangeRequested;
            MapsController.Instance.MapViewAreaChangeRequestEvent -= OnViewAreaChangeRequested;
            MapsController.Instance.MapRotationChangeRequestEvent -= OnRotationChangeRequested;
            // The current map is unplugged, but layers are not detached here.
            CurrentMap?.UnPlug();
            MapsController.Instance.UnRegisterToolbarItem(_mapSelectorView);
        }

        public void AddMaps(IMap[] maps)
        {
            if (maps == null || maps.Length == 0)
                return;

            // Duplicates are not filtered; MapsChanged is raised only when at least one map was
            // added.
            Maps.AddRange(maps);
            MapsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Clear()
        {
            Maps.Clear();
            // Clearing maps leaves CurrentMap set; layers are detached from it before the layer
            // list is emptied.
            if (CurrentMap != null)
                _layers.ForEach(DetachLayer);
            _layers.Clear();
        }

        public void SetCurrentMap(IMap map)
        {
            lock (_mapLocker)
            {
                var oldMap = CurrentMap;
                if (oldMap != null)
                {
                    // Saves where the old map was looking so the new map opens at the same area
                    // when it loads.
                    CurrentArea = oldMap.GetViewArea();
                    oldMap.Loaded -= OnMapLoaded;
                    oldMap.CursorLocationChanged -= OnMapCursorLocationChanged;
                    oldMap.RemoveHandlerViewAreaChanged(SetActualCurrentArea);
                }

                _oldMap = CurrentMap;
                _isCurrentMapLoaded = false;
                CurrentMap = map;

                if (map != null)
                {
                    // Removing before adding keeps a map that is selected again from being
                    // subscribed twice.
                    map.Loaded -= OnMapLoaded;
                    map.Loaded += OnMapLoaded;
                    map.AddHandlerViewAreaChanged(this, SetActualCurrentArea);
                }

                // The old map is unplugged before the new one is plugged.
                if (oldMap != null)
                    oldMap.UnPlug();

                if (map != null)
                    map.Plug();

                CurrentMapChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void SetActualCurrentArea(object sender, EventArgs eventArgs)
        {
            var area = CurrentMap?.GetViewArea();
            // Keeps the previous value when there is no map or the map reports no area.
            ActualCurrentArea = area.HasValue ? area : ActualCurrentArea;
        }

        private void OnMapLoaded(object sender, EventArgs e)
        {
            lock (_mapLocker)
            {
                var map = CurrentMap;
                var oldMap = _oldMap;
                // Runs before the null check, so a null map still clears the selector's model.
                // Replayed requests re-enter _mapLocker, which Monitor allows on the same thread.
                // Because the loaded flag is still false, they only store values here.
                UpdateMapItemSelector(map);
                if (map == null || CurrentMap == null)
                    return;

                // Unsubscribed again in SetCurrentMap when the map is switched away.
                CurrentMap.CursorLocationChanged += OnMapCursorLocationChanged;
                var currentArea = CurrentArea;
                // With no stored area, DefaultArea is applied; otherwise the stored one, e.g. the
                // area saved from the previous map.
                Area area = currentArea.HasValue ? currentArea.GetValueOrDefault() : DefaultArea;
                CurrentMap.SetViewArea(area, false);
                _isCurrentMapLoaded = true;

                // Layers are handed over in ZIndex order, from the old map (possibly null) to the
                // new one.
                foreach (var layer in _layers)
                {
                    layer?.ChangeMap(oldMap, CurrentMap);
                }
            }
        }

        public void AddLayers(ILayer[] layers)
        {
            if (layers == null || layers.Length == 0)
                return;

            lock (_mapLocker)
            {
                _layers.AddRange(layers);
                // Sorting keeps the list ordered by ascending ZIndex, with null entries first.
                _layers.Sort(CompareLayers);
                // If the map has not loaded yet, OnMapLoaded attaches these layers later.
                if (CurrentMap != null && _isCurrentMapLoaded)
                {
                    foreach (var layer in layers)
                    {
                        // Only the newly added layers are attached; earlier ones are already on
                        // the map.
                        layer?.ChangeMap(null, CurrentMap);
                    }
                }
            }
        }

        public void AddLayer(ILayer layer)
        {
            if (layer == null)
                return;

            lock (_mapLocker)
            {
                _layers.Add(layer);
                _layers.Sort(CompareLayers);
                if (CurrentMap != null && _isCurrentMapLoaded)
                    layer.ChangeMap(null, CurrentMap);
            }
        }

        public void RemoveLayer(ILayer layer)
        {
            if (layer == null)
                return;

            lock (_mapLocker)
            {
                // Detaches from the current map even if the layer was never in the list.
                if (CurrentMap != null)
                    layer.ChangeMap(CurrentMap, null);
                if (_layers.Contains(layer))
                    _layers.Remove(layer);
            }
        }

        /// <summary>
        /// Ascending ZIndex: layers with ZIndex 2 and 5 compare negative, so the 2 comes first;
        /// null sorts below any layer.
        /// </summary>
        private static int CompareLayers(ILayer layer1, ILayer layer2)
        {
            if (layer1 == null && layer2 == null)
                return 0;
            if (layer1 == null)
                return -1;
            if (layer2 == null)
                return 1;
            return layer1.ZIndex.CompareTo(layer2.ZIndex);
        }

        private void OnMapCursorLocationChanged(object sender, LocationEventArgs e)
        {
            CursorLocationChanged?.Invoke(this, e);
        }

        private void OnCenterChangeRequested(object sender, MapLocationEventArgs eventArgs)
        {
            // Work is queued to the UI thread, so CurrentMap is read when the action runs, not
            // when the request arrived.
            ThreadExtensions.BeginInvokeInUiThread(new Action(() =>
            {
                if (eventArgs == null)
                    return;

                var map = CurrentMap;
                if (map == null)
                    return;

                // Remembered so UpdateMapItemSelector can replay it when no area is stored.
                _currentCenter = eventArgs.Location;
                map.SetMapCenter(eventArgs.Location);
                eventArgs.Callback?.Invoke();
            }));
        }

        private void OnCenterIfOutOfBoundsChangeRequested(object sender, MapLocationEventArgs eventArgs)
        {
            if (eventArgs == null)
                return;

            // Recenters only when a visible area is known and the location lies outside it; with
            // no known area nothing happens.
            if (ActualCurrentArea.HasValue && !ActualCurrentArea.Value.Contains(eventArgs.Location))
                OnCenterChangeRequested(sender, eventArgs);
        }

        private void OnViewAreaChangeRequested(object sender, MapViewAreaEventArgs eventArgs)
        {
            if (eventArgs == null)
                return;

            lock (_mapLocker)
            {
                var map = CurrentMap;
                // Stored even when the map is missing or unloaded, so the area is still applied at
                // load time.
                CurrentArea = eventArgs.ViewArea;
                if (map == null || !_isCurrentMapLoaded)
                    return;

                // The map captured under the lock is used later on the UI thread, even if
                // CurrentMap has changed by then.
                ThreadExtensions.BeginInvokeInUiThread(new Action(() =>
                {
                    CurrentArea = eventArgs.ViewArea;
                    // Passes true, unlike the false used when OnMapLoaded applies the stored area.
                    map.SetViewArea(eventArgs.ViewArea, true);
                    eventArgs.Callback?.Invoke();
                }));
            }
        }

        private void OnRotationChangeRequested(object sender, MapRotationEventArgs eventArgs)
        {
            if (eventArgs == null)
                return;

            lock (_mapLocker)
            {
                var map = CurrentMap;
                // Stored so a later UpdateMapItemSelector call can replay the rotation.
                _currentRotation = eventArgs.RotationDegrees;
                if (map == null || !_isCurrentMapLoaded)
                    return;

                ThreadExtensions.BeginInvokeInUiThread(new Action(() =>
                {
                    _currentRotation = eventArgs.RotationDegrees;
                    map.SetRotation(eventArgs.RotationDegrees);
                    eventArgs.Callback?.Invoke();
                }));
            }
        }

        public void UpdateMapItemSelector(IMap map)
        {
            IMapToolbarItem[] toolbarItems = MapsController.Instance.GetAllToolbarItems();
            // Reuses a MapSelectorView already registered with the toolbar; only when none exists
            // is a new one created and registered.
            _mapSelectorView = toolbarItems == null ? null : toolbarItems.OfType<MapSelectorView>().FirstOrDefault();
            if (_mapSelectorView == null)
            {
                _mapSelectorView = new MapSelectorView();
                MapsController.Instance.RegisterToolbarItem(_mapSelectorView);
            }

            _mapSelectorView.Model = map;

            // Replays at most one remembered request: area first, then center, then rotation. For
            // example, with both an area and a rotation stored, only the area is replayed.
            if (CurrentArea.HasValue)
            {
                OnViewAreaChangeRequested(this, new MapViewAreaEventArgs(CurrentArea.Value, null));
                return;
            }

            if (_currentCenter.HasValue)
            {
                OnCenterChangeRequested(this, new MapLocationEventArgs(_currentCenter.Value, null));
                return;
            }

            if (_currentRotation.HasValue)
                OnRotationChangeRequested(this, new MapRotationEventArgs(_currentRotation.Value, null));
        }

        /// <summary>
        /// Detaches a layer from whatever map is current; null layers are skipped.
        /// </summary>
        private void DetachLayer(ILayer layer)
        {
            if (layer != null)
                layer.ChangeMap(CurrentMap, null);
        }
    }
}
