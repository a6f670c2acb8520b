/*
 * Event arguments that carry one track view model to event handlers.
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
