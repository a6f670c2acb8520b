/*
 * Carries the geozone view model that an event concerns to its handlers.
 */
using System;

namespace Scout.Plugins.Core.Client.GeoZones
{
    public class GeoZoneEventArgs : EventArgs
    {
        public GeoZoneEventArgs(GeoZoneViewModel geoZone)
        {
            Geozone = geoZone;
        }

        public GeoZoneViewModel Geozone { get; set; }
    }
}
