/*
 * Collects map locations that the user clicks into a measured path and keeps the objects drawn for
 * them on the current map. A left-button press records the screen position while the layer is
 * visible. A release within 5 pixels of that press, on each axis and with a location, appends the
 * point, draws it against the preceding point through DistanceDrawHelper and raises LocationAdded.
 * Each _drawedObjects entry pairs a location with the objects drawn for it, so clearing removes
 * those objects and redrawing replaces them in place. ChangeMap moves the event handlers and a
 * drawer built for the map's graphics system; with no drawer, every drawing step is skipped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Point = System.Windows.Point;

namespace Scout.Explorer.Modules.DistanceMeasure.Layer
{
    public class DistanceMeasureLayer : ILayer
    {
        /// <summary>
        /// Built by DrawerProvider for the current map, and null when there is no map or the
        /// graphics system has no drawer; the drawing methods return early in that case.
        /// </summary>
        private IDistanceDrawer _drawer;
        /// <summary>
        /// Locations in click order; AddPoint reads the last entry as the previous point of the
        /// path.
        /// </summary>
        private readonly List<Location?> _locations;
        /// <summary>
        /// One entry per added location, in click order, holding the objects drawn for it;
        /// DrawLayer overwrites the values by index.
        /// </summary>
        private readonly List<KeyValuePair<Location, object[]>> _drawedObjects;
        /// <summary>
        /// Set on press and cleared on release, so a release without a matching visible press adds
        /// nothing.
        /// </summary>
        private Point? _mouseDownPoint;
        private IMap _map;
        private bool _isVisible;
        public DistanceMeasureLayer()
        {
            _locations = new List<Location?>();
            _drawedObjects = new List<KeyValuePair<Location, object[]>>();
        }



        public int ZIndex => 5;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Drawing or clearing runs only on an actual change, so setting the same value
                // twice does not draw the objects twice.
                var isChanged = _isVisible != value;
                _isVisible = value;

                if(!isChanged) return;

                if (value)
                    DrawLayer();
                else
                    ClearLayer();
            }
        }

        public void ChangeMap(IMap oldMap, IMap newMap)
        {
            //detach events
            var map = _map;
            // The handlers are detached and the drawn objects removed while _drawer still belongs
            // to the old map, because removal goes through that drawer.
            if (map != null)
            {
                map.RemoveHandlerZoomChanged(OnMapZoomChanged);
                map.RemoveHandlerMouseLeftButtonDown(OnMouseLeftButtonDown);
                map.RemoveHandlerMouseLeftButtonUp(OnMouseLeftButtonUp);
                ClearLayer();
                _drawer = null;
            }

            //set the map
            map = newMap;
            _map = map;
            
            //attach layer events
            if (map != null)
            {
                // The drawer must exist before DrawLayer, which otherwise returns at once.
                _drawer = DrawerProvider.CreateDrawer(map, this);
                map.AddHandlerZoomChanged(this, OnMapZoomChanged);
                map.AddHandlerMouseLeftButtonDown(this, OnMouseLeftButtonDown);
                map.AddHandlerMouseLeftButtonUp(this, OnMouseLeftButtonUp);
                DrawLayer();
            }
        }

        public void DrawLayer()
        {
            var drawer = _drawer;
            if(drawer == null)
                return;

            // Clearing first keeps the objects from an earlier draw from staying on the map next
            // to the new ones.
            ClearLayer();

            if(!IsVisible)
                return;

            // The first point is drawn with a null previous location; each later point gets the
            // location before it.
            Location? previous = null;
            for (int i = 0; i < _drawedObjects.Count; i++)
            {
                var location = _drawedObjects[i].Key;
                var result = DistanceDrawHelper.DrawPoint(drawer, previous, location);
                // Storing the new objects lets the next ClearLayer remove exactly what is on the
                // map now.
                _drawedObjects[i] = new KeyValuePair<Location, object[]>(location, result);

                previous = location;
            }
        }

        public void ClearLayer()
        {
            var drawer = _drawer;
            if(drawer == null)
                return;

            // Only the drawn objects are removed; the entries stay so that DrawLayer can redraw
            // the same path.
            foreach (var objects in _drawedObjects.Select(p => p.Value))
            {
                DistanceDrawHelper.RemoveObjects(drawer, objects);
            }
        }

        private void AddPoint(Location location)
        {
            Location? previous = null;
            if(_locations.Count > 0)
                previous = _locations[_locations.Count - 1];
            
            _locations.Add(location);
            var drawer = _drawer;
            // Without a drawer an empty array is stored, so the entry still lines up with its
            // location and DrawLayer can draw it later.
            _drawedObjects.Add(new KeyValuePair<Location, object[]>(location, drawer == null ? new object[0] : DistanceDrawHelper.DrawPoint(drawer, previous, location)));
        }

        private void OnMouseLeftButtonDown(object sender, LocationEventArgs e)
        {   
            if(!IsVisible)
                return;
            _mouseDownPoint = new Point(e.ScreenX,e.ScreenY );
        }
        private void OnMouseLeftButtonUp(object sender, LocationEventArgs e)
        {
            if (e == null)
                return;

            if(!IsVisible)
                return;

            if (_mouseDownPoint == null)
                return;
            var downPoint = _mouseDownPoint.Value;
            _mouseDownPoint = null;

            //check if the point is changed
            if (Math.Abs(e.ScreenX - downPoint.X) > 5)
                return;
            if (Math.Abs(e.ScreenY - downPoint.Y) > 5)
                return;

            // A release that the map reports without a geographic location adds nothing.
            if(e.Location == null)
                return;

            AddPoint(e.Location.Value);
            LocationAdded?.Invoke(this,e);
        }

        public void RemoveLocation(Location location)
        {
            var drawer = _drawer;
            if (drawer != null)
            {
                // For duplicate locations the most recent entry is taken; if there is no match,
                // the default pair has a null Value and nothing is removed from the map.
                var drawed = _drawedObjects.LastOrDefault(obj => obj.Key.Equals(location));
            
                var objects = drawed.Value;
                if (objects != null && objects.Length > 0)
                {
                    DistanceDrawHelper.RemoveObjects(drawer, objects);
                }
                _drawedObjects.Remove(drawed);
            }

            _locations.Remove(location);
        }

        public void ClearAll()
        {
            // Unlike ClearLayer, the entries are dropped as well, so a later DrawLayer draws
            // nothing.
            if(_drawer != null)
                ClearLayer();

            _drawedObjects.Clear();
            _locations.Clear();
        }

        public event EventHandler<LocationEventArgs> LocationAdded;


        protected void OnMapZoomChanged(object sender, EventArgs e)
        {
            var map = _map;
            // Only WPF maps are redrawn on zoom; GDI maps keep their objects as they are.
            if (map != null && map.GraphicSystemType == Plugins.Map.Client.Drawing.GraphicSystemType.Wpf)
            {
                ClearLayer();
                DrawLayer();
            }
        }
    }
}
