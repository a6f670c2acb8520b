using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Scout.Explorer.Modules.GeoZones.GeofencesController;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor
{
    /// <summary>
    /// Creates or edits a zone given by its points: a polygon outline, or the centre line of a
    /// corridor (whose width is the zone's Thickness). While creating, each left click adds a point
    /// and a right click finishes. While editing, a point's marker is dragged to move it, a right
    /// click on a marker removes that point, and a right click elsewhere finishes.
    /// </summary>
    public class PolygonGeoZoneEditor : IGeoZoneEditor
    {
        private readonly GeofenceViewModel _geofence;
        private readonly IGeoZoneDrawer _drawer;
        private readonly IMap _map;
        private readonly bool _isCreating;
        /// <summary>
        /// A polygon needs three points, a corridor line two.
        /// </summary>
        private readonly int _minimumLocationsCount;
        private readonly List<Marker> _markers = new List<Marker>();
        private readonly List<object> _drawedMarkers = new List<object>();
        private object _drawedObject;
        private int _draggedMarkerIndex = -1;

        public PolygonGeoZoneEditor(GeofenceViewModel geofence, IMap map, IGeoZoneDrawer drawer, bool isPolygon,
            bool isCreating)
        {
            _geofence = geofence;
            _map = map;
            _drawer = drawer;
            _isCreating = isCreating;
            _minimumLocationsCount = isPolygon ? 3 : 2;

            CreateMarkers();
            SubscribeOnMapMouseEvents();
        }

        public GeofenceViewModel Geofence
        {
            get { return _geofence; }
        }

        public event EventHandler<GeofenceEventArgs> Finished;

        public void Close()
        {
            UnsubscribeOnMapMouseEvents();
        }

        private void SubscribeOnMapMouseEvents()
        {
            _map.CaptureMouse(this, _isCreating ? ScoutCursor.Draw : ScoutCursor.GeozoneEdition);
            _map.AddHandlerMouseLeftButtonDown(this, OnMouseLeftButtonDown);
            _map.AddHandlerMouseLeftButtonUp(this, OnMouseLeftButtonUp);
            _map.AddHandlerMouseRightButtonDown(this, OnMouseRightButtonDown);
            _map.AddHandlerMouseMove(this, OnMouseMove);
            _map.AddHandlerZoomChanged(this, OnZoomChanged);
        }

        private void UnsubscribeOnMapMouseEvents()
        {
            _map.RemoveHandlerMouseLeftButtonDown(OnMouseLeftButtonDown);
            _map.RemoveHandlerMouseLeftButtonUp(OnMouseLeftButtonUp);
            _map.RemoveHandlerMouseRightButtonDown(OnMouseRightButtonDown);
            _map.RemoveHandlerMouseMove(OnMouseMove);
            _map.RemoveHandlerZoomChanged(OnZoomChanged);
            _map.ReleaseMouseCapture(this);
        }

        private void CreateMarkers()
        {
            _markers.Clear();
            foreach (var location in _geofence.Locations ?? new Location[0])
            {
                Point? screenPoint = _map.ToScreenCoordinates(location);
                _markers.Add(new Marker(MarkerType.Vertex, location, screenPoint ?? new Point()));
            }
        }

        private void OnZoomChanged(object sender, EventArgs e)
        {
            // Hit tests use the markers' screen points, which change with the zoom.
            foreach (var marker in _markers)
            {
                Point? screenPoint = _map.ToScreenCoordinates(marker.Location);
                if (screenPoint.HasValue)
                    marker.UpdatePosition(marker.Location, screenPoint.Value);
            }
        }

        private int FindMarker(LocationEventArgs e)
        {
            // The first marker within its radius (in screen pixels) wins.
            return _markers.FindIndex(marker => Math.Abs(marker.ScreenPoint.X - e.ScreenX) < marker.Radius &&
                                                Math.Abs(marker.ScreenPoint.Y - e.ScreenY) < marker.Radius);
        }

        private void OnMouseLeftButtonDown(object sender, LocationEventArgs e)
        {
            if (e?.Location == null)
                return;

            if (_isCreating)
            {
                var location = e.Location.Value;
                _geofence.Locations = _geofence.Locations.Concat(new[] { location }).ToArray();
                _markers.Add(new Marker(MarkerType.Vertex, location, new Point(e.ScreenX, e.ScreenY)));
                Redraw();
                return;
            }

            _draggedMarkerIndex = FindMarker(e);
        }

        private void OnMouseLeftButtonUp(object sender, LocationEventArgs e)
        {
            _draggedMarkerIndex = -1;
        }

        private void OnMouseMove(object sender, LocationEventArgs e)
        {
            if (e?.Location == null || _draggedMarkerIndex < 0)
                return;

            var locations = _geofence.Locations.ToArray();
            locations[_draggedMarkerIndex] = e.Location.Value;
            _markers[_draggedMarkerIndex].UpdatePosition(e.Location.Value, new Point(e.ScreenX, e.ScreenY));
            _geofence.Locations = locations;
            Redraw();
        }

        private void OnMouseRightButtonDown(object sender, LocationEventArgs e)
        {
            if (e == null)
                return;

            var markerIndex = _isCreating ? -1 : FindMarker(e);
            if (markerIndex >= 0)
            {
                // A point is removed only while the zone keeps enough points to stay a zone.
                if (_markers.Count > _minimumLocationsCount)
                {
                    _markers.RemoveAt(markerIndex);
                    _geofence.Locations = _geofence.Locations.Where((location, index) => index != markerIndex).ToArray();
                    Redraw();
                }
                return;
            }

            // A zone with too few points is not finished yet.
            if (_geofence.Locations.Length < _minimumLocationsCount)
                return;

            EndEdit();
        }

        private void Redraw()
        {
            Clear();
            Draw();
        }

        public void Clear()
        {
            if (_drawedObject != null)
                _drawer.Remove(_drawedObject);
            _drawedObject = null;
            foreach (var drawedMarker in _drawedMarkers)
                _drawer.Remove(drawedMarker);
            _drawedMarkers.Clear();
        }

        public void Draw()
        {
            _drawedObject = _drawer.AddGeofence(_geofence, true);
            foreach (var marker in _markers)
                _drawedMarkers.Add(_drawer.AddMarker(marker));
        }

        public void EndEdit()
        {
            Clear();
            _markers.Clear();
            Finished?.Invoke(this, new GeofenceEventArgs(_geofence));
        }
    }
}
