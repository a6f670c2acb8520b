using System;
using Scout.Explorer.Modules.GeoZones.GeofencesController;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor
{
    /// <summary>
    /// Draws a new rectangle or ellipse zone: the press fixes one corner of its box, dragging moves
    /// the opposite corner with a preview, and the release finishes the zone.
    /// </summary>
    public class SimpleGeoZoneCreator : IGeoZoneEditor
    {
        private readonly IGeoZoneDrawer _drawer;
        private readonly IMap _map;
        private bool _isMouseLeftButtonPressed;
        private Location _startLocation;
        private object _drawedObject;

        public SimpleGeoZoneCreator(GeofenceViewModel geofence, IMap map, IGeoZoneDrawer drawer)
        {
            Geofence = geofence;
            _drawer = drawer;
            _map = map;
            SubscribeOnMapMouseEvents();
        }

        public GeofenceViewModel Geofence { get; }

        public event EventHandler<GeofenceEventArgs> Finished;

        public void Close()
        {
            UnsubscribeOnMapMouseEvents();
        }

        private void SubscribeOnMapMouseEvents()
        {
            // Capturing keeps the map from panning while the box is dragged out.
            _map.CaptureMouse(this, ScoutCursor.Draw);
            _map.AddHandlerMouseLeftButtonDown(this, OnCreatingMouseLeftButtonDown);
            _map.AddHandlerMouseLeftButtonUp(this, OnCreatingMouseLeftButtonUp);
            _map.AddHandlerMouseMove(this, OnCreatingMouseMove);
        }

        private void UnsubscribeOnMapMouseEvents()
        {
            _map.RemoveHandlerMouseLeftButtonDown(OnCreatingMouseLeftButtonDown);
            _map.RemoveHandlerMouseLeftButtonUp(OnCreatingMouseLeftButtonUp);
            _map.RemoveHandlerMouseMove(OnCreatingMouseMove);
            _map.ReleaseMouseCapture(this);
        }

        private void OnCreatingMouseLeftButtonDown(object sender, LocationEventArgs e)
        {
            if (e?.Location == null)
                return;

            _isMouseLeftButtonPressed = true;
            _startLocation = e.Location.Value;
            SetCorners(_startLocation);
            Clear();
            Draw();
        }

        private void OnCreatingMouseMove(object sender, LocationEventArgs e)
        {
            if (e?.Location == null || !_isMouseLeftButtonPressed)
                return;

            SetCorners(e.Location.Value);
            Clear();
            Draw();
        }

        private void OnCreatingMouseLeftButtonUp(object sender, LocationEventArgs e)
        {
            // A release that did not start with a press on the map finishes nothing.
            if (e == null || !_isMouseLeftButtonPressed)
                return;

            _isMouseLeftButtonPressed = false;
            if (e.Location.HasValue)
                SetCorners(e.Location.Value);
            EndEdit();
        }

        /// <summary>
        /// The box spans the press point and the given point, whichever way the mouse was dragged.
        /// </summary>
        private void SetCorners(Location location)
        {
            Geofence.OuterArea = new Area(
                Math.Max(_startLocation.Latitude, location.Latitude),
                Math.Min(_startLocation.Longitude, location.Longitude),
                Math.Min(_startLocation.Latitude, location.Latitude),
                Math.Max(_startLocation.Longitude, location.Longitude));
        }

        public void EndEdit()
        {
            Clear();
            Finished?.Invoke(this, new GeofenceEventArgs(Geofence));
        }

        public void Clear()
        {
            if (_drawedObject != null)
                _drawer.Remove(_drawedObject);
            _drawedObject = null;
        }

        public void Draw()
        {
            _drawedObject = _drawer.AddGeofence(Geofence, true);
        }
    }
}
