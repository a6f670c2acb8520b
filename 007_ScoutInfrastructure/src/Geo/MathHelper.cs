/*
 * Supplies degree and radian conversion, sine, cosine and an arccosine approximation. Sine and
 * cosine are bound once, at type initialization, either to interpolation over a lookup table of
 * sine on [0, π/2] or to Math.Sin and Math.Cos. The table path is used only when the table's cache
 * directory exists beside the assembly. SinCos folds any angle into the first quadrant and then
 * reads that one table.
 */
using System;
using System.Runtime.CompilerServices;

namespace Scout.Infrastructure.Geo
{
    public static class MathHelper
    {
        public const double PI = Math.PI;

        private static class SinCos
        {
            private static readonly double PiHalfed = 3.1415926535897931 / 2;
            /// <summary>
            /// The range is split into 100,000,000 pieces, giving 100,000,002 points stored in
            /// 10,001 subtables of at most 10,000 values each, each built on first use.
            /// </summary>
            private static readonly ApproximationLookupTable SinApproximation = new ApproximationLookupTable(0d, PiHalfed, 100000000, Math.Sin);
            public static bool IsAvailable()
            {
                return SinApproximation.IsPersistentCacheAvailable();
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private static double SinUnsigned(double a, int piHalfedShift)
            {
                // What Quadrant its in?
                var quadrant = (int)Math.Floor(a / PiHalfed);

                // Reduce a to be in [0, 90) degrees
                // a = (quadrant * 90) + (a - (quadrant * 90))
                a = a - (PiHalfed * quadrant);

                // Adding 1 for cosine uses cos(a) = sin(a + π/2). For example, with a = 2.0 the
                // quadrant is 1 and the reduced a is about 0.4292, so case 1 returns sin(1.1416),
                // about 0.909, which is sin(2.0).
                var sign = (quadrant + piHalfedShift) & 3;
                switch (sign)
                {
                    case 0:
                        return SinApproximation.For(a);
                    case 1:
                        return SinApproximation.For(PiHalfed - a);
                    case 2:
                        return -SinApproximation.For(a);
                    default:
                        return -SinApproximation.For(PiHalfed - a);
                }
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static double Sin(double a)
            {
                // Sine is odd, so a negative angle is mirrored and its result negated.
                return a < 0 ? -SinUnsigned(-a, 0) : SinUnsigned(a, 0);
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static double Cos(double a)
            {
                // Cosine is even, so only the magnitude matters.
                return SinUnsigned(Math.Abs(a), 1);
            }
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double RadiansToDegrees(double radians)
        {
            return radians * (180.0 / Math.PI);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double DegreesToRadians(double degrees)
        {
            return degrees * (Math.PI / 180.0);
        }

        /// <summary>
        /// Chosen once. The availability check only tests that the directory exists, not that every
        /// subtable file is present; a missing file is computed instead.
        /// </summary>
        private static Func<double, double> SinImpl { get; } = SinCos.IsAvailable() ? (Func<double, double>) SinCos.Sin : Math.Sin;
        private static Func<double, double> CosImpl { get; } = SinCos.IsAvailable() ? (Func<double, double>)SinCos.Cos : Math.Cos;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double Sin(double a)
        {
            return SinImpl(a);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double Cos(double a)
        {
            return CosImpl(a);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double Acos(double a)
        {
            // http://dxr.mozilla.org/mozilla-central/source/gfx/2d/Tools.h#155
            if (a < -1 || a > 1)
            {
                return double.NaN;
            }

            // A gap below double.Epsilon is, in effect, an exact match of the endpoint.
            if (Math.Abs(a - (-1)) < double.Epsilon)
            {
                return PI;
            }

            if (Math.Abs(a - 1) < double.Epsilon)
            {
                return 0;
            }

            // The polynomial times sqrt(1 − a) approximates acos on [0, 1]. Negative inputs use
            // acos(−x) = π − acos(x).
            var negate = a < 0;
            a = Math.Abs(a);
            double ret = -0.0187293;
            ret *= a;
            ret += 0.0742610;
            ret *= a;
            ret -= 0.2121144;
            ret *= a;
            ret += 1.5707288;
            ret *= Math.Sqrt(1.0d - a);

            if (!negate)
            {
                return ret;
            }

            return PI - ret;
        }
    }
}
