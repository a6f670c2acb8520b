/*
 * Describes one geofence group with its company, role, geofence count, color and two optional
 * flags about its geofences.
 */
using Scout.Infrastructure;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Geofences
{
    public class GeofenceGroupDto
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public string Name { get; set; }
        public PositionRole Role { get; set; }
        public int GeofenceCount { get; set; }
        public ScoutColor Color { get; set; }
        public bool? AreGeofencesVisible { get; set; }
        public bool? UseGeofencesInGeocoding { get; set; }
    }
}
