/*
 * Closed range of hourly slice timestamps with both ends included, compared by their hour numbers.
 * Count is End minus Begin plus one, so equal ends give 1 and an End before Begin gives zero or
 * less.
 */
using System;

namespace Scout.Plugins.Core.Olap.DataSlicing
{
	public struct SliceTimestampRange : IEquatable<SliceTimestampRange>
	{
		public readonly SliceTimestamp Begin;
		public readonly SliceTimestamp End;

		public int Count => End.Hour - Begin.Hour + 1;

		public SliceTimestampRange(SliceTimestamp begin, SliceTimestamp end)
		{
			Begin = begin;
			End = end;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is SliceTimestampRange && Equals((SliceTimestampRange)obj);
		}

		public bool Equals(SliceTimestampRange other)
		{
			return Begin.Equals(other.Begin) && End.Equals(other.End);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Scaling Begin by 397 keeps swapped ranges apart: hours (3, 5) hash to 1186,
				// while (5, 3) hash to 1986.
				return (Begin.GetHashCode() * 397) ^ End.GetHashCode();
			}
		}

		public static bool operator ==(SliceTimestampRange left, SliceTimestampRange right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(SliceTimestampRange left, SliceTimestampRange right)
		{
			return !left.Equals(right);
		}

		public override string ToString()
		{
			return $"{Begin} --> {End}";
		}
	}
}
