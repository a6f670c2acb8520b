/*
 * Encodes forward-geocoding requests and responses into a binary stream in the exact order
 * ForwardGeocodingReader consumes them. Version reports 1, the only version the reader accepts,
 * and that value is also passed to the nested collection, class and nullable writes. A response is
 * written as places, a nullable error byte and the error text. A request is written as the
 * preferred area followed by the search text.
 */
using Scout.Infrastructure.Geo;
using Scout.Platform.Library.BinarySerialization;

namespace Scout.Plugins.Core.ForwardGeocoding.Serialization
{
    public class ForwardGeocodingWriter : IBinaryStreamWriter<ForwardGeocodingRequest>,
                                          IBinaryStreamWriter<ForwardGeocodingResponse>
    {
        /// <summary>
        /// Changing this number requires a matching reader change, since the reader throws for any
        /// version other than 1.
        /// </summary>
        public byte Version
        {
            get { return 1; }
        }

        public void Write(BinaryWriteStream stream, ForwardGeocodingResponse data)
        {
            // Places come first for both outcomes so the reader can always consume them before the
            // error fields.
            stream.WriteCollection(data.PlacesInfo, Version, WritePlaceInfo);
            // A null code writes an absent byte, which the reader treats as success; otherwise the
            // enum is narrowed to a single byte.
            stream.WriteNullableByte(data.ErrorCode == null ? (byte?)null : (byte)data.ErrorCode);
            stream.WriteString(data.ErrorText);
        }

        public void Write(BinaryWriteStream stream, ForwardGeocodingRequest data)
        {
            WriteArea(stream, data.PreferredArea);
            stream.WriteString(data.SearchText);
        }

        /// <summary>
        /// Nine strings in declaration order, then the location, then the geo object; this order
        /// must match ReadPlace.
        /// </summary>
        private void WritePlaceInfo(BinaryWriteStream stream, ForwardGeocodingPlaceInfo data)
        {
            stream.WriteString(data.Road);
            stream.WriteString(data.HouseNumber);
            stream.WriteString(data.Suburb);
            stream.WriteString(data.City);
            stream.WriteString(data.StateDistrict);
            stream.WriteString(data.State);
            stream.WriteString(data.Country);
            stream.WriteString(data.PlaceClass);
            stream.WriteString(data.Type);
            WriteLocation(stream, data.Location);
            stream.WriteClass(data.GeoObject, Version, WriteGeofence);
        }

        /// <summary>
        /// Type byte, then the point list, then the optional outer area; this order must match
        /// ReadGeofence.
        /// </summary>
        private void WriteGeofence(BinaryWriteStream stream, ForwardGeocodingGeoObject data)
        {
            stream.WriteByte((byte)data.Type);
            stream.WriteCollection(data.Locations, Version, WriteLocation);
            stream.WriteNullable(data.OuterArea, Version, WriteArea);
        }

        private void WriteLocation(BinaryWriteStream stream, Location data)
        {
            stream.WriteDouble(data.Latitude);
            stream.WriteDouble(data.Longitude);
        }

        /// <summary>
        /// North, west, south, east, which is the order ReadArea expects.
        /// </summary>
        private void WriteArea(BinaryWriteStream stream, Area data)
        {
            stream.WriteDouble(data.NorthLatitude);
            stream.WriteDouble(data.WestLongitude);
            stream.WriteDouble(data.SouthLatitude);
            stream.WriteDouble(data.EastLongitude);
        }
    }
}
