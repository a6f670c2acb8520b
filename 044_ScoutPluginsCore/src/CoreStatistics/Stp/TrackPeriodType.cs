/*
 * Byte codes for kinds of track periods, each fixed explicitly with Unknown at 0.
 */
namespace Scout.Plugins.Core.CoreStatistics.Stp
{
    public enum TrackPeriodType : byte
    {
        Unknown      = 0,
        Movement     = 1,
        Parking      = 2,
        Break        = 3,
        NoData       = 4,
        Voltmeter    = 5, // drawn like a break
        /// <summary>
        /// Tracking is 6 here but 0x0B in MotorPeriodType.
        /// </summary>
        Tracking     = 6,
    }
}
