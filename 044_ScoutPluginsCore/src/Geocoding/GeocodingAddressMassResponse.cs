/*
 * Result of a mass address lookup: a success flag, an error text and an array of
 * GeocodingAddressData, all fixed at construction. GeocodingRepositoryProxy builds one by joining
 * the results of its chunks.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddressMassResponse
    {
        public GeocodingAddressMassResponse(
            bool isSuccessfull, 
            string errorText, 
            GeocodingAddressData[] addresses)
        {
            IsSuccessfull = isSuccessfull;
            ErrorText = errorText;
            Addresses = addresses;
        }

        public GeocodingAddressData[] Addresses { get; private set; }

        public bool IsSuccessfull { get; private set; }

        public string ErrorText { get; private set; }
    }
}
