/*
 * Returns a list of report profiles together with a success flag, optional error text and whether
 * more profiles may be added. errorText defaults to null, so a caller that succeeds can leave it
 * out.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles
{
	public class SdReportProfileCollectionResponse
	{
		public bool CanAddProfiles { get; private set; }

		public IReadOnlyList<SdReportProfileDto> Profiles { get; private set; }

		public bool IsSuccess { get; private set; }

		public string ErrorText { get; private set; }

		public SdReportProfileCollectionResponse(bool canAddProfiles, bool isSuccess, IReadOnlyList<SdReportProfileDto> profiles,
			string errorText = null)
		{
			CanAddProfiles = canAddProfiles;
			IsSuccess = isSuccess;
			Profiles = profiles;
			ErrorText = errorText;
		}
	}
}
