/*
 * Input of single lookups: one Location to geocode, which can be replaced after construction.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingRequest
    {
        public GeocodingRequest(Location location)
        {
            Location = location;
        }

        public Location Location { get; set; }
    }
}
