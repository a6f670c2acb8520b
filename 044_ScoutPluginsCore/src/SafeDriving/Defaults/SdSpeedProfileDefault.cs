/*
 * Default speed-profile limits: 60 km/h allowed and 90 km/h critical.
 */
namespace Scout.Plugins.Core.SafeDriving.Defaults
{
    public static class SdSpeedProfileDefault
    {
        public static double AllowedSpeedKmh = 60;
        public static readonly double CriticalSpeedKmh = 90;
    }
}
