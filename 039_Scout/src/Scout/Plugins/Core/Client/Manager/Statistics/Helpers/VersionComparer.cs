using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Helpers
{
    /// <summary>
    /// Version comparer
    /// </summary>
    public class VersionComparer : IComparer<string>
    {
        private readonly bool _isEmptyStringLess;

        /// <summary>
        /// The natural comparer holds no state, so one static instance serves every comparer.
        /// </summary>
        private readonly static NaturalStringComparer _comparer;

        /// <summary>
        /// Initializes static data
        /// </summary>
        static VersionComparer()
        {
            _comparer = new NaturalStringComparer();
        }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VersionComparer() : this(isEmptyStringLess: true)
        {

        }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="isEmptyStringLess">Is empty string less</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VersionComparer(bool isEmptyStringLess)
        {
            this._isEmptyStringLess = isEmptyStringLess;
        }

        /// <summary>
        /// Initializes a new instance for the versions of terminals, where an empty version (firmware
        /// that could not be read) is less than every version, or, with terminalsMode off, for a list
        /// of versions, which puts an empty one last. A null terminalsMode counts as terminals
        /// mode.
        /// </summary>
        /// <param name="terminalsMode">Terminals mode</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VersionComparer(bool? terminalsMode) : this(isEmptyStringLess: terminalsMode != false)
        {

        }

        /// <summary>Compares two strings and returns a value that indicates whether one is less than, equal to, or greater than the other.</summary>
        /// <returns>A signed integer that indicates the relative values of <paramref name="x" /> and <paramref name="y" />, as shown in the following table.Value Meaning Less than zero<paramref name="x" /> is less than <paramref name="y" />.Zero<paramref name="x" /> equals <paramref name="y" />.Greater than zero<paramref name="x" /> is greater than <paramref name="y" />.</returns>
        /// <param name="x">The first string to compare.</param>
        /// <param name="y">The second string to compare.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(string x, string y)
        {
            // Equal references or equal text, including two nulls, compare as equal before the
            // empty-string rules apply.
            if (x == y)
            {
                return 0;
            }

            // An empty version sorts first by default, or last when isEmptyStringLess is false;
            // the two branches mirror each other to keep the order consistent.
            if (x == string.Empty)
            {
                return this._isEmptyStringLess ? -1 : 1;
            }

            if (y == string.Empty)
            {
                return this._isEmptyStringLess ? 1 : -1;
            }


            var xs = x.Split('.');
            var ys = y.Split('.');

            // Parts are compared pairwise in natural order, so "1.10" sorts after "1.9"; Zip stops
            // at the shorter list.
            foreach (var v in xs.Zip(ys, (s, s1) => new { X = s, Y = s1 }))
            {
                var r = _comparer.Compare(v.X, v.Y);

                if (r != 0)
                {
                    return r;
                }
            }

            // When all shared parts match, the version with more parts is greater, so "1.2" sorts
            // before "1.2.0".
            return xs.Length.CompareTo(ys.Length);
        }
    }
}
