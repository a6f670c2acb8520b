/*
 * Holds an integer screen rectangle and derives a center point and a radius from it once, at
 * construction time.
 */
namespace Scout.Explorer.Modules.Units.Grouping
{
    public class QuadScreenArea
    {
        int _top, _right, _bottom, _left;
        System.Windows.Point _center;
        double _radius;

        /// <summary>
        /// Parameters come in top, bottom, left, right order. Center and Radius are set only here,
        /// so later changes to the edges leave them unchanged.
        /// </summary>
        public QuadScreenArea(int top, int bottom, int left, int right)
        {
            Top = top;
            Right = right;
            Left = left;
            Bottom = bottom;

            Center = new System.Windows.Point((Right + Left) * 0.5, (Bottom + Top) * 0.5);
            // Radius is 0.3 times the sum of height and width. For example, top 0, bottom 100,
            // left 0, right 200 gives a Radius of (100 + 200) * 0.3 = 90 and a Center of (100,
            // 50).
            Radius = ((Bottom - Top) + (Right - left)) * 0.3;
        }

        public int Top { get { return _top; } set { _top = value; } }
        public int Right { get { return _right; } set { _right = value; } }
        public int Bottom { get { return _bottom; } set { _bottom = value; } }
        public int Left { get { return _left; } set { _left = value; } }
        public System.Windows.Point Center { get { return _center; } private set { _center = value; } }
        public double Radius { get { return _radius; } private set { _radius = value; } }
    }
}
