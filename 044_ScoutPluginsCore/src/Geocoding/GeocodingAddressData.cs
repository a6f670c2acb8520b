/*
 * One item of a mass address result, tying the queried Location to its GeocodingAddress and an
 * address text. All three are set only through the constructor.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddressData
    {
        public GeocodingAddressData(
            Location location,
            GeocodingAddress address, 
            string addressText)
        {
            Location = location;
            Address = address;
            AddressText = addressText;
        }

        public Location Location { get; private set; }

        public GeocodingAddress Address { get; private set; }

        public string AddressText { get; private set; }
    }
}
