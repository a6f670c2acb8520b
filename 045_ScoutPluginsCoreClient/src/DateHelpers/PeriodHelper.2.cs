/*
 * Maps quick-period types to localized captions and back, and computes the date range each named
 * period covers relative to DateTimeHelper.Now. Captions round-trip through the Resources strings,
 * and an unknown caption falls back to Custom. GetExistingPeiods hands out range factories so
 * ranges are computed when invoked, and GetPeriodType names a range by recomputing each period and
 * comparing. Named ranges end at 23:59:59 of their last day.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Client.Properties;

namespace Scout.Plugins.Core.Client.DateHelpers
{
    public static class PeriodHelper
    {
        public static string GetPeriodCaptionByType(this QuickPeriodType periodType)
        {
            switch (periodType)
            {
                case QuickPeriodType.Today:
                    return Resources.PeriodTitle_Today;
                case QuickPeriodType.Yesterday:
                    return Resources.PeriodTitle_Yesterday;
                case QuickPeriodType.WeekCurrent:
                    return Resources.PeriodTitle_Week_Current;
                case QuickPeriodType.WeekPrevious:
                    return Resources.PeriodTitle_Week_Previous;
                case QuickPeriodType.MonthCurrent:
                    return Resources.PeriodTitle_Month_Current;
                case QuickPeriodType.MonthPrevious:
                    return Resources.PeriodTitle_Month_Previous;
                case QuickPeriodType.Day:
                    return Resources.PeriodTitle_Day;
                case QuickPeriodType.Custom:
                    return Resources.PeriodTitle_Custom;
                default:
                    // An enum value with no resource caption falls back to its name, which
                    // GetPeriodTypeByCaption then maps to Custom.
                    return periodType.ToString();
            }
        }

        public static QuickPeriodType GetPeriodTypeByCaption(string periodCaption)
        {
            if (periodCaption == Resources.PeriodTitle_Today)
            {
                return QuickPeriodType.Today;
            }

            if (periodCaption == Resources.PeriodTitle_Yesterday)
            {
                return QuickPeriodType.Yesterday;
            }

            if (periodCaption == Resources.PeriodTitle_Week_Current)
            {
                return QuickPeriodType.WeekCurrent;
            }

            if (periodCaption == Resources.PeriodTitle_Week_Previous)
            {
                return QuickPeriodType.WeekPrevious;
            }

            if (periodCaption == Resources.PeriodTitle_Month_Current)
            {
                return QuickPeriodType.MonthCurrent;
            }

            if (periodCaption == Resources.PeriodTitle_Month_Previous)
            {
                return QuickPeriodType.MonthPrevious;
            }

            if (periodCaption == Resources.PeriodTitle_Day)
            {
                return QuickPeriodType.Day;
            }

            if (periodCaption == Resources.PeriodTitle_Custom)
            {
                return QuickPeriodType.Custom;
            }

            // Any unmatched caption, including null, becomes Custom.
            return QuickPeriodType.Custom;

        }
        /// <summary>
        /// Day and Custom map to null because they have no fixed range; callers must check before
        /// invoking the factory.
        /// </summary>
        public static Dictionary<QuickPeriodType, Func<DateTimeRange>> GetExistingPeiods()
        {
            return new Dictionary<QuickPeriodType, Func<DateTimeRange>>
            {
                { QuickPeriodType.Today, GetTodayPeriod},
                { QuickPeriodType.Yesterday, GetYesterdayPeriod},
                { QuickPeriodType.WeekCurrent, GetCurrentWeekPeriod},
                { QuickPeriodType.WeekPrevious, GetPreviousWeekPeriod},
                { QuickPeriodType.MonthCurrent, GetCurrentMonthPeriod},
                { QuickPeriodType.MonthPrevious, GetPreviousMonthPeriod},
                { QuickPeriodType.Day, null },
                { QuickPeriodType.Custom, null }
            };
        }

        /// <summary>
        /// Candidates are recomputed from the current time on each call; returns null when none
        /// matches, so Day and Custom ranges get no caption.
        /// </summary>
        public static string GetPeriodType(DateTimeRange range)
        {
            if (range == GetTodayPeriod())
            {
                return Resources.PeriodTitle_Today;
            }

            if (range == GetYesterdayPeriod())
            {
                return Resources.PeriodTitle_Yesterday;
            }

            if (range == GetCurrentWeekPeriod())
            {
                return Resources.PeriodTitle_Week_Current;
            }

            if (range == GetPreviousWeekPeriod())
            {
                return Resources.PeriodTitle_Week_Previous;
            }

            if (range == GetCurrentMonthPeriod())
            {
                return Resources.PeriodTitle_Month_Current;
            }

            if (range == GetPreviousMonthPeriod())
            {
                return Resources.PeriodTitle_Month_Previous;
            }

            return null;
        }

        private static DateTimeRange GetTodayPeriod()
        {
            var today = DateTimeHelper.Now;
            var startDate = new DateTime(today.Year, today.Month, today.Day, 0, 0, 0);
            // On a Wednesday at 15:00 the range is Wednesday 00:00:00 to 23:59:59.
            var finishDate = new DateTime(today.Year, today.Month, today.Day, 23, 59, 59);

            return new DateTimeRange(startDate, finishDate);
        }

        private static DateTimeRange GetYesterdayPeriod()
        {
            var yesterday = DateTimeHelper.Now;
            // The day is shifted after building, so on the first of a month AddDays lands on the
            // last day of the previous month.
            var startDate = new DateTime(yesterday.Year, yesterday.Month, yesterday.Day, 0, 0, 0).AddDays(-1);
            var finishDate = new DateTime(yesterday.Year, yesterday.Month, yesterday.Day, 23, 59, 59).AddDays(-1);

            return new DateTimeRange(startDate, finishDate);
        }

        private static DateTimeRange GetCurrentWeekPeriod()
        {
            var today = DateTimeHelper.Now.Date;
            // Weeks start on Monday; DayOfWeek counts Sunday as 0, so Sunday is mapped to six days
            // back. A Wednesday is 3, so d is 2 and the week starts on Monday 00:00:00.
            var d = (int)today.DayOfWeek - 1;
            if (d == -1)
            {
                d = 6;
            }

            var startWeek = today.AddDays(-d);

            //ensure that finish date is less than date of Today + 1
            var finishWeek = new DateTime(today.Year, today.Month, today.Day, 23, 59, 59);

            return new DateTimeRange(startWeek, finishWeek);
        }

        private static DateTimeRange GetPreviousWeekPeriod()
        {
            var currentWeek = DateTimeHelper.Now.Date;

            // d is the offset to this week's Monday: a Wednesday gives 1 - 3 = -2. Sunday gives 1,
            // which would point to the next Monday, so it is replaced by -6.
            var d = 1 - (int) currentWeek.DayOfWeek;
            if (d == 1)
            {
                d = -6;
            }

            // One second before this week's Monday is last Sunday 23:59:59; going back seven days
            // and adding a second gives last Monday 00:00:00.
            var endDate = currentWeek.AddDays(d).AddSeconds(-1);
            return new DateTimeRange(endDate.AddDays(-7).AddSeconds(1),
                endDate);
        }

        private static DateTimeRange GetCurrentMonthPeriod()
        {
            var now = DateTimeHelper.Now.Date;
            // Starts on the first of the month at midnight and, like the current week, ends at the
            // end of today.
            var startMonth = new DateTime(now.Year, now.Month, 1);

            //ensure that month finish date is strictly less than date of Now + 1
            var finishMonth = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);

            return new DateTimeRange(startMonth, finishMonth);
        }

        private static DateTimeRange GetPreviousMonthPeriod()
        {
            var now = DateTimeHelper.Now.Date;

            // AddMonths carries the year, so in January this is the first of December of the
            // previous year.
            var previous = new DateTime(now.Year, now.Month, 1).AddMonths(-1);
            // One second before the first of the current month, so the range follows the previous
            // month's length: in March it ends on the last day of February at 23:59:59.
            var end = previous.AddMonths(1).AddSeconds(-1);

            return new DateTimeRange(previous, end);
        }
    }
}
