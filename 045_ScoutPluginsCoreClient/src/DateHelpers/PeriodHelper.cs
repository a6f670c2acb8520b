/*
 * Maps quick period presets to localized captions and back, and computes their date ranges from
 * DateTimeHelper.Now, so the presets follow the user's time zone. Weeks start on Monday, and each
 * computed range ends at 23:59:59 of its last day. GetPeriodType recognises a range by comparing
 * it with freshly computed presets, so the same range can match on one day and not on the next.
 */
using System;
using System.Collections.Generic;

using Scout.Infrastructure;
using P = Scout.Plugins.Core.Client.Properties;

namespace Scout.Plugins.Core.Client.DateHelpers
{
	public static class PeriodHelper
	{
		public static string GetPeriodCaptionByType(this QuickPeriodType periodType)
		{
			switch (periodType)
			{
				case QuickPeriodType.Today:
					return P.Resources.PeriodTitle_Today;

				case QuickPeriodType.Yesterday:
					return P.Resources.PeriodTitle_Yesterday;

				case QuickPeriodType.Day:
					return P.Resources.PeriodTitle_Day;

				case QuickPeriodType.WeekCurrent:
					return P.Resources.PeriodTitle_Week_Current;

				case QuickPeriodType.WeekPrevious:
					return P.Resources.PeriodTitle_Week_Previous;

				case QuickPeriodType.MonthCurrent:
					return P.Resources.PeriodTitle_Month_Current;

				case QuickPeriodType.MonthPrevious:
					return P.Resources.PeriodTitle_Month_Previous;

				case QuickPeriodType.Custom:
					return P.Resources.PeriodTitle_Custom;

			}

			// Enum values without a case here fall back to their enum name.
			return periodType.ToString();
		}

		public static QuickPeriodType GetPeriodTypeByCaption(string periodCaption)
		{
			if (periodCaption == P.Resources.PeriodTitle_Today)
			{
				return QuickPeriodType.Today;
			}
			else if (periodCaption == P.Resources.PeriodTitle_Yesterday)
			{
				return QuickPeriodType.Yesterday;
			}
			else if (periodCaption == P.Resources.PeriodTitle_Week_Current)
			{
				return QuickPeriodType.WeekCurrent;
			}
			else if (periodCaption == P.Resources.PeriodTitle_Week_Previous)
			{
				return QuickPeriodType.WeekPrevious;
			}
			else if (periodCaption == P.Resources.PeriodTitle_Month_Current)
			{
				return QuickPeriodType.MonthCurrent;
			}
			else if (periodCaption == P.Resources.PeriodTitle_Month_Previous)
			{
				return QuickPeriodType.MonthPrevious;
			}
			else if (periodCaption == P.Resources.PeriodTitle_Day)
			{
				return QuickPeriodType.Day;
			}
			else if (periodCaption == P.Resources.PeriodTitle_Custom)
			{
				return QuickPeriodType.Custom;
			}

			// Unknown or null captions fall back to Custom, the same result as the Custom caption
			// itself.
			return QuickPeriodType.Custom;
		}

		/// <summary>
		/// Builds a new dictionary on each call; Day and Custom map to null because they have no
		/// computed range, so callers must check before invoking.
		/// </summary>
		public static Dictionary<QuickPeriodType, Func<DateTimeRange>> GetExistingPeiods()
		{
			var result = new Dictionary<QuickPeriodType, Func<DateTimeRange>>
			{
				    { QuickPeriodType.Today, GetTodayPeriod },
				    { QuickPeriodType.Yesterday, GetYesterdayPeriod },
				    { QuickPeriodType.WeekCurrent, GetCurrentWeekPeriod },
				    { QuickPeriodType.WeekPrevious, GetPreviousWeekPeriod },
				    { QuickPeriodType.MonthCurrent, GetCurrentMonthPeriod },
				    { QuickPeriodType.MonthPrevious, GetPreviousMonthPeriod },
				    { QuickPeriodType.Day, null },
				    { QuickPeriodType.Custom, null }
			};
			return result;
		}

		/// <summary>
		/// Order matters: on a Monday the current week equals today, and on the first of a month
		/// the current month equals today, and both resolve to the Today caption because it is
		/// checked first. Day and Custom captions are never returned; any other range gives null.
		/// </summary>
		public static string GetPeriodType(DateTimeRange range)
		{
			if (range == GetTodayPeriod())
			{
				return P.Resources.PeriodTitle_Today;
			}

			if (range == GetYesterdayPeriod())
			{
				return P.Resources.PeriodTitle_Yesterday;
			}

			if (range == GetCurrentWeekPeriod())
			{
				return P.Resources.PeriodTitle_Week_Current;
			}

			if (range == GetPreviousWeekPeriod())
			{
				return P.Resources.PeriodTitle_Week_Previous;
			}

			if (range == GetCurrentMonthPeriod())
			{
				return P.Resources.PeriodTitle_Month_Current;
			}

			if (range == GetPreviousMonthPeriod())
			{
				return P.Resources.PeriodTitle_Month_Previous;
			}

			return null;
		}

		private static DateTimeRange GetTodayPeriod()
		{
			DateTime time = DateTimeHelper.Now;
			DateTime begin = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);
			DateTime end = new DateTime(time.Year, time.Month, time.Day, 23, 59, 59);

			var result = new DateTimeRange(begin, end);
			return result;
		}

		private static DateTimeRange GetYesterdayPeriod()
		{
			DateTime time = DateTimeHelper.Now;
			DateTime begin = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0).AddDays(-1);
			DateTime end = new DateTime(time.Year, time.Month, time.Day, 23, 59, 59).AddDays(-1);

			var result = new DateTimeRange(begin, end);
			return result;
		}

		private static DateTimeRange GetCurrentWeekPeriod()
		{
			DateTime now = DateTimeHelper.Now.Date;
			// Shifts DayOfWeek so Monday is 0 and Sunday, numbered 0 by .NET, becomes 6; on a
			// Wednesday the offset is 2, so the range starts on Monday at midnight.
			int currentDayOfWeek = (int)now.DayOfWeek - 1;
			if (currentDayOfWeek == -1)
			{
				currentDayOfWeek = 6;
			}

			DateTime begin = now.AddDays(-currentDayOfWeek);
			DateTime end = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);

			var result = new DateTimeRange(begin, end);
			return result;
		}

		private static DateTimeRange GetPreviousWeekPeriod()
		{
			DateTime now = DateTimeHelper.Now.Date;
			// Days back to this week's Monday: -2 on a Wednesday, 0 on a Monday, -6 on a Sunday.
			int diff = 1 - (int)now.DayOfWeek;
			if (now.DayOfWeek == DayOfWeek.Sunday)
			{
				diff = -6;
			}

			// One second before this Monday is last Sunday 23:59:59; seven days back plus one
			// second is the previous Monday 00:00:00.
			DateTime end = now.AddDays(diff).AddSeconds(-1);
			DateTime begin = end.AddDays(-7).AddSeconds(1);
			var result = new DateTimeRange(begin, end);
			return result;
		}

		private static DateTimeRange GetCurrentMonthPeriod()
		{
			DateTime time = DateTimeHelper.Now.Date;
			DateTime begin = new DateTime(time.Year, time.Month, 1);
			// Ends today at 23:59:59, not at the end of the month.
			DateTime end = new DateTime(time.Year, time.Month, time.Day, 23, 59, 59);

			var result = new DateTimeRange(begin, end);
			return result;
		}

		private static DateTimeRange GetPreviousMonthPeriod()
		{
			DateTime now = DateTimeHelper.Now.Date;
			// AddMonths crosses the year boundary, so in January begin is the first of the
			// previous December; end is one second before the current month starts.
			DateTime begin = new DateTime(now.Year, now.Month, 1).AddMonths(-1);
			DateTime end = begin.AddMonths(1).AddSeconds(-1);
			var result = new DateTimeRange(begin, end);
			return result;
		}
	}
}
