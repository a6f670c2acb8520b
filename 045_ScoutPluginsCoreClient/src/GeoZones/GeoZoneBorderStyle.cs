/*
 * Describes a geozone outline as a thickness, an optional color and an optional dash pattern. The
 * dash pattern is kept both as a float array and as a WPF DoubleCollection, and the constructor
 * builds both once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace Scout.Plugins.Core.Client.GeoZones
{
    public class GeoZoneBorderStyle
    {
        public GeoZoneBorderStyle(int thickness, Color color, IEnumerable<float> dashArray = null)
        {
            Thickness = thickness;
            Color = color;
            StrokeDashArray = null;
            // Without a dash array both dash properties stay null, so IsDashed is false and the
            // stroke is solid.
            if (dashArray == null)
            {
                return;
            }

            StrokeDashArray = dashArray.ToArray();
            StrokeDashCollection = new DoubleCollection();
            foreach (float value in StrokeDashArray)
            {
                StrokeDashCollection.Add(value);
            }
        }

        public static GeoZoneBorderStyle Default
        {
            // Each read returns a fresh instance with thickness 2 and black at alpha 100 of 255,
            // with no dashes.
            get { return new GeoZoneBorderStyle(2, System.Windows.Media.Color.FromArgb(100, 0, 0, 0)); }
        }

        public int Thickness { get; set; }

        public Color? Color { get; private set; }

        public Brush Brush
        {
            // Each read builds a new brush, and a null Color gives no brush.
            get { return Color == null ? null : new SolidColorBrush(Color.Value); }
        }

        public float[] StrokeDashArray { get; private set; }

        public DoubleCollection StrokeDashCollection { get; private set; }

        public bool IsDashed
        {
            // An empty dash array counts as solid, even though StrokeDashCollection is then an
            // empty, non-null collection.
            get { return StrokeDashArray != null && StrokeDashArray.Length > 0; }
        }
    }
}
