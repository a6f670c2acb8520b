/*
 * Groups what is needed to draw text at an origin: an optional border and background, a font, and
 * three separate spacing thicknesses.
 */
using System.Windows;
using System.Windows.Media;

namespace Scout.Plugins.Map.Client.Drawing
{
    public struct BorderedTextInfo
    {
        public Point Origin;
        public LineInfo? Border;
        public Color? BackgroundColor;
        public string Text;
        public FontInfo Font;
        public Thickness Margin;
        public Thickness Padding;
        public Thickness TextBlockPadding;
    }
}
