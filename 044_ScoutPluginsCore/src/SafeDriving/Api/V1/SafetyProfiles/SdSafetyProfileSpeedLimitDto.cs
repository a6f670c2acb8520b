/*
 * Holds a profile's default speed limit pair, AllowedSpeedKmh and CriticalSpeedKmh, in km/h, with
 * a Default built from SdSafetyProfileSpeedLimitDefault.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles
{
    using Defaults;

    public class SdSafetyProfileSpeedLimitDto
    {
        public double AllowedSpeedKmh { get; private set; }

        public double CriticalSpeedKmh { get; private set; }

        /// <summary>
        /// No ordering between the allowed and critical speed is checked; both doubles are stored
        /// as given.
        /// </summary>
        public SdSafetyProfileSpeedLimitDto(double allowedSpeedKmh, double criticalSpeedKmh)
        {
            this.AllowedSpeedKmh = allowedSpeedKmh;
            this.CriticalSpeedKmh = criticalSpeedKmh;
        }

        public static readonly SdSafetyProfileSpeedLimitDto Default
            = new SdSafetyProfileSpeedLimitDto(
                SdSafetyProfileSpeedLimitDefault.AllowedSpeedKmh,
                SdSafetyProfileSpeedLimitDefault.CriticalSpeedKmh);
    }
}
