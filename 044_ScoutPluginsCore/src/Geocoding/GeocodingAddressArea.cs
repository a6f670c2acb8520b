/*
 * Pairs a geocoded address with an Area. Both are set once in the constructor and cannot be
 * replaced from outside.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddressArea
    {
        public GeocodingAddressArea(GeocodingAddress address, Area area)
        {
            Area = area;
            Address = address;
        }      

        public Area Area { get; private set; }

        public GeocodingAddress Address { get; private set; }
    }
}
