/*
 * Asks for the geozones whose ids are listed.
 */
namespace Scout.Plugins.Core.GeoZones
{
    public class GeozonesRequest
    {
        public int[] GeozonesIds { get; set; }
    }
}
