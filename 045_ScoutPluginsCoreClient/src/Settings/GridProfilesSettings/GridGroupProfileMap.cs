/*
 * Holds an immutable pairing of a grid group id with a profile id. Clone's memberwise copy is
 * fully independent because both fields are Guid values.
 */
using System;

namespace Scout.Plugins.Core.Client.Settings.GridProfilesSettings
{
    public class GridGroupProfileMap
    {
        private readonly Guid _groupId;
        private readonly Guid _profileId;

        public GridGroupProfileMap(Guid groupId, Guid profileId)
        {
            _groupId = groupId;
            _profileId = profileId;
        }

        public Guid GroupId
        {
            get { return _groupId; }
        }

        public Guid ProfileId
        {
            get { return _profileId; }
        }

        public GridGroupProfileMap Clone()
        {
            return (GridGroupProfileMap)MemberwiseClone();
        }
    }
}
