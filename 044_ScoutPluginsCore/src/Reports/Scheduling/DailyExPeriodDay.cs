/*
 * Day choice, Previous or Today, stored in a byte; Unknown is zero.
 */
namespace Scout.Plugins.Core.Reports.Scheduling
{
    public enum DailyExPeriodDay : byte
    {
        Unknown = 0,
        Previous,
        Today
    }
}
