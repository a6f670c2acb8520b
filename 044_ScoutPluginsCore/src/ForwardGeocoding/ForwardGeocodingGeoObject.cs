/*
 * Immutable holder for a geo object's kind byte, its list of points and an optional outer area.
 * The forward-geocoding reader and writer carry it in exactly that order. The location list is
 * stored as passed, not copied.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.ForwardGeocoding
{
    public class ForwardGeocodingGeoObject
    {
        public readonly ForwardGeocodingGeoObjectType Type;
        public readonly IReadOnlyList<Location> Locations;
        public readonly Area? OuterArea;

        public ForwardGeocodingGeoObject(ForwardGeocodingGeoObjectType type, IReadOnlyList<Location> locations, Area? outerArea)
        {
            Type = type;
            Locations = locations;
            OuterArea = outerArea;
        }
    }
}
