/*
 * Reply to a change batch, listing the ids given to added groups and zones.
 */
namespace Scout.Plugins.Core.GeoZones.Changes
{
    public class GeozonesChangesResponse
    {
        public GeozonesGroupCreateResponse[] AddedGroupsInfo { get; set; }

        public int[] AddedZonesIds { get; set; }
    }
}
