/*
 * Contract for editing one GeofenceViewModel: draw it, clear it, end editing or close, with a
 * Finished event carrying GeofenceEventArgs.
 */
using System;
using Scout.Explorer.Modules.GeoZones.GeofencesController;

namespace Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor
{
    public interface IGeoZoneEditor
    {
        GeofenceViewModel Geofence { get; }

        void Close();

        event EventHandler<GeofenceEventArgs> Finished;

        void Clear();

        void Draw();

        void EndEdit();
    }
}
