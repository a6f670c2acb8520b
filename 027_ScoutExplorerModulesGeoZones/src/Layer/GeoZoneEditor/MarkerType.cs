/*
 * Two marker kinds: Vertex is 0 and so is the enum's default, and Edge is 1.
 */
namespace Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor
{
    public enum MarkerType
    {
        Vertex = 0,
        Edge
    }
}
