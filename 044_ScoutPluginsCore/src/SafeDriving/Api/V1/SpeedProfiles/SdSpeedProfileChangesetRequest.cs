/*
 * Bundles in one request the profiles to create, full profile updates, info-only updates and ids
 * of profiles to delete; private setters mean the constructor alone sets them.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedProfileChangesetRequest
    {
        public IReadOnlyList<SdSpeedProfileCreateRequest> CreatedProfiles { get; private set; }
        public IReadOnlyList<SdSpeedProfileUpdateRequest> UpdatedProfiles { get; private set; }
        public IReadOnlyList<SdSpeedProfileInfoUpdateRequest> UpdatedProfileInfos { get; private set; }
        public IReadOnlyList<int> DeleteProfileIds { get; private set; }
        /// <summary>
        /// Each list reference is stored as passed, with no copy or null check, so later changes to
        /// a caller's list show through.
        /// </summary>
        public SdSpeedProfileChangesetRequest(IReadOnlyList<SdSpeedProfileCreateRequest> createdProfiles, IReadOnlyList<SdSpeedProfileUpdateRequest> updatedProfiles, IReadOnlyList<SdSpeedProfileInfoUpdateRequest> updatedProfileInfos, IReadOnlyList<int> deleteProfileIds)
        {
            CreatedProfiles = createdProfiles;
            UpdatedProfiles = updatedProfiles;
            UpdatedProfileInfos = updatedProfileInfos;
            DeleteProfileIds = deleteProfileIds;
        }
    }
}
