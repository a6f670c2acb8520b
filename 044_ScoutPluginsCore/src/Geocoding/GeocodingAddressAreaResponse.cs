/*
 * Result of a single address-area lookup: a success flag, an error text, the matched
 * GeocodingAddressArea and an address text, all fixed at construction. The constructor's address
 * parameter fills AddressArea.
 */
namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddressAreaResponse
    {
        public GeocodingAddressAreaResponse(
            bool isSuccessful,
            string errorText,
            GeocodingAddressArea address,
            string addressText)
        {
            IsSuccessfull = isSuccessful;
            ErrorText = errorText;
            AddressArea = address;
            AddressText = addressText;
        }

        public GeocodingAddressArea AddressArea { get; private set; }

        public string AddressText { get; private set; }

        public bool IsSuccessfull { get; private set; }

        public string ErrorText { get; private set; }
    }
}
