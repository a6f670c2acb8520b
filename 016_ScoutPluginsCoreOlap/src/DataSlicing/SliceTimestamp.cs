/*
 * Identifies a one-hour UTC slice by its count of hours from tick zero, and keeps the matching
 * Range for time conversions. Equality, ordering, hashing and the hour arithmetic use only Hour,
 * so two timestamps with the same Hour act as the same key. The offset operators work with
 * SliceTimeOffset: subtracting a slice from a DateTime gives the milliseconds since Range.Begin,
 * and adding that offset back to the slice restores the instant.
 */
using System;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Olap.DataSlicing
{
	public struct SliceTimestamp : IEquatable<SliceTimestamp>, IComparable
	{
		/// <summary>
		/// This is tick zero with Utc kind. Hour counts whole hours from here, so ranges built from
		/// an hour number are UTC.
		/// </summary>
		private static readonly DateTime UtcZero = new DateTime(0, DateTimeKind.Utc);

		public readonly DateTimeRange Range;
		public readonly int Hour;

		public SliceTimestamp(DateTime timestampUtc)
			: this()
		{
			var beginDateTimeUtc = new DateTime(timestampUtc.Year, timestampUtc.Month, timestampUtc.Day, timestampUtc.Hour, 0, 0, DateTimeKind.Utc);
			DateTime endDateTimeUtc;

			// An instant exactly on an hour closes the previous slice: 10:00:00.000 gets the range
			// 09:00 to 10:00, while 10:00:00.001 gets 10:00 to 11:00.
			if (beginDateTimeUtc == timestampUtc)
				beginDateTimeUtc = DateTime.MinValue.AddHours(1) < beginDateTimeUtc ? beginDateTimeUtc.AddHours(-1) : DateTime.MinValue;

			endDateTimeUtc = DateTime.MaxValue.AddHours(-1) > beginDateTimeUtc ? beginDateTimeUtc.AddHours(1) : DateTime.MaxValue;

			Range = new DateTimeRange(beginDateTimeUtc, endDateTimeUtc);
			// Begin is always on a whole hour, so TotalHours is exact; a begin at 05:00 on the
			// second day of year 1 gives Hour 29.
			Hour = (int)(beginDateTimeUtc - UtcZero).TotalHours;
		}

		public SliceTimestamp(int hour)
		{
			Hour = hour;
			var begin = UtcZero + TimeSpan.FromHours(hour);
			Range = new DateTimeRange(begin, begin.AddHours(1));
		}

		public static bool operator ==(SliceTimestamp timestamp1, SliceTimestamp timestamp2)
		{
			return timestamp1.Hour == timestamp2.Hour;
		}

		public static bool operator !=(SliceTimestamp timestamp1, SliceTimestamp timestamp2)
		{
			return timestamp1.Hour != timestamp2.Hour;
		}

		public static bool operator >(SliceTimestamp timestamp1, SliceTimestamp timestamp2)
		{
			return timestamp1.Hour > timestamp2.Hour;
		}

		public static bool operator <(SliceTimestamp timestamp1, SliceTimestamp timestamp2)
		{
			return timestamp1.Hour < timestamp2.Hour;
		}

		public static bool operator >=(SliceTimestamp timestamp1, SliceTimestamp timestamp2)
		{
			return timestamp1.Hour >= timestamp2.Hour;
		}

		public static bool operator <=(SliceTimestamp timestamp1, SliceTimestamp timestamp2)
		{
			return timestamp1.Hour <= timestamp2.Hour;
		}

		public static SliceTimestamp operator +(SliceTimestamp timestamp, int hours)
		{
			return new SliceTimestamp(timestamp.Hour + hours);
		}

		public static SliceTimestamp operator -(SliceTimestamp timestamp, int hours)
		{
			return new SliceTimestamp(timestamp.Hour - hours);
		}

		public static int operator -(SliceTimestamp timestamp1, SliceTimestamp timestamp2)
		{
			return timestamp1.Hour - timestamp2.Hour;
		}

		/// <summary>
		/// For the 10:00:00.000 instant, whose slice begins at 09:00, this gives 3,600,000 ms, and
		/// adding that offset to the slice gives the instant back.
		/// </summary>
		public static SliceTimeOffset operator -(DateTime timestamp, SliceTimestamp sliceTimestamp)
		{
			return new SliceTimeOffset(timestamp - sliceTimestamp.Range.Begin);
		}

		public static DateTime operator +(SliceTimestamp timestamp, SliceTimeOffset offset)
		{
			return timestamp.Range.Begin.AddMilliseconds(offset.TotalMilliseconds);
		}

		public static SliceTimestamp operator ++(SliceTimestamp timestamp)
		{
			return new SliceTimestamp(timestamp.Hour + 1);
		}

		public static SliceTimestamp operator --(SliceTimestamp timestamp)
		{
			return new SliceTimestamp(timestamp.Hour - 1);
		}

		public bool Equals(SliceTimestamp other)
		{
			return Hour == other.Hour;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is SliceTimestamp && Equals((SliceTimestamp)obj);
		}

		public override int GetHashCode()
		{
			return Hour.GetHashCode();
		}

		public int CompareTo(object obj)
		{
			// A null or any other type sorts before this timestamp.
			if (!(obj is SliceTimestamp))
				return 1;

			var that = (SliceTimestamp)obj;

			return Hour.CompareTo(that.Hour);
		}

		public override string ToString()
		{
			// Shows the begin's day, month, year and hour, then only the end hour.
			return $"{Range.Begin.ToString("dd.MM.yyyy HH")}-{Range.End.ToString("HH")}";
		}
	}
}
