/*
 * Pairs a group id with a profile id in read-only fields, so a map never changes after
 * construction.
 */
using System;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class GroupProfileMap
    {
        private readonly Guid _groupId;
        private readonly Guid _profileId;
        public GroupProfileMap(Guid groupId, Guid profileId)
        {            
            _groupId = groupId;
            _profileId = profileId;
        }

        public Guid GroupId
        {
            get
            {
                return _groupId;
            }
        }


        public Guid ProfileId
        {
            get
            {
                return _profileId;
            }
        }

        /// <summary>
        /// MemberwiseClone copies both Guid fields by value, so the clone is fully independent of
        /// the original.
        /// </summary>
        public GroupProfileMap Clone()
        {
            return (GroupProfileMap)MemberwiseClone();
        }
    }
}
