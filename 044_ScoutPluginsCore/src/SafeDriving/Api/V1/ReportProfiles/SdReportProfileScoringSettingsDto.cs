/*
 * Holds optional scoring values for nine driving metrics and serves as the CustomScoringSettings
 * of a SdReportProfileSpeedSettingsDto. Each metric is a nullable struct, so any metric can be
 * left without a value while the others are set.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles
{
	public class SdReportProfileScoringSettingsDto
	{
		/// <summary>
		/// Each metric keeps only a penalty coefficient. The safety profile scoring items written
		/// by SdSafetyProfilesWriter carry both a coefficient and a scoring weight.
		/// </summary>
		public SdReportProfileScoringSettingsItemDto? AllowedSpeedDefianceDurationPercent { get; private set; }

		public SdReportProfileScoringSettingsItemDto? CriticalSpeedDefianceDurationPercent { get; private set; }

		public SdReportProfileScoringSettingsItemDto? AccelerationDefianceCountPer100Km { get; private set; }

		public SdReportProfileScoringSettingsItemDto? BrakingDefianceCountPer100Km { get; private set; }

		public SdReportProfileScoringSettingsItemDto? TurningLeftDefianceCountPer100Km { get; private set; }

		public SdReportProfileScoringSettingsItemDto? TurningRightDefianceCountPer100Km { get; private set; }

		public SdReportProfileScoringSettingsItemDto? SeatBeltDefianceDurationPercent { get; private set; }

		public SdReportProfileScoringSettingsItemDto? BeamsDefianceDurationPercent { get; private set; }

		public SdReportProfileScoringSettingsItemDto? MotorRotationDefianceCountPerHour { get; private set; }
		
		/// <summary>
		/// All nine parameters share one type and are bound by position, so two swapped arguments
		/// still compile. The assignments below follow the same order as the properties.
		/// </summary>
		public SdReportProfileScoringSettingsDto(
			SdReportProfileScoringSettingsItemDto? allowedSpeedDefianceDurationPercent,
			SdReportProfileScoringSettingsItemDto? criticalSpeedDefianceDurationPercent,
			SdReportProfileScoringSettingsItemDto? accelerationDefianceCountPer100Km,
			SdReportProfileScoringSettingsItemDto? brakingDefianceCountPer100Km,
			SdReportProfileScoringSettingsItemDto? turningLeftDefainceCountPer100Km,
			SdReportProfileScoringSettingsItemDto? turningRightDefianceCountPer100Km,
			SdReportProfileScoringSettingsItemDto? seatBeltDefianceDurationPercent,
			SdReportProfileScoringSettingsItemDto? beamsDefianceDurationPercent,
			SdReportProfileScoringSettingsItemDto? motorRotationDefianceCountPerHour)
		{
			AllowedSpeedDefianceDurationPercent = allowedSpeedDefianceDurationPercent;
			CriticalSpeedDefianceDurationPercent = criticalSpeedDefianceDurationPercent;
			AccelerationDefianceCountPer100Km = accelerationDefianceCountPer100Km;
			BrakingDefianceCountPer100Km = brakingDefianceCountPer100Km;
			TurningLeftDefianceCountPer100Km = turningLeftDefainceCountPer100Km;
			TurningRightDefianceCountPer100Km = turningRightDefianceCountPer100Km;
			SeatBeltDefianceDurationPercent = seatBeltDefianceDurationPercent;
			BeamsDefianceDurationPercent = beamsDefianceDurationPercent;
			MotorRotationDefianceCountPerHour = motorRotationDefianceCountPerHour;
		}
	}
}
