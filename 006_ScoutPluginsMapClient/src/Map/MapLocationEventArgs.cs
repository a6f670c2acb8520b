/*
 * Event data pairing a geographic location with an optional callback action, which stays null when
 * the constructor receives none.
 */
using System;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Map.Client.Map
{
    public class MapLocationEventArgs : EventArgs
    {
        public Location Location { get; set; }
        public Action Callback { get; set; }

        public MapLocationEventArgs(Location location, Action callback = null)
        {
            Location = location;
            Callback = callback;
        }
    }
}
