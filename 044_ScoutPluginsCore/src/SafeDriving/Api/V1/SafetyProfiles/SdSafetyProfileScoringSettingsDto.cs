/*
 * Describes how a safety profile scores driving through nine items, each pairing a penalty point
 * coefficient with a scoring weight. The items cover allowed and critical speed defiance duration
 * percent, acceleration, braking and left and right turning counts per 100 km, seat belt and beams
 * duration percent, and motor rotation count per hour. A shared Default is assembled from
 * SdSafetyProfileScoringSettingsDefault with one ConvertDefault call per item. Items are structs
 * of two ints, so they are copied by value.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles
{
    using Defaults;

    public class SdSafetyProfileScoringSettingsDto
    {
        public SdSafetyProfileScoringSettingsItemDto AllowedSpeedDefianceDurationPercent { get; private set; }

        public SdSafetyProfileScoringSettingsItemDto CriticalSpeedDefianceDurationPercent { get; private set; }

        public SdSafetyProfileScoringSettingsItemDto AccelerationDefianceCountPer100Km { get; private set; }

        public SdSafetyProfileScoringSettingsItemDto BrakingDefianceCountPer100Km { get; private set; }
        
        public SdSafetyProfileScoringSettingsItemDto TurningLeftDefianceCountPer100Km { get; private set; }

        public SdSafetyProfileScoringSettingsItemDto TurningRightDefianceCountPer100Km { get; private set; }

        public SdSafetyProfileScoringSettingsItemDto SeatBeltDefianceDurationPercent { get; private set; }

        public SdSafetyProfileScoringSettingsItemDto BeamsDefianceDurationPercent { get; private set; }

        public SdSafetyProfileScoringSettingsItemDto MotorRotationDefianceCountPerHour { get; private set; }

        /// <summary>
        /// Arguments map one to one onto the properties in declaration order, and
        /// turningLeftDefainceCountPer100Km fills TurningLeftDefianceCountPer100Km. All nine
        /// parameters share one type, so swapping two of them still compiles; named arguments guard
        /// against that.
        /// </summary>
        public SdSafetyProfileScoringSettingsDto(
            SdSafetyProfileScoringSettingsItemDto allowedSpeedDefianceDurationPercent,
            SdSafetyProfileScoringSettingsItemDto criticalSpeedDefianceDurationPercent,
            SdSafetyProfileScoringSettingsItemDto accelerationDefianceCountPer100Km,
            SdSafetyProfileScoringSettingsItemDto brakingDefianceCountPer100Km,
            SdSafetyProfileScoringSettingsItemDto turningLeftDefainceCountPer100Km,
            SdSafetyProfileScoringSettingsItemDto turningRightDefianceCountPer100Km,
            SdSafetyProfileScoringSettingsItemDto seatBeltDefianceDurationPercent,
            SdSafetyProfileScoringSettingsItemDto beamsDefianceDurationPercent,
            SdSafetyProfileScoringSettingsItemDto motorRotationDefianceCountPerHour)
        {
            this.AllowedSpeedDefianceDurationPercent = allowedSpeedDefianceDurationPercent;
            this.CriticalSpeedDefianceDurationPercent = criticalSpeedDefianceDurationPercent;
            this.AccelerationDefianceCountPer100Km = accelerationDefianceCountPer100Km;
            this.BrakingDefianceCountPer100Km = brakingDefianceCountPer100Km;
            this.TurningLeftDefianceCountPer100Km = turningLeftDefainceCountPer100Km;
            this.TurningRightDefianceCountPer100Km = turningRightDefianceCountPer100Km;
            this.SeatBeltDefianceDurationPercent = seatBeltDefianceDurationPercent;
            this.BeamsDefianceDurationPercent = beamsDefianceDurationPercent;
            this.MotorRotationDefianceCountPerHour = motorRotationDefianceCountPerHour;
        }

        /// <summary>
        /// Copies PenatlyPointCoefficient into PenaltyPointCoefficient and ScoringWeight into
        /// ScoringWeight for one item.
        /// </summary>
        private static SdSafetyProfileScoringSettingsItemDto ConvertDefault(
            SdSafetyProfileScoringSettingsDefaultItem defaultItem)
        {
            return new SdSafetyProfileScoringSettingsItemDto(
                penaltyPointCoefficient: defaultItem.PenatlyPointCoefficient,
                scoringWeight: defaultItem.ScoringWeight);
        }

        /// <summary>
        /// The argument order must match the constructor's parameter order because every parameter
        /// has the same type. For example, listing BrakingDefianceCountPer100Km before
        /// AccelerationDefianceCountPer100Km would swap their coefficients and weights with no
        /// error.
        /// </summary>
        public static readonly SdSafetyProfileScoringSettingsDto Default =
            new SdSafetyProfileScoringSettingsDto(
                ConvertDefault(SdSafetyProfileScoringSettingsDefault.AllowedSpeedDefianceDurationPercent), 
                ConvertDefault(SdSafetyProfileScoringSettingsDefault.CriticalSpeedDefianceDurationPercent), 
                ConvertDefault(SdSafetyProfileScoringSettingsDefault.AccelerationDefianceCountPer100Km), 
                ConvertDefault(SdSafetyProfileScoringSettingsDefault.BrakingDefianceCountPer100Km), 
                ConvertDefault(SdSafetyProfileScoringSettingsDefault.TurningLeftDefianceCountPer100Km), 
                ConvertDefault(SdSafetyProfileScoringSettingsDefault.TurningRightDefianceCountPer100Km), 
                ConvertDefault(SdSafetyProfileScoringSettingsDefault.SeatBeltDefianceDurationPercent), 
                ConvertDefault(SdSafetyProfileScoringSettingsDefault.BeamsDefianceDurationPercent), 
                ConvertDefault(SdSafetyProfileScoringSettingsDefault.MotorRotationDefianceCountPerHour));
    }

    /// <summary>
    /// An unset item, default(SdSafetyProfileScoringSettingsItemDto), has coefficient 0 and weight
    /// 0.
    /// </summary>
    public struct SdSafetyProfileScoringSettingsItemDto
    {
        public int PenaltyPointCoefficient { get; private set; }

        public int ScoringWeight { get; private set; }

        /// <summary>
        /// this() zero-initializes the struct so the property setters can run inside the
        /// constructor.
        /// </summary>
        public SdSafetyProfileScoringSettingsItemDto(
            int penaltyPointCoefficient, 
            int scoringWeight)
            : this()
        {
            this.PenaltyPointCoefficient = penaltyPointCoefficient;
            this.ScoringWeight = scoringWeight;
        }
    }
}
