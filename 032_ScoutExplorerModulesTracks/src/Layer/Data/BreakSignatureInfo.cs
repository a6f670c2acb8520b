/*
 * Carries the precomputed layout of one break label: its geographic location and screen point,
 * title and duration texts with their fonts, an optional panel image, and begin and end date and
 * time strings with their fonts and margins.
 */
using System.Windows;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;

namespace Scout.Explorer.Modules.Tracks.Layer.Data
{
    public class BreakSignatureInfo
    {
        public Location Location;
        public Point Point;
        public Thickness TitleDurationMargin;
        public FontInfo TitleFont;
        public string TitleText;
        public FontInfo DurationFont;
        public string DurationText;
        public ImageInfo? Panel;
        public Thickness PanelMargin;
        public Thickness DateTimeMargin;
        public FontInfo DateFont;
        public FontInfo TimeFont;
        public string DateBeginText;
        public string TimeBeginText;
        public string DateEndText;
        public string TimeEndText;
        public double SpaceBetweenDatePartsWidth;
    }
}
