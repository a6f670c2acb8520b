/*
 * Default safety-profile speed limits: 90 km/h allowed and 110 km/h critical.
 */
namespace Scout.Plugins.Core.SafeDriving.Defaults
{
    public static class SdSafetyProfileSpeedLimitDefault
    {
        public static readonly double AllowedSpeedKmh = 90;
        public static readonly double CriticalSpeedKmh = 110;
    }
}
