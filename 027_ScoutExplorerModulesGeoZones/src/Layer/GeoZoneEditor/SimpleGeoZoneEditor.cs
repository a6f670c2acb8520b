/*
 * Lets the user move or reshape a rectangular geofence directly on the map. The rectangle is held
 * as the view model's north-west and south-east corners, and vertex markers created in NW, NE, SE,
 * SW order mirror those corners on screen. Construction captures the map mouse and hooks button,
 * move and zoom handlers. A left press grabs either a marker or, inside the zone's outer area, the
 * whole shape; each move then updates the corners and markers and redraws. A right click ends
 * editing and raises Finished, while Close detaches the handlers and releases the mouse.
 */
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
    /// Edits the geofence view model in place, so its corners already hold the new values when
    /// Finished is raised.
    /// </summary>
    public class SimpleGeoZoneEditor : IGeoZoneEditor
    {
        public GeofenceViewModel Geofence
        {
            get { return _geofence; }
        }

        public event EventHandler<GeofenceEventArgs> Finished;

        private readonly GeofenceViewModel _geofence;
        private readonly IGeoZoneDrawer _drawer;
        private readonly List<Marker> _markers;
        /// <summary>
        /// Maps each marker to the drawing handle returned by the drawer, or null until Draw has
        /// run. Clear removes drawings through these handles, so it must run before the dictionary
        /// is rebuilt.
        /// </summary>
        private readonly Dictionary<Marker, object> _drawedMarkers;
        private readonly IMap _map;
        private bool _isMouseLeftButtonPressed;
        /// <summary>
        /// Last cursor location during a whole-shape drag. Each move measures its delta from here
        /// and then advances it.
        /// </summary>
        private Location _mouseLeftButtonPressedLocation;
        private object _drawedObject;
        /// <summary>
        /// Index into _markers of the grabbed vertex, or -1 when the press started inside the zone
        /// body rather than on a marker.
        /// </summary>
        private int _draggedMarkerIndex;

        public SimpleGeoZoneEditor(GeofenceViewModel geofence, IMap map, IGeoZoneDrawer drawer)
        {
            _geofence = geofence;
            _drawer = drawer;
            _map = map;
            _markers = new List<Marker>();
            _drawedMarkers = new Dictionary<Marker, object>();

            SubscribeOnMapMouseEvents();
            // CreateMarkers clears both collections first, so calling it again after the
            // subscription's own call leaves a single set of markers, not duplicates.
            CreateMarkers();
        }

        public void Close()
        {
            UnsubscribeOnMapMouseEvents();
        }

        /// <summary>
        /// Builds the other two corners from the stored ones: location3 takes the north latitude
        /// and east longitude (NE), location4 the south latitude and west longitude (SW). The
        /// index-based code in the move handlers relies on this order. A corner whose screen
        /// projection has no value gets no marker.
        /// </summary>
        private void CreateMarkers()
        {
            Location location1 = _geofence.NorthWest;
            Location location2 = _geofence.SouthEast;
            Location location3 = new Location(location1.Latitude, location2.Longitude);
            Location location4 = new Location(location2.Latitude, location1.Longitude);

            _markers.Clear();
            _drawedMarkers.Clear();

            Point? screenPoint1 = _map.ToScreenCoordinates(location1);
            if (screenPoint1.HasValue)
            {
                _markers.Add(new Marker(MarkerType.Vertex, location1, screenPoint1.Value));
            }
            Point? screenPoint2 = _map.ToScreenCoordinates(location3);
            if (screenPoint2.HasValue)
            {
                _markers.Add(new Marker(MarkerType.Vertex, location3, screenPoint2.Value));
            }
            Point? screenPoint3 = _map.ToScreenCoordinates(location2);
            if (screenPoint3.HasValue)
            {
                _markers.Add(new Marker(MarkerType.Vertex, location2, screenPoint3.Value));
            }
            Point? screenPoint4 = _map.ToScreenCoordinates(location4);
            if (screenPoint4.HasValue)
            {
                _markers.Add(new Marker(MarkerType.Vertex, location4, screenPoint4.Value));
            }

            // Handles start as null; Draw fills them in.
            foreach (Marker marker in _markers)
            {
                _drawedMarkers.Add(marker, null);
            }
        }

        private void SubscribeOnMapMouseEvents()
        {
            CreateMarkers();
            // Shows the edit cursor while the map mouse is captured.
            _map.CaptureMouse(this, ScoutCursor.GeozoneEdition);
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

        /// <summary>
        /// After a zoom the same corners fall on different pixels, so each marker's screen point is
        /// reprojected and its location kept. Hit testing on left press reads these screen points.
        /// Nothing is redrawn here.
        /// </summary>
        private void OnZoomChanged(object sender, EventArgs e)
        {
            IMap map = sender as IMap;
            if (map == null)
            {
                return;
            }
            foreach (Marker marker in _drawedMarkers.Keys)
            {
                Point? screenPoint = map.ToScreenCoordinates(marker.Location);
                if (screenPoint.HasValue)
                {
                    marker.UpdatePosition(marker.Location, screenPoint.Value);
                }
            }
        }

        private void OnMouseLeftButtonDown(object sender, LocationEventArgs e)
        {
            if (e == null || !e.Location.HasValue)
            {
                return;
            }

            // Resets the drag state so a press that hits nothing leaves no drag active.
            _draggedMarkerIndex = -1;
            _isMouseLeftButtonPressed = false;

            // Hit test uses a square around each marker: a marker at (100,100) with radius 6 is
            // hit by a click at (104,95) but not by one at (107,100). The first matching marker
            // wins.
            foreach (Marker marker in _markers)
            {
                if (Math.Abs(marker.ScreenPoint.X - e.ScreenX) < marker.Radius)
                {
                    if (Math.Abs(marker.ScreenPoint.Y - e.ScreenY) < marker.Radius)
                    {
                        _draggedMarkerIndex = _markers.IndexOf(marker);
                        _isMouseLeftButtonPressed = true;
                        return;
                    }
                }
            }

            // A press off the markers starts a whole-shape drag only when it lands inside the
            // outer area.
            var outerArea = _geofence.OuterArea;
            if (!outerArea.HasValue) return;
            if (outerArea.Value.Contains(e.Location.Value))
            {
                _mouseLeftButtonPressedLocation = e.Location.Value;
                _isMouseLeftButtonPressed = true;
            }
        }

        private void OnMouseLeftButtonUp(object sender, LocationEventArgs e)
        {
            // Ends either kind of drag; the dragged index keeps its value until the next press.
            _isMouseLeftButtonPressed = false;
        }

        private void OnMouseMove(object sender, LocationEventArgs e)
        {
            if (e == null || !e.Location.HasValue)
            {
                return;
            }
            if (!_isMouseLeftButtonPressed)
            {
                return;
            }

            if (_draggedMarkerIndex < 0)
            {
                // A move that returns to the same location has a zero delta and is skipped.
                if (e.Location.Equals(_mouseLeftButtonPressedLocation))
                {
                    return;
                }
                // Example: pressed at lat 50.0, lon 10.0 and moved to 50.2, 10.1 shifts both
                // corners by +0.2 lat and +0.1 lon. The press location then becomes 50.2, 10.1, so
                // the next delta counts from there.
                double deltaLat = e.Location.Value.Latitude - _mouseLeftButtonPressedLocation.Latitude;
                double deltaLon = e.Location.Value.Longitude - _mouseLeftButtonPressedLocation.Longitude;
                _mouseLeftButtonPressedLocation = e.Location.Value;
                _geofence.NorthWest = new Location(_geofence.NorthWest.Latitude + deltaLat, _geofence.NorthWest.Longitude + deltaLon);
                _geofence.SouthEast = new Location(_geofence.SouthEast.Latitude + deltaLat, _geofence.SouthEast.Longitude + deltaLon);

                // Old drawings must go before Draw adds new ones, or stale shapes would stay on
                // the map.
                Clear();

                // Indices 0 to 3 are refreshed from the geofence's NW, NE, SE and SW corners to
                // match the order CreateMarkers built.
                Point? screenPoint1 = _map.ToScreenCoordinates(_geofence.NorthWest);
                if (screenPoint1.HasValue)
                {
                    _markers[0].UpdatePosition(_geofence.NorthWest, screenPoint1.Value);
                }
                Point? screenPoint2 = _map.ToScreenCoordinates(_geofence.NorthEast);
                if (screenPoint2.HasValue)
                {
                    _markers[1].UpdatePosition(_geofence.NorthEast, screenPoint2.Value);
                }
                Point? screenPoint3 = _map.ToScreenCoordinates(_geofence.SouthEast);
                if (screenPoint3.HasValue)
                {
                    _markers[2].UpdatePosition(_geofence.SouthEast, screenPoint3.Value);
                }
                Point? screenPoint4 = _map.ToScreenCoordinates(_geofence.SouthWest);
                if (screenPoint4.HasValue)
                {
                    _markers[3].UpdatePosition(_geofence.SouthWest, screenPoint4.Value);
                }

                Draw();
            }
            else
            {
                OnMarkerMoved(e);
            }
        }

        /// <summary>
        /// Moving one vertex keeps the opposite vertex fixed. Each neighbour follows along a single
        /// axis: the neighbour sharing the moved corner's longitude takes the new longitude, and
        /// the one sharing its latitude takes the new latitude.
        /// </summary>
        private void OnMarkerMoved(LocationEventArgs e)
        {
            if (e == null || !e.Location.HasValue)
            {
                return;
            }

            Marker marker1 = _markers[0];
            Marker marker2 = _markers[1];
            Marker marker3 = _markers[2];
            Marker marker4 = _markers[3];
            Location northWest = _geofence.NorthWest;
            Location southEast = _geofence.SouthEast;
            // The NW and SE screen points are copied before the switch changes any marker. They
            // give the fixed pixel axis for the neighbours.
            Point point1 = marker1.ScreenPoint;
            Point point2 = marker3.ScreenPoint;

            switch (_draggedMarkerIndex)
            {
                // NW dragged: SW takes the new longitude, NE takes the new latitude, and SE stays.
                case 0:
                    marker4.UpdatePosition(new Location(southEast.Latitude, e.Location.Value.Longitude), new Point(e.ScreenX, point2.Y));
                    marker2.UpdatePosition(new Location(e.Location.Value.Latitude, southEast.Longitude), new Point(point2.X, e.ScreenY));
                    _geofence.NorthWest = e.Location.Value;
                    break;
                // NE dragged: only NW's latitude and SE's longitude change.
                case 1:
                    marker1.UpdatePosition(new Location(e.Location.Value.Latitude, northWest.Longitude), new Point(point1.X, e.ScreenY));
                    marker3.UpdatePosition(new Location(southEast.Latitude, e.Location.Value.Longitude), new Point(e.ScreenX, point2.Y));
                    _geofence.NorthWest = new Location(e.Location.Value.Latitude, northWest.Longitude);
                    _geofence.SouthEast = new Location(southEast.Latitude, e.Location.Value.Longitude);
                    break;
                // SE dragged: NE takes the new longitude, SW takes the new latitude, and NW stays.
                case 2:
                    marker2.UpdatePosition(new Location(northWest.Latitude, e.Location.Value.Longitude), new Point(e.ScreenX, point1.Y));
                    marker4.UpdatePosition(new Location(e.Location.Value.Latitude, northWest.Longitude), new Point(point1.X, e.ScreenY));
                    _geofence.SouthEast = e.Location.Value;
                    break;
                // SW dragged: only NW's longitude and SE's latitude change.
                case 3:
                    marker1.UpdatePosition(new Location(northWest.Latitude, e.Location.Value.Longitude), new Point(e.ScreenX, point1.Y));
                    marker3.UpdatePosition(new Location(e.Location.Value.Latitude, southEast.Longitude), new Point(point2.X, e.ScreenY));
                    _geofence.NorthWest = new Location(northWest.Latitude, e.Location.Value.Longitude);
                    _geofence.SouthEast = new Location(e.Location.Value.Latitude, southEast.Longitude);
                    break;
            }

            // The dragged marker itself follows the cursor exactly.
            _markers[_draggedMarkerIndex].UpdatePosition(e.Location.Value, new Point(e.ScreenX, e.ScreenY));

            // Removes the old drawings while _drawedMarkers still holds their handles. The flip
            // branches below replace the keys and reset the handles to null.
            Clear();

            double northLat = _geofence.NorthWest.Latitude;
            double southLat = _geofence.SouthEast.Latitude;
            double westLon = _geofence.NorthWest.Longitude;
            double eastLon = _geofence.SouthEast.Longitude;

            // Dragging a vertex past the opposite edge inverts the rectangle. Example: north 50,
            // south 49, NW dragged to 48.5 gives northLat 48.5 < southLat 49. The latitudes are
            // swapped back so NorthWest stays north, and the markers are mirrored top to bottom.
            if (northLat < southLat)
            {
                _geofence.NorthWest = new Location(southLat, _geofence.NorthWest.Longitude);
                _geofence.SouthEast = new Location(northLat, _geofence.SouthEast.Longitude);
                // The copies are built from the marker1..marker4 locals, which hold the pre-swap
                // order.
                _markers[0] = new Marker(marker4);
                _markers[1] = new Marker(marker3);
                _markers[2] = new Marker(marker2);
                _markers[3] = new Marker(marker1);
                // Mirroring maps index i to 3 - i: the dragged NW (0) becomes SW (3), so the next
                // moves drive the corner now under the cursor.
                _draggedMarkerIndex = 3 - _draggedMarkerIndex;
                _drawedMarkers.Clear();
                foreach (Marker marker in _markers)
                {
                    _drawedMarkers.Add(marker, null);
                }
            }

            // Same idea across longitude: a west edge dragged east of the east edge is swapped
            // back, and the markers are mirrored left to right.
            if (westLon > eastLon)
            {
                _geofence.NorthWest = new Location(_geofence.NorthWest.Latitude, eastLon);
                _geofence.SouthEast = new Location(_geofence.SouthEast.Latitude, westLon);
                // The snapshot is taken after any vertical flip, so both flips apply when a corner
                // crosses diagonally.
                Marker[] currentMarkers = _markers.ToArray();
                _markers[0] = new Marker(currentMarkers[1]);
                _markers[1] = new Marker(currentMarkers[0]);
                _markers[2] = new Marker(currentMarkers[3]);
                _markers[3] = new Marker(currentMarkers[2]);
                // Left-right mirroring swaps 0 with 1 and 2 with 3.
                if (_draggedMarkerIndex % 2 == 0)
                {
                    _draggedMarkerIndex++;
                }
                else
                {
                    _draggedMarkerIndex--;
                }
                _drawedMarkers.Clear();
                foreach (Marker marker in _markers)
                {
                    _drawedMarkers.Add(marker, null);
                }
            }

            Draw();
        }

        /// <summary>
        /// Removes the geofence shape and every marker drawing through the handles stored by the
        /// last Draw.
        /// </summary>
        public void Clear()
        {
            _drawer.Remove(_drawedObject);
            foreach (object o in _drawedMarkers.Values)
            {
                _drawer.Remove(o);
            }
        }

        public void Draw()
        {
            // Keeps the geofence handle so the next Clear can remove it.
            _drawedObject = _drawer.AddGeofence(Geofence, true);
            // Copies the keys to a list first, so the loop doesn't iterate the dictionary it
            // writes to.
            _drawedMarkers.Keys.ToList().ForEach(marker => _drawedMarkers[marker] = _drawer.AddMarker(marker));
        }

        private void OnMouseRightButtonDown(object sender, LocationEventArgs e)
        {
            EndEdit();
        }

        /// <summary>
        /// Removes the drawings and empties the marker collections before notifying. The map
        /// handlers stay attached until Close is called.
        /// </summary>
        public void EndEdit()
        {
            Clear();
            _markers.Clear();
            _drawedMarkers.Clear();
            if (Finished != null)
            {
                // Passes the same view model instance that was edited in place.
                Finished(this, new GeofenceEventArgs(_geofence));
            }
        }

    }
}
