/*
 * Carries one item of a mass address-area result: the queried Location, the matched address and
 * area, and a separate address text. All three are set once at construction.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddressAreaData
    {
        public GeocodingAddressAreaData(
            Location location,
            GeocodingAddressArea addressArea,
            string addressText)
        {
            Location = location;
            AddressArea = addressArea;
            AddressText = addressText;
        }

        public Location Location { get; private set; }

        public GeocodingAddressArea AddressArea { get; private set; }

        public string AddressText { get; private set; }
    }
}
