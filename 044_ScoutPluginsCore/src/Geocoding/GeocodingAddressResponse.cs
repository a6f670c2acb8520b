/*
 * Result of a single address lookup: a success flag, an error text, the structured
 * GeocodingAddress and an address text, all fixed at construction. The handler's legacy path reads
 * only Address.AddressText from it.
 */
namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddressResponse
    {
        public GeocodingAddressResponse(
            bool isSuccessful,
            string errorText,
            GeocodingAddress address, 
            string addressText)
        {
            IsSuccessfull = isSuccessful;
            ErrorText = errorText;
            Address = address;
            AddressText = addressText;
        }

        public GeocodingAddress Address { get; private set; }

        public string AddressText { get; private set; }

        public bool IsSuccessfull { get; private set; }

        public string ErrorText { get; private set; }
    }
}
