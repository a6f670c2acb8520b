/*
 * Picks the object that edits a geofence on the map from its GeozoneType. GetCreator is used when
 * a new zone is being drawn and GetEditor when an existing one is changed, and both pass the same
 * geofence, map and drawer to the chosen class. Ellipse and Rectangle share one class, Polygon and
 * Tunnel share PolygonGeoZoneEditor with different flags, and Poi gets PoiGeoZoneCreator from both
 * methods. Any other type yields null, so callers must check the result.
 */
using Scout.Explorer.Modules.GeoZones.GeofencesController;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor
{
    public static class GeoZoneEditorFactory
    {
        public static IGeoZoneEditor GetCreator(GeofenceViewModel geofence, IMap map,
            IGeoZoneDrawer drawer)
        {
            switch (geofence.Type)
            {
                case GeozoneType.Ellipse:
                case GeozoneType.Rectangle:
                {
                    return new SimpleGeoZoneCreator(geofence, map, drawer);
                }

                case GeozoneType.Polygon:
                {
                    // The two flags tell the cases apart: the first is true for Polygon and false
                    // for Tunnel, and the second is true here but false in GetEditor.
                    return new PolygonGeoZoneEditor(geofence, map, drawer, true, true);
                }

                case GeozoneType.Tunnel:
                {
                    return new PolygonGeoZoneEditor(geofence, map, drawer, false, true);
                }

                case GeozoneType.Poi:
                {
                    return new PoiGeoZoneCreator(geofence, map, drawer);
                }
            }

            return null;
        }

        public static IGeoZoneEditor GetEditor(GeofenceViewModel geofence, IMap map,
            IGeoZoneDrawer drawer)
        {
            switch (geofence.Type)
            {
                case GeozoneType.Ellipse:
                case GeozoneType.Rectangle:
                {
                    return new SimpleGeoZoneEditor(geofence, map, drawer);
                }

                case GeozoneType.Polygon:
                {
                    return new PolygonGeoZoneEditor(geofence, map, drawer, true, false);
                }

                case GeozoneType.Tunnel:
                {
                    return new PolygonGeoZoneEditor(geofence, map, drawer, false, false);
                }

                case GeozoneType.Poi:
                {
                    return new PoiGeoZoneCreator(geofence, map, drawer);
                }
            }

            return null;
        }
    }
}
