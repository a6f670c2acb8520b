/*
 * Lets the user drag with the right mouse button to mark a rectangle, then zooms the map to that
 * rectangle. Pressing the button records the start location and screen point. Mouse moves update
 * the end location and redraw a half-transparent rectangle through the drawer. Releasing the
 * button removes the rectangle and calls SetViewArea when the drag was large enough. ChangeMap
 * hooks these handlers and the zoom handler onto the current map and unhooks them from the
 * previous one. At most one rectangle exists at a time, tracked in _regionObject.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Modules.Map.Layer.MapSelection
{
    public class MapSelectionLayer : ILayer
    {
        #region Constructors and Destructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapSelectionLayer()
        {
            // Opaque ARGB colour. The rectangle itself is drawn at opacity 0.5.
            _color = Color.FromArgb(255, 30, 144, 255);
        }

        #endregion

        #region Public Properties

        public int ZIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 80000; }
        }

        public bool IgnoreDrawingCapture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return true; }
        }

        #endregion

        #region Private Fields

        private IMapSelectionDrawer _currentDrawer;
        /// <summary>
        /// _firstLocation is non-null only while a drag is in progress, and it gates mouse-move
        /// redraws.
        /// </summary>
        private Location? _firstLocation;
        private Location? _lastLocation;

        /// <summary>
        /// Screen point of the button press, used to measure the minimum drag size in pixels.
        /// </summary>
        private Point? _firstPoint;
        private object _regionObject;

        private readonly Color _color;
        private IMap _map;

        #endregion

        #region Private Methods

        /// <summary>
        /// Orders the corners whatever the drag direction. nwLocation takes the larger latitude and
        /// smaller longitude, and swLocation takes the smaller latitude and larger longitude. For
        /// example, a drag from (49, 15) to (50, 14) gives (50, 14) and (49, 15). If Area rejects
        /// the corners with ArgumentException, null is returned and no zoom happens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Area? CreateArea(Location firstPoint, Location lastPoint)
        {
            try
            {
                var nwLocation = new Location(Math.Max(firstPoint.Latitude, lastPoint.Latitude), Math.Min(firstPoint.Longitude, lastPoint.Longitude));
                var swLocation = new Location(Math.Min(firstPoint.Latitude, lastPoint.Latitude), Math.Max(firstPoint.Longitude, lastPoint.Longitude));
                return new Area(nwLocation, swLocation);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseMove(object sender, LocationEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Moves outside a drag, or without a drawer, are ignored.
            var firstLocation = _firstLocation;
            var drawer = _currentDrawer;
            if (!firstLocation.HasValue || drawer == null)
            {
                return;
            }

            _lastLocation = e.Location;
            DrawLayer();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseRightButtonUp(object sender, LocationEventArgs e)
        {
            if (_firstLocation == null)
            {
                return;
            }

            // The drag state is reset before zooming, so later mouse moves no longer draw.
            var firstLocation = _firstLocation;
            var firstPoint = _firstPoint;
            _firstLocation = null;
            _lastLocation = null;

            var map = _map;
            var lastLocation = e.Location;
            var lastPoint = new Point(e.ScreenX, e.ScreenY);
            if (map != null && firstPoint.HasValue && lastLocation != null)
            {
                Area? result;
                ClearLayer();
                // Both the horizontal and the vertical drag must exceed 5 pixels. For example, a
                // drag from (100, 100) to (104, 200) is only 4 pixels wide, so the rectangle is
                // removed without zooming.
                if (Math.Abs(firstPoint.Value.X - lastPoint.X) > 5 && Math.Abs(firstPoint.Value.Y - lastPoint.Y) > 5 && (result = CreateArea(firstLocation.Value, lastLocation.Value)) != null)
                {
                    map.SetViewArea(result.Value, true);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseRightButtonDown(object sender, LocationEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // The end starts equal to the start, so the first redraw produces a zero-size
            // rectangle.
            _firstLocation = e.Location;
            _firstPoint = new Point(e.ScreenX, e.ScreenY);
            _lastLocation = e.Location;
            var map = _map;
            var drawer = _currentDrawer;
            if (map != null && drawer != null)
            {
                // Removes any rectangle left over from an earlier drag.
                ClearLayer();
            }
        }

        #endregion

        #region ILayer Members

        /// <summary>
        /// Unhooks all four handlers and removes the rectangle while the old drawer still exists.
        /// It then creates a drawer for the new map, hooks the handlers, and draws any drag already
        /// in progress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeMap(IMap oldMap, IMap newMap)
        {
            var map = _map;
            if (map != null)
            {
                map.RemoveHandlerZoomChanged(OnMapZoomChanged);
                map.RemoveHandlerMouseRightButtonDown(OnMouseRightButtonDown);
                map.RemoveHandlerMouseRightButtonUp(OnMouseRightButtonUp);
                map.RemoveHandlerMouseMove(OnMouseMove);
                ClearLayer();
                _currentDrawer = null;
            }

            map = newMap;
            _map = map;

            if (map != null)
            {
                _currentDrawer = MapSelectionDrawerProvider.CreateDrawer(map, this);
                map.AddHandlerZoomChanged(this, OnMapZoomChanged);
                map.AddHandlerMouseRightButtonDown(this, OnMouseRightButtonDown);
                map.AddHandlerMouseRightButtonUp(this, OnMouseRightButtonUp);
                map.AddHandlerMouseMove(this, OnMouseMove);
                DrawLayer();
            }
        }

        /// <summary>
        /// Clears first so only one rectangle exists. Draws only when a drawer and both corners are
        /// set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawLayer()
        {
            ClearLayer();

            var drawer = _currentDrawer;
            var firstLocation = _firstLocation;
            var secondLocation = _lastLocation;
            if (drawer == null || firstLocation == null || secondLocation == null)
            {
                return;
            }

            _regionObject = drawer.AddSelection(firstLocation.Value, secondLocation.Value, _color, 0.5);
        }

        /// <summary>
        /// Removes the rectangle through the drawer that created it and forgets its handle. Does
        /// nothing if either is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearLayer()
        {
            var drawer = _currentDrawer;
            var region = _regionObject;
            if (drawer == null || region == null)
            {
                return;
            }

            drawer.RemoveSelection(region);
            _regionObject = null;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The rectangle's pixel size is fixed when it is drawn, so on a WPF map it is rebuilt
        /// after each zoom change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnMapZoomChanged(object sender, EventArgs e)
        {
            var map = _map;
            if (map != null && map.GraphicSystemType == GraphicSystemType.Wpf)
            {
                ClearLayer();
                DrawLayer();
            }
        }

        #endregion
    }
}
