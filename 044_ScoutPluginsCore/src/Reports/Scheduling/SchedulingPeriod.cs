/*
 * Schedule repetition kinds: Never, OneTime, Daily, Weekly, Monthly and their Ex forms.
 */
namespace Scout.Plugins.Core.Reports.Scheduling
{
    public enum SchedulingPeriod : byte
    {
        Unknown = 0,
        Never,
        OneTime,
        Daily,
        Weekly,
        Monthly,
        DailyEx,
        WeeklyEx,
        MonthlyEx
    }
}
