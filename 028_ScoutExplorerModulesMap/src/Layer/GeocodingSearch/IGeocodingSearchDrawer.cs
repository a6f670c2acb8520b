/*
 * Draws forward-geocoding results and location markers, returning opaque handles that are later
 * used to erase them.
 */
namespace Scout.Explorer.Modules.Map.Layer.GeocodingSearch
{
    using Scout.Infrastructure.Geo;
    using Scout.Plugins.Core.ForwardGeocoding;

    internal interface IGeocodingSearchDrawer
    {
        object DrawGeoObject(ForwardGeocodingGeoObject geoObject);

        object DrawMarker(Location location);

        /// <summary>
        /// Takes a handle returned by either draw method.
        /// </summary>
        void Erase(object drawnObject);
    }
}
