/*
 * Non-generic collection of GeoPoint items that adds a typed indexer, Add and Clear on top of
 * ICollection.
 */
using System.Collections;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public interface IGeoPointCollection : IEnumerable, ICollection
    {
        GeoPoint this[int index] { get; set; }

        void Add(GeoPoint pGeoPoint);

        void Clear();
    }
}
