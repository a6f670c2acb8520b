/*
 * Result of a mass address-text lookup. The success flag and error text are fixed at construction,
 * while the Addresses array, unlike them, has a public setter.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddressTextMassResponse
    {
        public GeocodingAddressTextMassResponse(
            bool isSuccessfull,
            string errorText,
            GeocodingAddressTextData[] addresses)
        {
            IsSuccessfull = isSuccessfull;
            ErrorText = errorText;
            Addresses = addresses;
        }

        public GeocodingAddressTextData[] Addresses { get; set; }

        public bool IsSuccessfull { get; private set; }

        public string ErrorText { get; private set; }
    }
}
