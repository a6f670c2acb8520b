/*
 * Event payload naming a unit, a time range and an optional customization for a track request.
 */
using System;
using Scout.Infrastructure;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Tracks
{
    public class TrackRequestEventArgs : EventArgs
    {
        public DateTimeRange Period { get; set; }
        public UnitViewModel Unit { get; set; }
        public TrackCustomizationInfo Customization { get; set; }
    }
}
