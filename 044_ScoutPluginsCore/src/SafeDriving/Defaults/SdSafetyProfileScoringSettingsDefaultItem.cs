/*
 * Pairs a default penalty point coefficient with a scoring weight, as
 * SdSafetyProfileScoringSettingsDefault uses; for example, the turning-right default is 1 and 1.
 */
namespace Scout.Plugins.Core.SafeDriving.Defaults
{
    public struct SdSafetyProfileScoringSettingsDefaultItem
    {
        public int PenatlyPointCoefficient { get; private set; }
        public int ScoringWeight { get; private set; }

        public SdSafetyProfileScoringSettingsDefaultItem(int penaltyPointCoefficient, int scoringWeight)
            : this()
        {
            PenatlyPointCoefficient = penaltyPointCoefficient;
            ScoringWeight = scoringWeight;
        }
    }
}
