/*
 * Event data pairing a map view area with an optional callback action, which stays null when the
 * constructor receives none.
 */
using System;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Map.Client.Map
{
    public class MapViewAreaEventArgs : EventArgs
    {
        public Area ViewArea { get; set; }
        public Action Callback { get; set; }

        public MapViewAreaEventArgs(Area viewArea, Action callback = null)
        {
            ViewArea = viewArea;
            Callback = callback;
        }
    }
}
