/*
 * Holds one metric's penalty point coefficient. Because it is a struct, a default instance has a
 * coefficient of zero.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles
{
	public struct SdReportProfileScoringSettingsItemDto
	{
		public int PenaltyPointCoefficient { get; private set; }
		
		public SdReportProfileScoringSettingsItemDto(int penaltyPointCoefficient) : this()
		{
			PenaltyPointCoefficient = penaltyPointCoefficient;
		}
	}
}
