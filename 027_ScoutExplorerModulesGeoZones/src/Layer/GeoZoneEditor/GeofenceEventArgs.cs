/*
 * Event payload that hands a single geofence view model to handlers; the geofence can also be
 * replaced after construction.
 */
namespace Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor
{
    using System;

    using GeofencesController;

    public class GeofenceEventArgs : EventArgs
    {
        public GeofenceEventArgs(GeofenceViewModel geofence)
        {
            Geofence = geofence;
        }

        public GeofenceViewModel Geofence
        {
            get;
            set;
        }
    }
}
