/*
 * Bundles one batch of safety-profile edits: profiles to create, profiles to update, and ids of
 * profiles to delete. The constructor stores all three lists as given, with no null checks or
 * copying, and the private setters keep them fixed afterwards.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles
{
    using System.Collections.Generic;

    public class SdSafetyProfileChangesetRequest
    {
        public IReadOnlyList<SdSafetyProfileCreateRequest> CreatedProfiles { get; private set; }

        public IReadOnlyList<SdSafetyProfileUpdateRequest> UpdatedProfiles { get; private set; }

        /// <summary>
        /// Deletions are identified by id alone, and repeated ids stay in the list exactly as
        /// passed.
        /// </summary>
        public IReadOnlyList<int> DeleteProfileIds { get; private set; }

        public SdSafetyProfileChangesetRequest(
            IReadOnlyList<SdSafetyProfileCreateRequest> createdProfiles,
            IReadOnlyList<SdSafetyProfileUpdateRequest> updatedProfiles,
            IReadOnlyList<int> deleteProfileIds)
        {
            this.CreatedProfiles = createdProfiles;
            this.UpdatedProfiles = updatedProfiles;
            this.DeleteProfileIds = deleteProfileIds;
        }
    }
}
