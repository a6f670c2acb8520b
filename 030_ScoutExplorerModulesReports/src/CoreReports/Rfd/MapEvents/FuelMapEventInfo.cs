/*
 * Carries everything a fuel drawer needs for one marker: sign and panel images, location, and the
 * title, volume, date and time texts with their fonts and margins, all filled in by
 * FuelDrawHelper.
 */
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;
using System;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd.MapEvents
{
    public class FuelMapEventInfo
    {
        public ImageInfo? Sign;
        public ImageInfo? Panel;
        public Location Location;
        public System.Windows.Thickness TitleAndVolumeMargin;
        public FontInfo TitleFont;
        public String TitleText;
        public FontInfo VolumeFont;
        public String VolumeText;
        public System.Windows.Thickness DateAndTimeMargin;
        public FontInfo DateFont;
        public String DateText;
        public FontInfo TimeFont;
        public String TimeText;
    }
}
