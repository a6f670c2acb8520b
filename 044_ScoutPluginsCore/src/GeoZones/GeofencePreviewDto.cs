/*
 * Immutable pair of a geofence id and its display name, used as a lightweight preview entry.
 */
namespace Scout.Plugins.Core.GeoZones
{
    public sealed class GeofencePreviewDto
    {
        public int GeofenceId { get; private set; }
        
        public string Name { get; private set; }

        public GeofencePreviewDto(int geofenceId, string name)
        {
            this.GeofenceId = geofenceId;
            this.Name = name;
        }
    }
}
