/*
 * An address-area result that also carries the street shape, as a Street-type GeozoneArea built
 * from the given locations with Thickness set to 150.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.GeoZones;

namespace Scout.Plugins.Core.Geocoding
{
    public class GeocodingStreetItem : GeocodingAddressArea
    {
        public GeocodingStreetItem(GeocodingAddress address, Area area, List<Location> locations)
            : base(address, area)
        {
            // A null locations list is rejected before the geozone is built.
            if (locations == null)
                throw new ArgumentException("locations");

            StreetGeozone = new GeozoneArea(GeozoneType.Street);
            StreetGeozone.Locations = locations.ToArray();
            StreetGeozone.Thickness = 150;
        }

        public GeozoneArea StreetGeozone { get; set; }
    }
}
