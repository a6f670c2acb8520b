/*
 * Holds the settings for a new safety profile: a name, OutsideGeofenceText, a default speed limit,
 * and filter, scoring, score-validation and score-range settings. It has no Id or PositionRole,
 * unlike SdSafetyProfileDto, which carries the same settings groups for an existing profile.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles
{
    public class SdSafetyProfileCreateRequest
    {
        public string Name { get; private set; }

        public string OutsideGeofenceText { get; private set; }

        public SdSafetyProfileSpeedLimitDto SpeedDefaultLimit { get; private set; }

        public SdSafetyProfileFilterSettingsDto FilterSettings { get; private set; }

        public SdSafetyProfileScoringSettingsDto ScoringSettings { get; private set; }

        public SdSafetyProfileScoreValidationSettingsDto ScoreValidationSettings { get; private set; }
        
        public SdSafetyProfileScoreRangeSettingsDto ScoreRangeSettings { get; private set; }

        /// <summary>
        /// Every argument is stored unchanged and null is not replaced, so a caller wanting stock
        /// values passes the Default instance of each settings DTO itself, for example
        /// SdSafetyProfileSpeedLimitDto.Default.
        /// </summary>
        public SdSafetyProfileCreateRequest(
            string name,
            string outsideGeofenceText,
            SdSafetyProfileSpeedLimitDto speedDefaultLimit,
            SdSafetyProfileFilterSettingsDto filterSettings,
            SdSafetyProfileScoringSettingsDto scoringSettings,
            SdSafetyProfileScoreValidationSettingsDto scoreValidationSettings,
            SdSafetyProfileScoreRangeSettingsDto scoreRangeSettings)
        {
            this.Name = name;
            this.OutsideGeofenceText = outsideGeofenceText;
            this.SpeedDefaultLimit = speedDefaultLimit;
            this.FilterSettings = filterSettings;
            this.ScoringSettings = scoringSettings;
            this.ScoreValidationSettings = scoreValidationSettings;
            this.ScoreRangeSettings = scoreRangeSettings;
        }
    }
}
