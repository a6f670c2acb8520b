/*
 * Describes one change to a profile's mappings: object ids to assign and object ids to unassign.
 * Both are stored as the given arrays, with no check that they are non-null or disjoint.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.AccessProfiles
{
    public class AccessProfileMapRequest
    {
        public AccessProfileMapRequest(int profileId, int[] toAssignObjectIds, int[] toUnassignObjectIds)
        {
            ProfileId = profileId;
            ToAssignObjectIds = toAssignObjectIds;
            ToUnassignObjectIds = toUnassignObjectIds;
        }

        public int ProfileId { get; private set; }

        public int[] ToAssignObjectIds { get; private set; }

        public int[] ToUnassignObjectIds { get; private set; }
    }
}
