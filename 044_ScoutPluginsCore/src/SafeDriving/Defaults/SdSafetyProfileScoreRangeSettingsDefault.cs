/*
 * Default score thresholds: a score of 70 is the lowest satisfactory one and 90 the lowest good
 * one.
 */
namespace Scout.Plugins.Core.SafeDriving.Defaults {
	public static class SdSafetyProfileScoreRangeSettingsDefault {
		public static readonly int MinSatisfactoryScore = 70;
		public static readonly int MinGoodScore = 90;
	}
}
