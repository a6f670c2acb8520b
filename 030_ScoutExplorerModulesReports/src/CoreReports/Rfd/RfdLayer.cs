/*
 * Map layer that keeps a list of fuel events and shows them through a drawer chosen for the
 * current map's graphic system. Adding events appends them, moves the view and redraws all of
 * them. Changing the map removes the old markers, builds a new drawer and redraws the kept events.
 * The event list is also the lock for both lists.
 */
using System.Collections.Generic;
using System.Linq;
using Scout.Explorer.Modules.Reports.CoreReports.Rfd.Drawing;
using Scout.Explorer.Modules.Reports.CoreReports.Rfd.MapEvents;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;
using Scout.Plugins.Map.Client.Map.Wpf;
using System;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd
{
    public class RfdLayer : ILayer
    {
        private IFuelDrawer _drawer;
        private IMap _map;
        /// <summary>
        /// Events survive map changes and are emptied only by Clear.
        /// </summary>
        private readonly List<FuelMapEvent> _currentFuelEvents;
        /// <summary>
        /// Drawer handles for the markers now shown, needed to remove them.
        /// </summary>
        private readonly List<object> _drawedFuelEvents;

        public int ZIndex
        {
            get { return 100; }
        }

        public RfdLayer()
        {
            _currentFuelEvents = new List<FuelMapEvent>();
            _drawedFuelEvents = new List<object>();
        }

        /// <summary>
        /// Returns null for graphic systems other than WPF or GDI; nothing is then drawn until
        /// another map is set.
        /// </summary>
        private static IFuelDrawer CreateDrawer(IMap map, ILayer layer)
        {
            if (map.GraphicSystemType == GraphicSystemType.Wpf)
                return new WpfFuelDrawer((IWpfMap)map, layer);
            else if (map.GraphicSystemType == GraphicSystemType.Gdi)
                return new GdiFuelDrawer((IGdiMap)map, layer);
            else
                return null;
        }

        internal void AddFuelEvents(FuelMapEvent[] mapMapEvents)
        {
            if (mapMapEvents == null) return;

            var map = _map;
            if (map == null) return;

            lock (_currentFuelEvents)
            {
                _currentFuelEvents.AddRange(mapMapEvents);

                // The view is fitted to the newly added batch only, not to every stored event.
                var area = Scout.Infrastructure.Geo.Area.GetOuterArea(mapMapEvents.Select(item => item.Location));
                if (area != null)
                    map.SetViewArea(area.Value, false);

                // Old markers must be removed first, because DrawMapEventsLayer discards the old
                // handles.
                ClearMapEventLayer();
                DrawMapEventsLayer();
            }
        }

        internal void AddFuelEvent(FuelMapEvent mapMapEvent)
        {
            var map = _map;
            if (map == null) return;

            lock (_currentFuelEvents)
            {
                _currentFuelEvents.Add(mapMapEvent);

                map.SetMapCenter(mapMapEvent.Location);

                ClearMapEventLayer();
                DrawMapEventsLayer();
            }
        }

        internal void Clear()
        {
            lock (_currentFuelEvents)
            {
                ClearLayer();

                _drawedFuelEvents.Clear();
                _currentFuelEvents.Clear();
            }
        }

        /// <summary>
        /// oldMap is not used; the map in _map is the one detached. ClearLayer must run before
        /// _drawer is reset, since removal goes through the old drawer.
        /// </summary>
        public void ChangeMap(IMap oldMap, IMap newMap)
        {
            var prevMap = _map;
            if (prevMap != null)
            {
                prevMap.RemoveHandlerZoomChanged(OnMapZoomChanged);

                ClearLayer();
                _drawer = null;
            }

            _map = newMap;

            if (newMap != null)
            {
                newMap.AddHandlerZoomChanged(this, OnMapZoomChanged);

                _drawer = CreateDrawer(newMap, this);
                DrawLayer();
            }
        }

        public void DrawLayer()
        {
            lock (_currentFuelEvents)
            {
                DrawMapEventsLayer();
            }
        }

        /// <summary>
        /// Callers hold the lock and remove current markers first, since handles are dropped here
        /// without removal. The count and drawer checks keep DrawFuelEvents from returning null
        /// into AddRange.
        /// </summary>
        private void DrawMapEventsLayer()
        {
            _drawedFuelEvents.Clear();

            if (_currentFuelEvents.Count > 0 && _drawer != null)
            {
                _drawedFuelEvents.AddRange(FuelDrawHelper.DrawFuelEvents(_drawer, _currentFuelEvents.ToArray()));
            }
        }

        public void ClearLayer()
        {
            lock (_currentFuelEvents)
            {
                ClearMapEventLayer();
            }
        }

        private void ClearMapEventLayer()
        {
            var drawer = _drawer;
            if (drawer != null)
            {
                FuelDrawHelper.RemoveFuelEvents(drawer, _drawedFuelEvents);
                _drawedFuelEvents.Clear();
            }
        }

        protected void OnMapZoomChanged(object sender, EventArgs e)
        {
            var map = _map;
            if (map != null)
            {
                // Only WPF maps redraw on zoom; GDI maps keep their markers unchanged.
                if (map.GraphicSystemType == GraphicSystemType.Wpf)
                {
                    lock (_currentFuelEvents)
                    {
                        ClearMapEventLayer();
                        DrawMapEventsLayer();
                    }
                }
            }
        }
    }
}
