/*
 * Holds a safety profile's two score thresholds, MinSatisfactoryScore and MinGoodScore, plus a
 * Default built from SdSafetyProfileScoreRangeSettingsDefault.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles
{
    using SafeDriving.Defaults;

    public class SdSafetyProfileScoreRangeSettingsDto
    {
        public int MinSatisfactoryScore { get; private set; }

        public int MinGoodScore { get; private set; }

        /// <summary>
        /// No relation between the two thresholds is checked here; both ints are stored exactly as
        /// passed.
        /// </summary>
        public SdSafetyProfileScoreRangeSettingsDto(int minSatisfactoryScore, int minGoodScore)
        {
            this.MinSatisfactoryScore = minSatisfactoryScore;
            this.MinGoodScore = minGoodScore;
        }

        public static readonly SdSafetyProfileScoreRangeSettingsDto Default =
            new SdSafetyProfileScoreRangeSettingsDto(
                SdSafetyProfileScoreRangeSettingsDefault.MinSatisfactoryScore,
                SdSafetyProfileScoreRangeSettingsDefault.MinGoodScore);
    }
}
