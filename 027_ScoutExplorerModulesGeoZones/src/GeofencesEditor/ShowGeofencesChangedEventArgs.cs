using System;

namespace Scout.Explorer.Modules.GeoZones.GeofencesEditor
{
    /// <summary>
    /// Whether the geofences are now to be shown on the map.
    /// </summary>
    public class ShowGeofencesChangedEventArgs : EventArgs
    {
        public ShowGeofencesChangedEventArgs(bool isGeofencesVisible)
        {
            IsGeofencesVisible = isGeofencesVisible;
        }

        public bool IsGeofencesVisible { get; }
    }
}
