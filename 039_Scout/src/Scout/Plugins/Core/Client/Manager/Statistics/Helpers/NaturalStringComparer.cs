using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    /// <summary>
    /// Natural string comaper. "2" is lesser than "10"
    /// </summary>
    public class NaturalStringComparer : IComparer<string>
    {
        /// <summary>
        /// Initializes a new instance of this type.
        /// </summary>
        public NaturalStringComparer()
        {
        }

        /// <summary>Compares two strings and returns a value that indicates whether one is less than, equal to, or greater than the other.</summary>
        /// <returns>A signed integer that indicates the relative values of <paramref name="x" /> and <paramref name="y" />, as shown in the following table.Value Meaning Less than zero<paramref name="x" /> is less than <paramref name="y" />.Zero<paramref name="x" /> equals <paramref name="y" />.Greater than zero<paramref name="x" /> is greater than <paramref name="y" />.</returns>
        /// <param name="x">The first string to compare.</param>
        /// <param name="y">The second string to compare.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(string x, string y)
        {
            int xi, yi;

            // Numeric order applies only when both strings parse as int; one number beside text
            // falls back to ordinal order, so "2" before "10" but "2a" after "10a".
            if (!int.TryParse(x, out xi) || !int.TryParse(y, out yi))
            {

                // Ordinal comparison is culture independent, so ordering does not change with the
                // user's locale.
                return String.CompareOrdinal(x, y);
            }

            return xi.CompareTo(yi);
        }
    }
}
