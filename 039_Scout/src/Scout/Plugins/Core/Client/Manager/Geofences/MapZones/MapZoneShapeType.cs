/*
 * Map zone shapes match the four geo zone shapes in name and value, and add Poi as 4.
 */
namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public enum MapZoneShapeType
    {
        Rectangle = 0,
        Ellipse = 1,
        Polygon = 2,
        Tunnel = 3,
        Poi = 4
    }
}
