/*
 * Holds three exclusion flags for navigation points, with value equality so two filters with the
 * same flags compare equal and hash alike.
 */
using System;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snf
{
    public class NavigationValidationFilter : IEquatable<NavigationValidationFilter>
    {
        public Boolean ExcludeValidPoints { get; set; }

        public Boolean ExcludeInvalidPoints { get; set; }

        public Boolean ExcludeNotValidatedPoints { get; set; }

        public Boolean Equals(NavigationValidationFilter other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            return ExcludeValidPoints.Equals(other.ExcludeValidPoints) && 
                ExcludeInvalidPoints.Equals(other.ExcludeInvalidPoints) && 
                ExcludeNotValidatedPoints.Equals(other.ExcludeNotValidatedPoints);
        }

        public override Boolean Equals(Object obj)
        {
            // Any object that is not a NavigationValidationFilter becomes null, and the typed
            // Equals then returns false.
            return Equals(obj as NavigationValidationFilter);
        }

        public override Int32 GetHashCode()
        {
            // Each flag's hash (false is 0, true is 1) is folded in with multiplier 397. For
            // example, flags (true, false, true) give ((1*397)^0)*397 ^ 1 = 157609 ^ 1 = 157608.
            return ((((ExcludeValidPoints.GetHashCode() * 397) ^ ExcludeInvalidPoints.GetHashCode()) * 397) ^ ExcludeNotValidatedPoints.GetHashCode());
        }
    }
}
