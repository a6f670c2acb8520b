using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scout.Infrastructure.Configuration;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.ForwardGeocoding;

namespace Scout.Platform.External.Nominatim
{
    /// <summary>
    /// Finds places by their text through a Nominatim search service, at the address the
    /// <see cref="Configuration.NominatimSearchUrl"/> connection string gives.
    /// </summary>
    public static class NominatimGeocodingSearcher
    {
        /// <summary>
        /// Asks the service for the places matching the request's text, favouring its preferred area.
        /// A failed exchange comes back as an error response, not as an exception.
        /// </summary>
        public static ForwardGeocodingResponse FindPlaces(ForwardGeocodingRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.SearchText))
            {
                return ForwardGeocodingResponse.FromError(ForwardGeocodingErrorCode.EmptyRequestText, null);
            }

            var searchUrl = ConfigurationController.Instance.GetConnectionString(Configuration.NominatimSearchUrl);
            if (searchUrl == null)
            {
                return ForwardGeocodingResponse.FromError(ForwardGeocodingErrorCode.ConnectionFailure, "No address of the search service is set.");
            }

            string answer;
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // Nominatim turns away requests that do not name their application.
                    client.Headers[HttpRequestHeader.UserAgent] = "Scout";
                    answer = client.DownloadString(searchUrl + "?" + BuildQuery(request));
                }
            }
            catch (WebException exception)
            {
                return ForwardGeocodingResponse.FromError(GetErrorCode(exception), exception.Message);
            }

            try
            {
                return ForwardGeocodingResponse.FromResult(JArray.Parse(answer).Select(ReadPlace).ToList());
            }
            catch (Exception exception) when (exception is JsonException || exception is FormatException || exception is ArgumentException || exception is InvalidCastException)
            {
                return ForwardGeocodingResponse.FromError(ForwardGeocodingErrorCode.SerializationError, exception.Message);
            }
        }

        private static string BuildQuery(ForwardGeocodingRequest request)
        {
            var area = request.PreferredArea;
            // The preferred area goes as the view box (west, north, east, south), which ranks the
            // places inside it first without leaving out the others.
            return string.Format(CultureInfo.InvariantCulture,
                "q={0}&format=json&addressdetails=1&polygon_geojson=1&viewbox={1},{2},{3},{4}",
                Uri.EscapeDataString(request.SearchText), area.WestLongitude, area.NorthLatitude, area.EastLongitude, area.SouthLatitude);
        }

        private static ForwardGeocodingErrorCode GetErrorCode(WebException exception)
        {
            if (exception.Status == WebExceptionStatus.Timeout)
            {
                return ForwardGeocodingErrorCode.Timeout;
            }

            if (exception.Status == WebExceptionStatus.ProtocolError)
            {
                var response = exception.Response as HttpWebResponse;
                return response != null && response.StatusCode == HttpStatusCode.BadRequest
                    ? ForwardGeocodingErrorCode.BadRequest
                    : ForwardGeocodingErrorCode.UnknownError;
            }

            return ForwardGeocodingErrorCode.ConnectionFailure;
        }

        private static ForwardGeocodingPlaceInfo ReadPlace(JToken place)
        {
            var address = place["address"];
            return new ForwardGeocodingPlaceInfo(
                (string)address?["road"],
                (string)address?["house_number"],
                (string)address?["suburb"],
                (string)address?["city"],
                (string)address?["state_district"],
                (string)address?["state"],
                (string)address?["country"],
                (string)place["class"],
                (string)place["type"],
                new Location(ReadDouble(place["lat"]), ReadDouble(place["lon"])),
                ReadGeoObject(place["geojson"], place["boundingbox"]));
        }

        private static ForwardGeocodingGeoObject ReadGeoObject(JToken geoJson, JToken boundingBox)
        {
            if (geoJson == null)
            {
                return null;
            }

            var type = GetGeoObjectType((string)geoJson["type"]);
            var coordinates = geoJson["coordinates"];
            // A polygon is drawn by its outer ring; the other kinds keep all their points in order.
            if (type == ForwardGeocodingGeoObjectType.Polygon)
            {
                coordinates = coordinates?[0];
            }

            var locations = new List<Location>();
            AddLocations(coordinates, locations);

            Area? outerArea = null;
            if (boundingBox != null)
            {
                // Nominatim gives the box as south, north, west, east.
                outerArea = new Area(ReadDouble(boundingBox[1]), ReadDouble(boundingBox[2]), ReadDouble(boundingBox[0]), ReadDouble(boundingBox[3]));
            }

            return new ForwardGeocodingGeoObject(type, locations, outerArea);
        }

        private static void AddLocations(JToken coordinates, List<Location> locations)
        {
            var array = coordinates as JArray;
            if (array == null)
            {
                return;
            }

            // A GeoJSON position is [longitude, latitude]; any other array lists positions or lists.
            if (array.Count >= 2 && array[0].Type != JTokenType.Array)
            {
                locations.Add(new Location(ReadDouble(array[1]), ReadDouble(array[0])));
                return;
            }

            foreach (var item in array)
            {
                AddLocations(item, locations);
            }
        }

        private static ForwardGeocodingGeoObjectType GetGeoObjectType(string type)
        {
            switch (type)
            {
                case "Point":
                    return ForwardGeocodingGeoObjectType.Point;
                case "LineString":
                    return ForwardGeocodingGeoObjectType.Line;
                case "Polygon":
                    return ForwardGeocodingGeoObjectType.Polygon;
                case "MultiPoint":
                    return ForwardGeocodingGeoObjectType.MultiPoint;
                case "MultiLineString":
                    return ForwardGeocodingGeoObjectType.MultiLine;
                case "MultiPolygon":
                    return ForwardGeocodingGeoObjectType.MultiPolygon;
                default:
                    return ForwardGeocodingGeoObjectType.Unknown;
            }
        }

        /// <summary>
        /// Nominatim writes coordinates as strings ("55.75") and GeoJSON as numbers; both read here.
        /// </summary>
        private static double ReadDouble(JToken value)
        {
            return double.Parse((string)value, CultureInfo.InvariantCulture);
        }
    }
}
