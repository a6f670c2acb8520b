/*
 * Input of mass lookups: the array of Locations to geocode, which can be replaced through its
 * public setter.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingMassRequest
    {
        public GeocodingMassRequest(Location[] locations)
        {
            Locations = locations;
        }

        public Location[] Locations { get; set; }
    }
}
