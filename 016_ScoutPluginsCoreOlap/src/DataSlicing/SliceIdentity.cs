/*
 * Names a slice by target id, dimension id and hourly timestamp. Two identities are equal only
 * when all three match, and the timestamp is compared by its hour number alone. The hash XORs the
 * same three parts, so equal identities hash alike.
 */
using System;

namespace Scout.Plugins.Core.Olap.DataSlicing
{
	public struct SliceIdentity : IEquatable<SliceIdentity>
	{
		public readonly Guid TargetId;
		public readonly Guid DimensionId;
		public readonly SliceTimestamp Timestamp;

		public SliceIdentity(Guid targetId, Guid dimensionId, SliceTimestamp timestamp)
			: this()
		{
			TargetId = targetId;
			DimensionId = dimensionId;
			Timestamp = timestamp;
		}

		public bool Equals(SliceIdentity other)
		{
			return
				TargetId.Equals(other.TargetId) &&
				DimensionId.Equals(other.DimensionId) &&
				Timestamp.Equals(other.Timestamp);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is SliceIdentity && Equals((SliceIdentity)obj);
		}

		public override int GetHashCode()
		{
			return TargetId.GetHashCode() ^ DimensionId.GetHashCode() ^ Timestamp.GetHashCode();
		}
	}
}
