/*
 * Immutable search request pairing search text with a preferred area; on the wire the area is
 * written first, then the text.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.ForwardGeocoding
{
    public class ForwardGeocodingRequest
    {
        public readonly Area PreferredArea;
        public readonly string SearchText;

        public ForwardGeocodingRequest(Area preferredArea, string searchText)
        {
            PreferredArea = preferredArea;
            SearchText = searchText;
        }
    }
}
