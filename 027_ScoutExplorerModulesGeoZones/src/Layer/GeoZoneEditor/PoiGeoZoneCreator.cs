/*
 * Lets the user place a point-of-interest geofence by pressing and dragging on the map. The
 * constructor captures the map mouse and hooks the button and move handlers. Pressing or dragging
 * with the left button rebuilds the geofence's OuterArea around the cursor from its Thickness,
 * removes the previous preview and draws it again. Releasing the button removes the preview and
 * raises Finished with the geofence. The pressed flag is the only state the three handlers share.
 * Close must be called to unhook the handlers and release the capture.
 */
namespace Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor
{
    using System;

    using GeofencesController;

    using Plugins.Core.GeoZones;
    using Plugins.Map.Client.Drawing;
    using Plugins.Map.Client.Map;

    using Scout.Infrastructure.Geo;

    public class PoiGeoZoneCreator : IGeoZoneEditor
    {
        private readonly IGeoZoneDrawer _drawer;

        private readonly IMap _map;

        private bool _isMouseLeftButtonPressed;

        /// <summary>
        /// Handle returned by the drawer for the current preview, kept so the preview can be
        /// removed before each redraw and at EndEdit.
        /// </summary>
        private object _drawedObject;

        public PoiGeoZoneCreator(GeofenceViewModel geofence, IMap map, IGeoZoneDrawer drawer)
        {
            Geofence = geofence;
            _drawer = drawer;
            _map = map;
            SubscribeOnMapMouseEvents();
        }

        public GeofenceViewModel Geofence
        {
            get;
        }

        /// <summary>
        /// Close neither removes the current preview nor raises Finished.
        /// </summary>
        public void Close() => UnsubscribeOnMapMouseEvents();

        public event EventHandler<GeofenceEventArgs> Finished;

        private void SubscribeOnMapMouseEvents()
        {
            _map.CaptureMouse(this, ScoutCursor.Default);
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
            {
                return;
            }

            _isMouseLeftButtonPressed = true;

            // The area is updated before redrawing so that the new drawing reflects the clicked
            // location.
            SetLocation(e.Location.Value);
            Clear();
            Draw();
        }

        private void OnCreatingMouseLeftButtonUp(object sender, LocationEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // A release with no press seen by this creator is ignored, so Finished is raised only
            // after a press and release on the map.
            if (!_isMouseLeftButtonPressed)
            {
                return;
            }

            _isMouseLeftButtonPressed = false;
            EndEdit();
        }

        private void OnCreatingMouseMove(object sender, LocationEventArgs e)
        {
            if (e?.Location == null)
            {
                return;
            }

            if (!_isMouseLeftButtonPressed)
            {
                return;
            }

            var location = e.Location.Value;

            SetLocation(location);
            Clear();
            Draw();
        }

        private void SetLocation(Location location)
        {
            var geofence = Geofence;
            // Without a Thickness no area can be built, so OuterArea keeps its previous value and
            // the redraw that follows shows it unchanged.
            if (geofence?.Thickness == null)
            {
                return;
            }

            var outerArea = GeozoneArea.GetPoiOuterArea(location, geofence.Thickness.Value);
            geofence.OuterArea = outerArea;
        }

        public void EndEdit()
        {
            if (_drawedObject != null)
            {
                _drawer.Remove(_drawedObject);
            }

            // Mouse handlers remain attached after Finished; only Close detaches them.
            Finished?.Invoke(this, new GeofenceEventArgs(Geofence));
        }

        public void Clear()
        {
            if (_drawedObject != null)
            {
                _drawer.Remove(_drawedObject);
            }
        }

        public void Draw()
            => _drawedObject = _drawer.AddGeofence(Geofence, true);
    }
}
