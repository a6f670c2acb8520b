/*
 * Quick period choices; with no explicit values, Today is 0 and Custom is 7.
 */
namespace Scout.Plugins.Core.Client.DateHelpers
{
    public enum QuickPeriodType
    {
        Today,
        Yesterday,
        WeekCurrent,
        WeekPrevious,
        MonthCurrent,
        MonthPrevious,
        Day,
        Custom
    }
}
