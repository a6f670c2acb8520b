/*
 * Draws geofences and markers at a shared opacity. Each Add method returns an untyped object,
 * which the caller keeps and later passes to Remove.
 */
using Scout.Explorer.Modules.GeoZones.GeofencesController;
using Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor;

namespace Scout.Explorer.Modules.GeoZones.Layer
{
    public interface IGeoZoneDrawer
    {
        double Opacity { get; set; }

        object AddGeofence(GeofenceViewModel geofence, bool isRealTime);

        object AddMarker(Marker marker);
        void Remove(object drawingObject);
        void Refresh();
    }
}
