/*
 * Describes one existing safety profile: its Id, Name and PositionRole, OutsideGeofenceText, and
 * the same five settings groups a create request carries. All values are set once in the
 * constructor and exposed read-only, and the settings objects are held as references to the
 * instances passed in.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles
{
    using Scopes;

    public class SdSafetyProfileDto
    {
        public int Id { get; private set; }

        public string Name { get; private set; }

        public PositionRole PositionRole { get; private set; }

        public string OutsideGeofenceText { get; private set; }

        public SdSafetyProfileSpeedLimitDto SpeedDefaultLimit { get; private set; }

        public SdSafetyProfileFilterSettingsDto FilterSettings { get; private set; }

        public SdSafetyProfileScoringSettingsDto ScoringSettings { get; private set; }

        public SdSafetyProfileScoreValidationSettingsDto ScoreValidationSettings { get; private set; }
        
        public SdSafetyProfileScoreRangeSettingsDto ScoreRangeSettings { get; private set; }

        /// <summary>
        /// The parameter outsideGeofenceTexts fills OutsideGeofenceText. Id and positionRole are
        /// the two values a create request lacks, so building this DTO from one means supplying
        /// exactly those two besides the copied settings.
        /// </summary>
        public SdSafetyProfileDto(
            int id,
            string name,
            PositionRole positionRole,
            string outsideGeofenceTexts,
            SdSafetyProfileSpeedLimitDto speedDefaultLimit,
            SdSafetyProfileFilterSettingsDto filterSettings,
            SdSafetyProfileScoringSettingsDto scoringSettings,
            SdSafetyProfileScoreValidationSettingsDto scoreValidationSettings,
            SdSafetyProfileScoreRangeSettingsDto scoreRangeSettings)
        {
            this.Id = id;
            this.Name = name;
            this.PositionRole = positionRole;
            this.OutsideGeofenceText = outsideGeofenceTexts;
            this.SpeedDefaultLimit = speedDefaultLimit;
            this.FilterSettings = filterSettings;
            this.ScoringSettings = scoringSettings;
            this.ScoreValidationSettings = scoreValidationSettings;
            this.ScoreRangeSettings = scoreRangeSettings;
        }
    }
}
