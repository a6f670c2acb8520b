/*
 * Ids given to one created group and to its zones.
 */
namespace Scout.Plugins.Core.GeoZones.Changes
{
    public class GeozonesGroupCreateResponse
    {
        public int GroupId { get; set; }

        public int[] ZonesIds { get; set; }
    }
}
