namespace Scout.Plugins.Core.SafeDriving.Defaults
{
    /// <summary>
    /// Default coefficient and weight pairs for each scored behaviour. Duration metrics are
    /// percentages, counts are per 100 km or per hour. Scoring weights range from 1 to 4, so speed
    /// defiance gets the most weight.
    /// </summary>
    public static class SdSafetyProfileScoringSettingsDefault
    {
        /// <summary>
        /// Allowed speed defiance costs 2 penalty points per unit where critical defiance costs 5,
        /// so a critical breach hurts more than twice as much at the same weight.
        /// </summary>
        public static readonly SdSafetyProfileScoringSettingsDefaultItem AllowedSpeedDefianceDurationPercent = new SdSafetyProfileScoringSettingsDefaultItem(
            2, // Penalty Point Coefficient
            4  // Scoring weight
            );

        public static readonly SdSafetyProfileScoringSettingsDefaultItem CriticalSpeedDefianceDurationPercent = new SdSafetyProfileScoringSettingsDefaultItem(
            5, // Penalty Point Coefficient
            4  // Scoring weight
            );

        /// <summary>
        /// Acceleration, braking and left and right turns are counted per 100 km. A unit of
        /// distance change therefore rescales every one of these results.
        /// </summary>
        public static readonly SdSafetyProfileScoringSettingsDefaultItem AccelerationDefianceCountPer100Km = new SdSafetyProfileScoringSettingsDefaultItem(
            4, // Penalty Point Coefficient
            3  // Scoring weight
            );

        public static readonly SdSafetyProfileScoringSettingsDefaultItem BrakingDefianceCountPer100Km = new SdSafetyProfileScoringSettingsDefaultItem(
            3, // Penalty Point Coefficient
            2  // Scoring weight
            );

        public static readonly SdSafetyProfileScoringSettingsDefaultItem TurningLeftDefianceCountPer100Km = new SdSafetyProfileScoringSettingsDefaultItem(
            2, // Penalty Point Coefficient
            2  // Scoring weight
            );

        public static readonly SdSafetyProfileScoringSettingsDefaultItem TurningRightDefianceCountPer100Km = new SdSafetyProfileScoringSettingsDefaultItem(
            1, // Penalty Point Coefficient
            1  // Scoring weight
            );

        public static readonly SdSafetyProfileScoringSettingsDefaultItem SeatBeltDefianceDurationPercent = new SdSafetyProfileScoringSettingsDefaultItem(
            2, // Penalty Point Coefficient
            1  // Scoring weight
            );

        public static readonly SdSafetyProfileScoringSettingsDefaultItem BeamsDefianceDurationPercent = new SdSafetyProfileScoringSettingsDefaultItem(
            2, // Penalty Point Coefficient
            1  // Scoring weight
            );

        /// <summary>
        /// Only this metric is normalised per hour of engine time rather than per distance.
        /// </summary>
        public static readonly SdSafetyProfileScoringSettingsDefaultItem MotorRotationDefianceCountPerHour = new SdSafetyProfileScoringSettingsDefaultItem(
            1, // Penalty Point Coefficient
            1  // Scoring weight
            );
    }
}
