/*
 * Converts stored GeoZone and GeoZoneGroup records into the map-side MapZone and MapZoneGroup
 * types. It copies name, id, bounding box, color and flags field by field.
 */
using Scout.Infrastructure.Geo;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public static class MapZoneExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MapZone ToMapZone(this GeoZone geoZone)
        {
            // ShapeType is cast by numeric value, so the two enums must keep matching member
            // values.
            MapZone mapZone = new MapZone(geoZone.Name, (MapZoneShapeType)geoZone.ShapeType, geoZone.SouthLat, geoZone.WestLon, geoZone.NorthLat, geoZone.EastLon, geoZone.Color, geoZone.IsVisible, geoZone.IsAddressSearch, geoZone.Id, geoZone.GroupId);
            // Only polygons get a point list: each GeoPoint becomes a LatLon in the same order.
            // Other shapes rely on the bounding box alone.
            if (mapZone.ShapeType == MapZoneShapeType.Polygon)
            {
                PolygonZone polygonZone = new PolygonZone();
                polygonZone.Coordinates = new List<LatLon>();
                foreach (GeoPoint current in geoZone.GeoPoints)
                {
                    polygonZone.Coordinates.Add(new LatLon
                    {
                        Lat = current.Lat,
                        Lon = current.Lon
                    });
                }
                mapZone.Polygon = polygonZone;
            }
            return mapZone;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MapZoneGroup ToMapZoneGroup(this GeoZoneGroup geoZoneGroup)
        {
            return new MapZoneGroup(geoZoneGroup.Name, geoZoneGroup.Id, geoZoneGroup.Color, geoZoneGroup.IsVisible, geoZoneGroup.IsAddressSearch);
        }
    }
}
