/*
 * Deserializes single and mass geocoding requests and responses from a DeserializationStream, in
 * the field order GeocodingWriter uses. Each explicit interface method reads a nullable wrapper
 * around the whole object and hands off to a private helper. The helpers share nested readers for
 * addresses, address areas and per-location entries. Single responses carry a success flag, error
 * text, address text and an optional payload. Mass responses carry the flag and error text and,
 * only on success, a nullable array of entries. No version number is read here, so any format
 * change must be made in both classes together.
 */
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Geocoding.Serialization
{
    public class GeocodingReader : ICustomReader<GeocodingRequest>,
                                   ICustomReader<GeocodingAddressResponse>,
                                   ICustomReader<GeocodingAddressAreaResponse>,
                                   ICustomReader<GeocodingAddressTextResponse>,
                                   ICustomReader<GeocodingMassRequest>,
                                   ICustomReader<GeocodingAddressMassResponse>,
                                   ICustomReader<GeocodingAddressAreaMassResponse>,
                                   ICustomReader<GeocodingAddressTextMassResponse>
    {
        /// <summary>
        /// Each Read wraps its helper in ReadNullableClass to match the WriteNullableClass wrapper
        /// that GeocodingWriter puts around every top-level object.
        /// </summary>
        GeocodingRequest ICustomReader<GeocodingRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadRequest);
        }

        GeocodingAddressResponse ICustomReader<GeocodingAddressResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadAddressResponse);
        }

        GeocodingAddressAreaResponse ICustomReader<GeocodingAddressAreaResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadAddressAreaResponse);
        }

        GeocodingAddressTextResponse ICustomReader<GeocodingAddressTextResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadAddressTextResponse);
        }

        GeocodingMassRequest ICustomReader<GeocodingMassRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGeocodingMassRequest);
        }

        GeocodingAddressMassResponse ICustomReader<GeocodingAddressMassResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGeocodingAddressMassResponse);
        }

        GeocodingAddressAreaMassResponse ICustomReader<GeocodingAddressAreaMassResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGeocodingAddressAreaMassResponse);
        }

        GeocodingAddressTextMassResponse ICustomReader<GeocodingAddressTextMassResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGeocodingAddressTextMassResponse);
        }

        /// <summary>
        /// A request consists only of a location, read with the stream's own ReadLocation.
        /// </summary>
        private GeocodingRequest ReadRequest(DeserializationStream stream)
        {
            var location = stream.ReadLocation();
            return new GeocodingRequest(location);
        }

        /// <summary>
        /// Stream order is flag, error text, address text, then the optional address area; the
        /// constructor takes the area before the text, so argument order differs from stream order.
        /// </summary>
        private GeocodingAddressAreaResponse ReadAddressAreaResponse(DeserializationStream stream)
        {
            var isSuccessfull = stream.ReadBoolean();
            var errorText = stream.ReadString();
            var addressText = stream.ReadString();
            var addressArea = stream.ReadNullableClass(ReadAddressArea);
            return new GeocodingAddressAreaResponse(isSuccessfull, errorText, addressArea, addressText);
        }

        /// <summary>
        /// Same layout as the area response, with a plain address as the optional payload, and the
        /// same swap of text and payload in the constructor.
        /// </summary>
        private static GeocodingAddressResponse ReadAddressResponse(DeserializationStream stream)
        {
            var isSuccessfull = stream.ReadBoolean();
            var errorText = stream.ReadString();
            var addressText = stream.ReadString();
            var address = stream.ReadNullableClass(ReadAddress);
            return new GeocodingAddressResponse(isSuccessfull, errorText, address, addressText);
        }

        /// <summary>
        /// Text-only variant: the three shared fields and nothing after them.
        /// </summary>
        private static GeocodingAddressTextResponse ReadAddressTextResponse(DeserializationStream stream)
        {
            var isSuccessfull = stream.ReadBoolean();
            var errorText = stream.ReadString();
            var addressText = stream.ReadString();
            return new GeocodingAddressTextResponse(isSuccessfull, errorText, addressText);
        }

        /// <summary>
        /// The area is always present and comes before an optional address; the constructor takes
        /// the two in the reverse order.
        /// </summary>
        private static GeocodingAddressArea ReadAddressArea(DeserializationStream stream)
        {
            var area = stream.ReadArea();
            var address = stream.ReadNullableClass(ReadAddress);

            return new GeocodingAddressArea(address, area);
        }

        private static GeocodingAddress ReadAddress(DeserializationStream stream)
        {
            // The type arrives as one byte cast directly to the enum, followed by the text.
            var type = (GeocodingAddressType)stream.ReadByte();
            var addressText = stream.ReadString();
		    
            // The third constructor argument is not carried in the stream and is always 0 on read.
            return new GeocodingAddress(type, addressText, 0);
        }

        private static GeocodingMassRequest ReadGeocodingMassRequest(DeserializationStream stream)
        {
            // Reads a plain array of locations, matching the writer's WriteArray rather than the
            // nullable form.
            var locations = stream.ReadArray(stream.ReadLocation);
            return new GeocodingMassRequest(locations);
        }

        private static GeocodingAddressAreaMassResponse ReadGeocodingAddressAreaMassResponse(DeserializationStream stream)
        {
            var isSuccessfull = stream.ReadBoolean();
            var errorText = stream.ReadString();

            // The array is read only when the flag is true, mirroring the writer's conditional; on
            // failure nothing follows the error text and the list is null. Reading unconditionally
            // would consume bytes that belong to whatever follows.
            return isSuccessfull ? 
                new GeocodingAddressAreaMassResponse(true, errorText, stream.ReadNullableArray(ReadGeocodingAddressAreaData)) : 
                new GeocodingAddressAreaMassResponse(false, errorText, null);
        }

        /// <summary>
        /// Per-location entry: the queried location, its address text and an optional address area.
        /// </summary>
        private static GeocodingAddressAreaData ReadGeocodingAddressAreaData(DeserializationStream stream)
        {
            var location = stream.ReadLocation();
            var addressText = stream.ReadString();
            var addressArea = stream.ReadNullableClass(ReadAddressArea);
            return new GeocodingAddressAreaData(location, addressArea, addressText);
        }

        /// <summary>
        /// Same success-gated layout as the area mass response, with plain-address entries.
        /// </summary>
        private static GeocodingAddressMassResponse ReadGeocodingAddressMassResponse(DeserializationStream stream)
        {
            var isSuccessfull = stream.ReadBoolean();
            var errorText = stream.ReadString();

            return isSuccessfull ? 
                new GeocodingAddressMassResponse(true, errorText, stream.ReadNullableArray(ReadGeocodingAddressData)) : 
                new GeocodingAddressMassResponse(false, errorText, null);
        }

        /// <summary>
        /// Like the area entry, but the optional payload is a plain address.
        /// </summary>
        private static GeocodingAddressData ReadGeocodingAddressData(DeserializationStream stream)
        {
            var location = stream.ReadLocation();
            var addressText = stream.ReadString();
            var address = stream.ReadNullableClass(ReadAddress);
            return new GeocodingAddressData(location, address, addressText);
        }

        /// <summary>
        /// Success-gated like the other mass responses; its entries carry only a location and text.
        /// </summary>
        private static GeocodingAddressTextMassResponse ReadGeocodingAddressTextMassResponse(DeserializationStream stream)
        {
            var isSuccessfull = stream.ReadBoolean();
            var errorText = stream.ReadString();

            return isSuccessfull ? 
                new GeocodingAddressTextMassResponse(true, errorText, stream.ReadNullableArray(ReadGeocodingAddressTextData)) : 
                new GeocodingAddressTextMassResponse(false, errorText, null);
        }

        private static GeocodingAddressTextData ReadGeocodingAddressTextData(DeserializationStream stream)
        {
            var location = stream.ReadLocation();
            var addressText = stream.ReadString();
            return new GeocodingAddressTextData(location, addressText);
        }
    }
}
