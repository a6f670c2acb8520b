/*
 * Holds optional display settings for a track: a nullable default color, marker descriptions and
 * chart descriptions, all settable without checks.
 */
using System.Windows.Media;
using Scout.Plugins.Core.Charts;

namespace Scout.Plugins.Core.Client.Tracks.Customization
{
    public class TrackCustomizationInfo
    {
        public Color? DefaultColor
        {
            get;
            set;
        }

        public TrackMarkerInfo[] Markers
        {
            get;
            set;
        }

        public ChartInfo[] Charts
        {
            get;
            set;
        }
    }   
}
