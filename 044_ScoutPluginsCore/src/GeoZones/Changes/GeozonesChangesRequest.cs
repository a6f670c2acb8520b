/*
 * Carries one batch of geozone edits: groups to add with their zones, groups and zones to update,
 * and the ids of groups and zones to delete.
 */
namespace Scout.Plugins.Core.GeoZones.Changes
{
    public class GeozonesChangesRequest
    {
        public GeozonesGroupCreateRequest[] AddedGroups { get; set; }

        public GeozoneGroupDto[] UpdatedGroups { get; set; }

        public int[] DeletedGroupsIds { get; set; }

        public GeozoneDto[] AddedZones { get; set; }

        public GeozoneDto[] UpdatedZones { get; set; }

        public int[] DeletedZonesIds { get; set; }
    }
}
