/*
 * Keeps at most one geocoded shape and one location marker for a map, storing each one's source
 * data together with the drawing handle the drawer returned. Public Draw and Erase calls update
 * those records. ChangeMap and zoom changes erase the current drawings and redraw them from the
 * stored data, so the shapes follow the map's current screen scale. A drawer exists only while a
 * map is attached. When none is attached, Draw calls still record the data with a null handle, and
 * the item is drawn once ChangeMap supplies a map. Clear detaches from the map and forgets
 * everything.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.ForwardGeocoding;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.Map.Layer.GeocodingSearch
{
    internal sealed class GeocodingSearchLayer : ILayer
    {
        #region Constructors and Destructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GeocodingSearchLayer()
        {
        }

        #endregion

        #region Public Properties

        public int ZIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 3; }
        }

        #endregion

        #region Private Fields

        private IMap _map;
        private IGeocodingSearchDrawer _drawer;
        /// <summary>
        /// Last geo object and marker, each with its current drawing handle. Each is null when
        /// nothing of that kind is stored.
        /// </summary>
        private GeoObject _geoObject;
        private Marker _marker;

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns null when there is no map. Otherwise the explicit cast requires the map to
        /// implement IWpfMap, or it throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IGeocodingSearchDrawer CreateDrawer(IMap map, ILayer layer)
        {
            if (map == null)
            {
                return null;
            }

            return new WpfGeocodingSearchDrawer((IWpfMap)map, layer);
        }

        /// <summary>
        /// Redraws the stored items and replaces each record with a new one carrying the fresh
        /// handle, because the records are immutable. It does not erase anything first, so callers
        /// pair it with ClearLayer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawLayer()
        {
            var drawer = _drawer;
            if (drawer == null)
            {
                return;
            }

            var geoObject = _geoObject;
            if (geoObject != null)
            {
                var drawing = drawer.DrawGeoObject(geoObject.ResultGeoObject);
                _geoObject = new GeoObject(geoObject.ResultGeoObject, drawing);
            }

            var marker = _marker;
            if (marker != null)
            {
                var drawing = drawer.DrawMarker(marker.Location);
                _marker = new Marker(marker.Location, drawing);
            }
        }

        /// <summary>
        /// Removes the current drawings from the map but keeps the records, so a following
        /// DrawLayer can recreate them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearLayer()
        {
            var drawer = _drawer;
            if (drawer == null)
            {
                return;
            }

            var geoObject = _geoObject;
            if (geoObject?.Drawing != null)
            {
                drawer?.Erase(geoObject.Drawing);
            }

            var marker = _marker;
            if (marker?.Drawing != null)
            {
                drawer.Erase(marker.Drawing);
            }
        }

        /// <summary>
        /// Shapes are built from pixel offsets at the zoom in effect when they were drawn, so a
        /// zoom change erases and rebuilds them. Only WPF maps are handled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMapZoomChanged(object sender, EventArgs e)
        {
            var map = _map;
            if (map == null || map.GraphicSystemType != GraphicSystemType.Wpf)
            {
                return;
            }

            ClearLayer();
            DrawLayer();
        }

        #endregion

        #region ILayer Members

        /// <summary>
        /// Order matters. The old map's zoom handler and drawings are removed while the old drawer
        /// still exists. Only then is the drawer for the new map created, before DrawLayer repaints
        /// the stored items on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeMap(IMap oldMap, IMap newMap)
        {
            var map = _map;
            if (map != null)
            {
                map.RemoveHandlerZoomChanged(OnMapZoomChanged);
                ClearLayer();
                _drawer = null;
            }

            map = newMap;
            _map = map;

            if (map != null)
            {
                map.AddHandlerZoomChanged(this, OnMapZoomChanged);
                _drawer = CreateDrawer(map, this);
                DrawLayer();
            }
        }

        #endregion

        /// <summary>
        /// Overwrites the stored record without erasing the previous drawing, so showing a new
        /// result needs EraseGeoObject first. With no drawer the handle is null, and the object is
        /// drawn on the next DrawLayer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawGeoObject(ForwardGeocodingGeoObject geoObject)
        {
            var drawing = _drawer?.DrawGeoObject(geoObject);
            _geoObject = new GeoObject(geoObject, drawing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawMarker(Location location)
        {
            var drawing = _drawer?.DrawMarker(location);
            _marker = new Marker(location, drawing);
        }

        /// <summary>
        /// Erases the drawing if there is one and forgets the object. Does nothing when no object
        /// is stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EraseGeoObject()
        {
            var geoObject = _geoObject;
            if (geoObject == null)
            {
                return;
            }

            if (geoObject.Drawing != null)
            {
                _drawer?.Erase(geoObject.Drawing);
            }

            _geoObject = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EraseMarker()
        {
            var marker = _marker;
            if (marker == null)
            {
                return;
            }

            if (marker.Drawing != null)
            {
                _drawer?.Erase(marker.Drawing);
            }

            _marker = null;
        }

        /// <summary>
        /// Erases the drawings while the drawer still exists, then unhooks the zoom handler and
        /// drops all state. A later ChangeMap can attach the layer again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            ClearLayer();
            _map?.RemoveHandlerZoomChanged(OnMapZoomChanged);
            _marker = null;
            _geoObject = null;
            _drawer = null;
            _map = null;
        }

        /// <summary>
        /// Immutable pairing of a location with the map handle of its drawing, which may be null.
        /// </summary>
        private sealed class Marker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Marker(Location location, object drawing)
            {
                Location = location;
                Drawing = drawing;
            }

            public readonly Location Location;
            public readonly object Drawing;
        }

        private sealed class GeoObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public GeoObject(ForwardGeocodingGeoObject geoObject, object drawing)
            {
                ResultGeoObject = geoObject;
                Drawing = drawing;
            }

            public readonly ForwardGeocodingGeoObject ResultGeoObject;
            public readonly object Drawing;
        }
    }
}
