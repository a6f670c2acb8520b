/*
 * Pairs one access profile id with the object ids mapped to it, keeping the caller's array
 * reference.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.AccessProfiles
{
    public class AccessProfileMapDto
    {
        public AccessProfileMapDto(int accessProfileId, int[] objectIds)
        {
            AccessProfileId = accessProfileId;
            ObjectIds = objectIds;
        }

        public int AccessProfileId { get; private set; }

        public int[] ObjectIds { get; private set; }
    }
}
