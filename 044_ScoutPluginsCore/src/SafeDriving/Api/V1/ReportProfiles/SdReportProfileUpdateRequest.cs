/*
 * Carries the same fields as the create request, plus the Id of the profile being changed.
 * SafetyProfileId is a plain int here, although SdReportProfileDto holds it as nullable.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles
{
	public class SdReportProfileUpdateRequest
	{
		public int Id { get; private set; }

		public string Name { get; private set; }

		public int SafetyProfileId { get; private set; }

		public IReadOnlyList<SdReportProfileSpeedSettingsDto> SpeedProfiles { get; private set; }

		public SdResultSortOrder ResultSortOrder { get; private set; }

		public SdReportProfileUpdateRequest(int id, string name, int safetyProfileId,
			IReadOnlyList<SdReportProfileSpeedSettingsDto> speedProfiles, SdResultSortOrder resultSortOrder)
		{
			Id = id;
			Name = name;
			SafetyProfileId = safetyProfileId;
			SpeedProfiles = speedProfiles;
			ResultSortOrder = resultSortOrder;
		}
	}
}
