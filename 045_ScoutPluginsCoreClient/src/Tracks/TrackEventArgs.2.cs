/*
 * Event payload carrying one TrackViewModel, stored by the constructor and replaceable later.
 */
using System;

namespace Scout.Plugins.Core.Client.Tracks
{
    public class TrackEventArgs : EventArgs
    {
        public TrackViewModel Track { get; set; }

        public TrackEventArgs(TrackViewModel track)
        {
            Track = track;
        }
    }
}
