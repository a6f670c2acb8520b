/*
 * Four zone shape kinds with fixed values, with Rectangle as the zero default.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public enum GeoZoneShapeType
    {
        Rectangle = 0,
        Ellipse = 1,
        Polygon = 2,
        Tunnel = 3
    }
}
