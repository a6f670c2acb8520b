/*
 * Describes a report profile to be created: its name, the safety profile id it refers to, one
 * settings entry per speed profile, and the result sort order. Unlike the update request, it has
 * no Id.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles
{
	public class SdReportProfileCreateRequest
	{
		public string Name { get; private set; }

		public int SafetyProfileId { get; private set; }

		public IReadOnlyList<SdReportProfileSpeedSettingsDto> SpeedProfiles { get; private set; }

		public SdResultSortOrder ResultSortOrder { get; private set; }
		
		public SdReportProfileCreateRequest(string name, int safetyProfileId, IReadOnlyList<SdReportProfileSpeedSettingsDto> speedProfiles, SdResultSortOrder resultSortOrder)
		{
			Name = name;
			SafetyProfileId = safetyProfileId;
			SpeedProfiles = speedProfiles;
			ResultSortOrder = resultSortOrder;
		}
	}
}
