/*
 * A group to create together with the zones it starts with.
 */
namespace Scout.Plugins.Core.GeoZones.Changes
{
    public class GeozonesGroupCreateRequest
    {
        public GeozoneGroupDto Group { get; set; }

        public GeozoneDto[] Zones { get; set; }
    }
}
