/*
 * Carries the values for updating an existing safety profile, identified by its integer id,
 * together with its name, out-of-geofence text and five settings objects, all supplied at once
 * through the constructor.
 */
using System;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles
{
    public class SdSafetyProfileUpdateRequest
    {
        /// <summary>
        /// Private setters mean these values can only change inside this class, so once built,
        /// callers see a fixed set.
        /// </summary>
        public Int32 Id { get; private set; }
        public String Name { get; private set; }
        public String OutsideGeofenceText { get; private set; }
        public SdSafetyProfileSpeedLimitDto SpeedDefaultLimit { get; private set; }
        public SdSafetyProfileFilterSettingsDto FilterSettings { get; private set; }
        public SdSafetyProfileScoringSettingsDto ScoringSettings { get; private set; }
        public SdSafetyProfileScoreValidationSettingsDto ScoreValidationSettings { get; private set; }
        public SdSafetyProfileScoreRangeSettingsDto ScoreRangeSettings { get; private set; }

        /// <summary>
        /// Stores every argument as given with no checks, so null strings or settings objects pass
        /// through unchanged.
        /// </summary>
        public SdSafetyProfileUpdateRequest(Int32 id, string name, string outsideGeofenceText, SdSafetyProfileSpeedLimitDto speedDefaultLimit, SdSafetyProfileFilterSettingsDto filterSettings, SdSafetyProfileScoringSettingsDto scoringSettings, SdSafetyProfileScoreValidationSettingsDto scoreValidationSettings, SdSafetyProfileScoreRangeSettingsDto scoreRangeSettings)
        {
            Id = id;
            Name = name;
            OutsideGeofenceText = outsideGeofenceText;
            SpeedDefaultLimit = speedDefaultLimit;
            FilterSettings = filterSettings;
            ScoringSettings = scoringSettings;
            ScoreValidationSettings = scoreValidationSettings;
            ScoreRangeSettings = scoreRangeSettings;
        }
    }
}
