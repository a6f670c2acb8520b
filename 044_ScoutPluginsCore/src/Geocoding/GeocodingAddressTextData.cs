/*
 * One item of a mass text lookup: the queried Location and the address text found for it, both set
 * only at construction.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddressTextData
    {
        public GeocodingAddressTextData(
            Location location,
            string addressText)
        {
            Location = location;
            AddressText = addressText;
        }

        public Location Location { get; private set; }

        public string AddressText { get; private set; }
    }
}
