/*
 * Holds two exclusion flags for track periods, with value equality over both flags.
 */
using System;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snf
{
    public class TrackPeriodsFilter : IEquatable<TrackPeriodsFilter>
    {
        public Boolean ExcludeRecoilPoints { get; set; }

        public Boolean ExcludeNotMovePoints { get; set; }

        public Boolean Equals(TrackPeriodsFilter other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            var isEqual = ExcludeRecoilPoints.Equals(other.ExcludeRecoilPoints) &&
                          ExcludeNotMovePoints.Equals(other.ExcludeNotMovePoints);

            return isEqual;
        }

        public override Boolean Equals(Object obj)
        {
            return Equals(obj as TrackPeriodsFilter);
        }

        public override Int32 GetHashCode()
        {
            // `*` binds tighter than `^`, so this is (Recoil*397) ^ NotMove. For example, both
            // flags true give 397 ^ 1 = 396.
            return ExcludeRecoilPoints.GetHashCode() * 397 ^ ExcludeNotMovePoints.GetHashCode();
        }
    }
}
