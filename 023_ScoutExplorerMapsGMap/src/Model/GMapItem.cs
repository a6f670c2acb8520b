/*
 * Wraps a map registration record as a map item exposing its provider id and name; equality and
 * hashing depend only on that id, so two items with the same provider id compare equal.
 */
using System;
using Scout.Explorer.Maps.GMap.Registration;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Maps.GMap.Model
{
    public class GMapItem : IMapItem, IEquatable<GMapItem>
    {
        private readonly MapRegistrationInfo _info;

        public GMapItem(MapRegistrationInfo info)
        {
            _info = info;
        }

        public Guid Id => _info.MapProviderId;

        public string Name => _info.GetName();

        public override bool Equals(object other)
        {
            return Equals(other as GMapItem);
        }

        public bool Equals(GMapItem other)
        {
            // A null argument makes the null-conditional result null rather than true, so it
            // returns false. Non-GMapItem objects reach here as null through the cast above.
            return other?.Id.Equals(Id) == true;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
