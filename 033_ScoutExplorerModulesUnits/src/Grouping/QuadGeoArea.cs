/*
 * Stores a rectangle's four edges and, only at construction, derives a center from each axis's
 * midpoint and a radius from its height and width.
 */
namespace Scout.Explorer.Modules.Units.Grouping
{
    #region

    using System.Runtime.CompilerServices;

    using Scout.Infrastructure.Geo;

    #endregion

    public class QuadGeoArea
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QuadGeoArea(double top, double bottom, double left, double right)
        {
            this.Top = top;
            this.Right = right;
            this.Left = left;
            this.Bottom = bottom;
            this.Center = new Location((this.Bottom + this.Top) * 0.5, (this.Right + this.Left) * 0.5);
            // Half of height plus width: top 10, bottom 30, left 0, right 40 gives (20 + 40) * 0.5
            // = 30; later edge changes leave this unchanged.
            this.Radius = (this.Bottom - this.Top + (right - left)) * 0.5;
        }

        public double Bottom { get; set; }

        public Location Center { get; private set; }

        public double Left { get; set; }

        public double Radius { get; private set; }

        public double Right { get; set; }

        public double Top { get; set; }
    }
}
