/*
 * Holds the default score-validation settings. Validation as a whole is off. Five per-check items
 * each get false as their first constructor argument plus a limit: 100 for minimum mileage in km,
 * and 50 for each per-100-km count.
 */
namespace Scout.Plugins.Core.SafeDriving.Defaults {
	public static class SdSafetyProfileScoreValidationSettingsDefault {
		public static readonly bool IsScoreValidationEnabled = false;
		public static readonly SdSafetyProfileScoreValidationSettingsDefaultItem MinMileageKm = new SdSafetyProfileScoreValidationSettingsDefaultItem(false, 100);
		/// <summary>
		/// The four maximum-count items share the limit 50, one each for acceleration, braking,
		/// left-turn and right-turn defiances per 100 km.
		/// </summary>
		public static readonly SdSafetyProfileScoreValidationSettingsDefaultItem MaxAccelerationDefianceCountPer100Km = new SdSafetyProfileScoreValidationSettingsDefaultItem(false, 50);
		public static readonly SdSafetyProfileScoreValidationSettingsDefaultItem MaxBrakingDefianceCountPer100Km = new SdSafetyProfileScoreValidationSettingsDefaultItem(false, 50);
		public static readonly SdSafetyProfileScoreValidationSettingsDefaultItem MaxTurningLeftDefianceCountPer100Km = new SdSafetyProfileScoreValidationSettingsDefaultItem(false, 50);
		public static readonly SdSafetyProfileScoreValidationSettingsDefaultItem MaxTurningRightDefianceCountPer100Km = new SdSafetyProfileScoreValidationSettingsDefaultItem(false, 50);
	}
}
