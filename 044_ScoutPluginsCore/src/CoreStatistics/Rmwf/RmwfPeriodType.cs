/*
 * Byte codes for period kinds with Unknown at 0. Break is 1 here but 3 in TrackPeriodType.
 */
namespace Scout.Plugins.Core.CoreStatistics.Rmwf
{
    public enum RmwfPeriodType : byte
    {
        Unknown      = 0,
        Break        = 1,
        Parking      = 2,
        Defueling    = 3,
        Movement     = 4,
        Fueling      = 5,
    }
}
