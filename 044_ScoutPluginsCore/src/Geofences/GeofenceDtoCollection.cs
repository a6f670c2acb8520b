/*
 * Wraps an array of geofences as one message body.
 */
namespace Scout.Plugins.Core.Geofences
{
    public class GeofenceDtoCollection
    {
        public GeofenceDto[] Geofences { get; set; }
    }
}
