/*
 * Immutable record of one forward-geocoding match: nine address and classification strings, a
 * point location and a geo object. ForwardGeocodingWriter sends the strings in field order, then
 * the location, then the geo object. ForwardGeocodingReader rebuilds the record by calling this
 * constructor in the same order. Adding a field therefore means changing both serializers and this
 * argument list together.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.ForwardGeocoding
{
    public class ForwardGeocodingPlaceInfo
    {
        public readonly string Road;
        public readonly string HouseNumber;
        public readonly string Suburb;
        public readonly string City;
        public readonly string StateDistrict;
        public readonly string State;
        public readonly string Country;
        public readonly string PlaceClass;
        public readonly string Type;
        public readonly Location Location;
        public readonly ForwardGeocodingGeoObject GeoObject;

        /// <summary>
        /// Arguments are assigned unchanged; no value is checked for null or empty.
        /// </summary>
        public ForwardGeocodingPlaceInfo(string road, string houseNumber, string suburb, string city, string stateDistrict, string state, string country, string placeClass, string type, Location location, ForwardGeocodingGeoObject geoObject)
        {
            Road = road;
            HouseNumber = houseNumber;
            Suburb = suburb;
            City = city;
            StateDistrict = stateDistrict;
            State = state;
            Country = country;
            PlaceClass = placeClass;
            Type = type;
            Location = location;
            GeoObject = geoObject;
        }
    }
}
