/*
 * Result of a mass address-area lookup, set once at construction. It holds a success flag, an
 * error text and an array of GeocodingAddressAreaData entries, each tying a location to its
 * address and area.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddressAreaMassResponse
    {
        public GeocodingAddressAreaMassResponse(
            bool isSuccessful,
            string errorText,
            GeocodingAddressAreaData[] addresses)
        {
            IsSuccessfull = isSuccessful;
            ErrorText = errorText;
            Addresses = addresses;
        }

        public GeocodingAddressAreaData[] Addresses { get; private set; }

        public bool IsSuccessfull { get; private set; }

        public string ErrorText { get; private set; }
    }
}
