/*
 * Rebuilds forward-geocoding requests and responses from a binary stream, mirroring the field
 * order of ForwardGeocodingWriter. Both entry points accept only format version 1 and throw
 * SerializationException for any other version. A response is read as a place collection, a
 * nullable error-code byte and an error text, and the error factory or the result factory is then
 * chosen. Places are decoded field by field, with each location read as two doubles and each area
 * as four.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Geo;
using Scout.Platform.Library.BinarySerialization;

namespace Scout.Plugins.Core.ForwardGeocoding.Serialization
{
    public class ForwardGeocodingReader : IBinaryStreamReader<ForwardGeocodingResponse>,
                                          IBinaryStreamReader<ForwardGeocodingRequest>
    {
        /// <summary>
        /// Explicit implementation, reachable only through
        /// IBinaryStreamReader&lt;ForwardGeocodingRequest&gt;; the area is read before the text to
        /// match the writer.
        /// </summary>
        ForwardGeocodingRequest IBinaryStreamReader<ForwardGeocodingRequest>.Read(BinaryReadStream stream, byte version)
        {
            if (version != 1) throw new SerializationException(string.Format("Unsupported version {0}", version));

            var preferredArea = ReadArea(stream, version);
            var searchText = stream.ReadString();

            return new ForwardGeocodingRequest(preferredArea, searchText);
        }

        public ForwardGeocodingResponse Read(BinaryReadStream stream, byte version)
        {
            if (version != 1) throw new SerializationException(string.Format("Unsupported version {0}", version));

            // The place collection is read first in every case to keep the stream position
            // aligned, even when the response turns out to be an error and the list is discarded.
            var placesInfo = stream.ReadCollection<ForwardGeocodingPlaceInfo>(ReadPlace);
            var errorCodeByte = stream.ReadNullableByte();
            // A missing byte means success; any present byte, including 0, is cast directly to the
            // enum and turns this into an error response.
            var errorCode = errorCodeByte == null ? (ForwardGeocodingErrorCode?)null : (ForwardGeocodingErrorCode)errorCodeByte.Value;
            var errorText = stream.ReadString();

            return errorCode.HasValue ?
                ForwardGeocodingResponse.FromError(errorCode, errorText) :
                ForwardGeocodingResponse.FromResult(placesInfo);
        }

        /// <summary>
        /// Reads nine strings in the writer's order, then a location as two doubles, then the geo
        /// object through ReadClass with ReadGeofence as the callback.
        /// </summary>
        private ForwardGeocodingPlaceInfo ReadPlace(BinaryReadStream stream, byte version)
        {
            var road = stream.ReadString();
            var houseNumber = stream.ReadString();
            var suburb = stream.ReadString();
            var city = stream.ReadString();
            var stateDistrict = stream.ReadString();
            var state = stream.ReadString();
            var country = stream.ReadString();
            var placeClass = stream.ReadString();
            var type = stream.ReadString();
            var location = ReadLocation(stream, version);
            var geoObject = stream.ReadClass(ReadGeofence);

            return new ForwardGeocodingPlaceInfo(road, houseNumber, suburb, city, stateDistrict, state, country, placeClass, type, location, geoObject);
        }

        private ForwardGeocodingGeoObject ReadGeofence(BinaryReadStream stream, byte version)
        {
            // Unlike the other helpers this one checks the version it receives, so a geo object
            // tagged with any version other than 1 makes the whole response fail.
            if (version != 1) throw new SerializationException(string.Format("Unsupported version {0}", version));

            var type = (ForwardGeocodingGeoObjectType)stream.ReadByte();
            // Explicit SerializationStructDelegate instances select the struct-typed overloads,
            // because Location and Area are read as value types and the area may be absent.
            var locations = stream.ReadCollection(new BinaryReadStream.SerializationStructDelegate<Location>(ReadLocation));
            var outerArea = stream.ReadNullable(new BinaryReadStream.SerializationStructDelegate<Area>(ReadArea));
            return new ForwardGeocodingGeoObject(type, locations, outerArea);
        }

        /// <summary>
        /// Latitude is read before longitude; swapping the order would silently transpose
        /// coordinates rather than fail.
        /// </summary>
        private Location ReadLocation(BinaryReadStream stream, byte version)
        {
            var latitude = stream.ReadDouble();
            var longitude = stream.ReadDouble();
            return new Location(latitude, longitude);
        }

        /// <summary>
        /// Four doubles in north, west, south, east order, matching WriteArea in the writer.
        /// </summary>
        private Area ReadArea(BinaryReadStream stream, byte version)
        {
            var northLatitude = stream.ReadDouble();
            var westLongitude = stream.ReadDouble();
            var southLatitude = stream.ReadDouble();
            var eastLongitude = stream.ReadDouble();
            return new Area(northLatitude, westLongitude, southLatitude, eastLongitude);
        }
    }
}
