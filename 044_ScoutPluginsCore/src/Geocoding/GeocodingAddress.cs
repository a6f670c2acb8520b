/*
 * Holds one geocoded address. Its text and type are fixed at construction, and its Distance
 * defaults to 0 and can still be set afterwards.
 */
using System;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingAddress
    {
        public GeocodingAddress(GeocodingAddressType type, string address, double distance = 0)
        {
            AddressText = address;
            Type = type;
            Distance = distance;
        }

        public string AddressText { get; private set; }

        public GeocodingAddressType Type { get; private set; }

        public double Distance { get; set; }
    }
}
