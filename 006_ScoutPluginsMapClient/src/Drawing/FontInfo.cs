/*
 * Bundles font family, colour, integer size and a bold flag for text.
 */
using System.Windows.Media;

namespace Scout.Plugins.Map.Client.Drawing
{
    public struct FontInfo
    {
        public FontFamily FontFamily;
        public Color FontColor;
        public int FontSize;
        public bool IsBold;
    }
}
