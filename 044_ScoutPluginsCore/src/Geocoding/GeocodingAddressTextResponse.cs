/*
 * Result of a single address-text lookup, with no structured address: a success flag, an error
 * text and the address text, all fixed at construction.
 */
namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddressTextResponse
    {
        public GeocodingAddressTextResponse(
            bool isSuccessfull, 
            string errorText, 
            string addressText)
        {
            IsSuccessfull = isSuccessfull;
            ErrorText = errorText;
            AddressText = addressText;
        }

        public string AddressText { get; private set; }

        public bool IsSuccessfull { get; private set; }

        public string ErrorText { get; private set; }
    }
}
