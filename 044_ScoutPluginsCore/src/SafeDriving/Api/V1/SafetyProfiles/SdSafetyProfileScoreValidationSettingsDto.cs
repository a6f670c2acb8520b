/*
 * Describes score validation for a safety profile: a master switch plus five items, each pairing
 * its own enable flag with a limit value, one minimum mileage in km and four maximum defiance
 * counts per 100 km. A shared Default is assembled from
 * SdSafetyProfileScoreValidationSettingsDefault by copying each default item into an item DTO
 * through ConvertDefault. The item type is a struct, so items are copied by value wherever they
 * are assigned or returned.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles
{
    using SafeDriving.Defaults;

    public class SdSafetyProfileScoreValidationSettingsDto
    {
        /// <summary>
        /// Stored apart from each item's own IsEnabled; this class does not combine the master flag
        /// with the item flags.
        /// </summary>
        public bool IsScoreValidationEnabled { get; private set; }

        public SdSafetyProfileScoreValidationSettingsItemDto MinMileageKm { get; private set; }

        public SdSafetyProfileScoreValidationSettingsItemDto MaxAccelerationDefianceCountPer100Km { get; private set; }

        public SdSafetyProfileScoreValidationSettingsItemDto MaxBrakingDefianceCountPer100Km { get; private set; }

        public SdSafetyProfileScoreValidationSettingsItemDto MaxTurningLeftDefianceCountPer100Km { get; private set; }
        
        public SdSafetyProfileScoreValidationSettingsItemDto MaxTurningRightDefianceCountPer100Km { get; private set; }

        public SdSafetyProfileScoreValidationSettingsDto(
            bool isScoreValidationEnabled,
            SdSafetyProfileScoreValidationSettingsItemDto minMileageKm,
            SdSafetyProfileScoreValidationSettingsItemDto maxAccelerationDefianceCountPer100Km,
            SdSafetyProfileScoreValidationSettingsItemDto maxBrakingDefianceCountPer100Km,
            SdSafetyProfileScoreValidationSettingsItemDto maxTurningLeftDefianceCountPer100Km,
            SdSafetyProfileScoreValidationSettingsItemDto maxTurningRightDefianceCountPer100Km)
        {
            this.IsScoreValidationEnabled = isScoreValidationEnabled;
            this.MinMileageKm = minMileageKm;
            this.MaxAccelerationDefianceCountPer100Km = maxAccelerationDefianceCountPer100Km;
            this.MaxBrakingDefianceCountPer100Km = maxBrakingDefianceCountPer100Km;
            this.MaxTurningLeftDefianceCountPer100Km = maxTurningLeftDefianceCountPer100Km;
            this.MaxTurningRightDefianceCountPer100Km = maxTurningRightDefianceCountPer100Km;
        }

        /// <summary>
        /// Copies IsEnabled and ValidationLimitValue one to one from a defaults item into the API
        /// item struct.
        /// </summary>
        private static SdSafetyProfileScoreValidationSettingsItemDto ConvertDefault(
            SdSafetyProfileScoreValidationSettingsDefaultItem defaultItem)
        {
            return new SdSafetyProfileScoreValidationSettingsItemDto(
                isEnabled: defaultItem.IsEnabled,
                validationLimitValue: defaultItem.ValidationLimitValue);
        }

        /// <summary>
        /// Static initializers run in textual order, but Default only calls the static method
        /// ConvertDefault and reads other types' members, so its place after the constructor does
        /// not matter.
        /// </summary>
        public static readonly SdSafetyProfileScoreValidationSettingsDto Default =
            new SdSafetyProfileScoreValidationSettingsDto(
                SdSafetyProfileScoreValidationSettingsDefault.IsScoreValidationEnabled,
                ConvertDefault(SdSafetyProfileScoreValidationSettingsDefault.MinMileageKm),
                ConvertDefault(SdSafetyProfileScoreValidationSettingsDefault.MaxAccelerationDefianceCountPer100Km),
                ConvertDefault(SdSafetyProfileScoreValidationSettingsDefault.MaxBrakingDefianceCountPer100Km),
                ConvertDefault(SdSafetyProfileScoreValidationSettingsDefault.MaxTurningLeftDefianceCountPer100Km),
                ConvertDefault(SdSafetyProfileScoreValidationSettingsDefault.MaxTurningRightDefianceCountPer100Km));
    }

    /// <summary>
    /// An unset item, default(SdSafetyProfileScoreValidationSettingsItemDto), reads as IsEnabled
    /// false with ValidationLimitValue 0.0.
    /// </summary>
    public struct SdSafetyProfileScoreValidationSettingsItemDto
    {
        public bool IsEnabled { get; private set; }

        public double ValidationLimitValue { get; private set; }

        /// <summary>
        /// Chaining to this() zero-initializes the struct first, so the auto-property setters may
        /// be called inside the constructor.
        /// </summary>
        public SdSafetyProfileScoreValidationSettingsItemDto(bool isEnabled, double validationLimitValue)
            : this()
        {
            this.IsEnabled = isEnabled;
            this.ValidationLimitValue = validationLimitValue;
        }
    }
}
