/*
 * Ties a report profile to one speed profile by id. customScoringSettings defaults to null, which
 * leaves CustomScoringSettings null when the argument is omitted.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles
{
	public class SdReportProfileSpeedSettingsDto
	{
		public int SpeedProfileId { get; private set; }

		public SdReportProfileScoringSettingsDto CustomScoringSettings { get; private set; }

		public SdReportProfileSpeedSettingsDto(int speedProfileId, SdReportProfileScoringSettingsDto customScoringSettings = null)
		{
			SpeedProfileId = speedProfileId;
			CustomScoringSettings = customScoringSettings;
		}
	}
}
