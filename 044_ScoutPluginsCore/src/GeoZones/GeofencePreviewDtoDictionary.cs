/*
 * Wraps geofence previews grouped by an int key, each key mapping to an array of
 * GeofencePreviewDto; the dictionary is stored as passed.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Scout.Plugins.Core.GeoZones
{
    [UsedImplicitly]
    public sealed class GeofencePreviewDtoDictionary
    {
        public GeofencePreviewDtoDictionary(IDictionary<int, GeofencePreviewDto[]> geofencePreviewsByGroups)
        {
            GeofencePreviewsByGroups = geofencePreviewsByGroups;
        }
        public IDictionary<int, GeofencePreviewDto[]> GeofencePreviewsByGroups { get; private set; }
    }
}
