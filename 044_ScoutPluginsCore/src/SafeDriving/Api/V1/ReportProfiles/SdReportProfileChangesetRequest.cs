/*
 * Holds one batch of report profile changes: new profiles to create, existing profiles to update,
 * each identified by its own Id, and the ids of profiles to delete. The constructor stores all
 * three list references as given.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles
{
	public class SdReportProfileChangesetRequest
	{
		public IReadOnlyList<SdReportProfileCreateRequest> CreatedProfiles { get; private set; }

		public IReadOnlyList<SdReportProfileUpdateRequest> UpdatedProfiles { get; private set; }

		public IReadOnlyList<int> DeleteProfileIds { get; private set; }

		public SdReportProfileChangesetRequest(IReadOnlyList<SdReportProfileCreateRequest> createdProfiles,
			IReadOnlyList<SdReportProfileUpdateRequest> updatedProfiles,
			IReadOnlyList<int> deleteProfileIds)
		{
			CreatedProfiles = createdProfiles;
			UpdatedProfiles = updatedProfiles;
			DeleteProfileIds = deleteProfileIds;
		}
	}
}
