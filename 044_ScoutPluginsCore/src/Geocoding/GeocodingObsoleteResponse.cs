/*
 * Legacy response holding only a plain address string, built by the handler's GetLocationAddress
 * path.
 */
using System;

namespace Scout.Plugins.Core.Geocoding
{
    [Obsolete]
    public class GeocodingObsoleteResponse
    {
        public GeocodingObsoleteResponse(string address)
        {
            Address = address;
        }
        

        public string Address { get; set; }
    }
}
