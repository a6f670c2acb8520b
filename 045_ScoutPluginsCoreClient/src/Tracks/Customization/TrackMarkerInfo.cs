/*
 * Plain data for one text marker on a track: the time it marks, its text, and its text, border and
 * background colors. No values are checked.
 */
using System;
using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Tracks.Customization
{
    public class TrackMarkerInfo
    {
        public DateTime Timestamp
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        public Color TextColor
        {
            get;
            set;
        }

        public Color BorderColor
        {
            get;
            set;
        }

        public Color BackgroundColor
        {
            get;
            set;
        }
    }
}
