/*
 * Pairs a time with a palette index; the default is DateTime.MinValue with index 0, and only the
 * constructors set the index.
 */
using System;

namespace Scout.Plugins.Core.Client.Tracks {
    public class TrackColoringInfo {
        public TrackColoringInfo() : this(DateTime.MinValue, 0) {}

        public TrackColoringInfo(DateTime changeColorTime, int colorIndex) {
            ChangeColorTime = changeColorTime;
            ColorIndex = colorIndex;
        }

        public DateTime ChangeColorTime { get; set; }
        public int ColorIndex { get; private set; }
    }
}
