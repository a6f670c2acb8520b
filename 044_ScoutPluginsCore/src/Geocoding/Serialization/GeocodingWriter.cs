/*
 * Serializes single and mass geocoding requests and responses into a SerializationStream in the
 * order GeocodingReader expects. Each public Write wraps the whole object in WriteNullableClass
 * and hands it to a private helper. The helpers write scalar fields through the stream's Write
 * overloads and nested objects through further nullable-class helpers. Mass responses write their
 * entry array only when IsSuccessfull is true, so a failed response ends after its error text. The
 * overloads are public rather than explicit, so the compiler picks one by the static type of the
 * data argument.
 */
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Geocoding.Serialization
{
    public class GeocodingWriter : ICustomWriter<GeocodingRequest>,
                                   ICustomWriter<GeocodingAddressResponse>,
                                   ICustomWriter<GeocodingAddressAreaResponse>,
                                   ICustomWriter<GeocodingAddressTextResponse>,
                                   ICustomWriter<GeocodingMassRequest>,
                                   ICustomWriter<GeocodingAddressMassResponse>,
                                   ICustomWriter<GeocodingAddressAreaMassResponse>,
                                   ICustomWriter<GeocodingAddressTextMassResponse>
    {
        public void Write(SerializationStream stream, GeocodingRequest data)
        {
            stream.WriteNullableClass(data, WriteGeocodingRequest);
        }

        public void Write(SerializationStream stream, GeocodingAddressResponse data)
        {
            stream.WriteNullableClass(data, WriteAddressResponse);
        }

        public void Write(SerializationStream stream, GeocodingAddressAreaResponse data)
        {
            stream.WriteNullableClass(data, WriteAddressAreaResponse);
        }

        public void Write(SerializationStream stream, GeocodingAddressTextResponse data)
        {
            stream.WriteNullableClass(data, WriteAddressTextResponse);
        }

        public void Write(SerializationStream stream, GeocodingMassRequest data)
        {
            stream.WriteNullableClass(data, WriteGeocodingMassRequest);
        }

        public void Write(SerializationStream stream, GeocodingAddressMassResponse data)
        {
            stream.WriteNullableClass(data, WriteGeocodingAddressMassResponse);
        }

        public void Write(SerializationStream stream, GeocodingAddressAreaMassResponse data)
        {
            stream.WriteNullableClass(data, WriteGeocodingAddressAreaMassResponse);
        }

        public void Write(SerializationStream stream, GeocodingAddressTextMassResponse data)
        {
            stream.WriteNullableClass(data, WriteGeocodingAddressTextMassResponse);
        }

        /// <summary>
        /// The only instance helper; it writes the location alone, as ReadRequest expects.
        /// </summary>
        private void WriteGeocodingRequest(SerializationStream stream, GeocodingRequest data)
        {
            stream.Write(data.Location);
        }

        /// <summary>
        /// Order is flag, error text, address text, then the optional area, and it must stay in
        /// step with ReadAddressAreaResponse.
        /// </summary>
        private static void WriteAddressAreaResponse(SerializationStream stream, GeocodingAddressAreaResponse data)
        {
            stream.Write(data.IsSuccessfull);
            stream.Write(data.ErrorText);
            stream.Write(data.AddressText);
            stream.WriteNullableClass(data.AddressArea, WriteGeocodingAddressArea);
        }

        /// <summary>
        /// Same layout as the area response, with a plain address as the optional payload.
        /// </summary>
        private static void WriteAddressResponse(SerializationStream stream, GeocodingAddressResponse data)
        {
            stream.Write(data.IsSuccessfull);
            stream.Write(data.ErrorText);
            stream.Write(data.AddressText);
            stream.WriteNullableClass(data.Address, WriteGeocodingAddress);
        }

        /// <summary>
        /// Text-only response: the three shared fields and nothing more.
        /// </summary>
        private static void WriteAddressTextResponse(SerializationStream stream, GeocodingAddressTextResponse data)
        {
            stream.Write(data.IsSuccessfull);
            stream.Write(data.ErrorText);
            stream.Write(data.AddressText);
        }

        /// <summary>
        /// The area is written first, then the optional address, which is the reverse of the
        /// GeocodingAddressArea constructor's argument order in the reader.
        /// </summary>
        private static void WriteGeocodingAddressArea(SerializationStream stream, GeocodingAddressArea addressArea)
        {
            stream.Write(addressArea.Area);
            stream.WriteNullableClass(addressArea.Address, WriteGeocodingAddress);
        }

        /// <summary>
        /// Only the type, as one byte, and the text are written; the reader rebuilds the address
        /// with 0 for its remaining constructor argument.
        /// </summary>
        private static void WriteGeocodingAddress(SerializationStream stream, GeocodingAddress address)
        {
            stream.Write((byte)address.Type);
            stream.Write(address.AddressText);
        }

        private static void WriteGeocodingMassRequest(SerializationStream stream, GeocodingMassRequest data)
        {
            // stream.Write serves as the element writer, matching the reader's non-nullable
            // ReadArray of locations.
            stream.WriteArray(data.Locations, stream.Write);
        }

        private static void WriteGeocodingAddressAreaMassResponse(SerializationStream stream, GeocodingAddressAreaMassResponse data)
        {
            stream.Write(data.IsSuccessfull);
            stream.Write(data.ErrorText);

            // Skipping the array on failure is what lets the reader stop after the error text;
            // writing it anyway would leave bytes the reader never consumes.
            if (data.IsSuccessfull)
            {
                stream.WriteNullableArray(data.Addresses, WriteGeocodingAddressAreaData);
            }
        }

        /// <summary>
        /// Entry order is location, address text, then the optional area, matching
        /// ReadGeocodingAddressAreaData.
        /// </summary>
        private static void WriteGeocodingAddressAreaData(SerializationStream stream, GeocodingAddressAreaData data)
        {
            stream.Write(data.Location);
            stream.Write(data.AddressText);
            stream.WriteNullableClass(data.AddressArea, WriteGeocodingAddressArea);
        }

        private static void WriteGeocodingAddressMassResponse(SerializationStream stream, GeocodingAddressMassResponse data)
        {
            stream.Write(data.IsSuccessfull);
            stream.Write(data.ErrorText);

            // Same success gate as the area mass response; the reader depends on it to know
            // whether an array follows.
            if (data.IsSuccessfull)
            {
                stream.WriteNullableArray(data.Addresses, WriteGeocodingAddressData);
            }
        }

        /// <summary>
        /// Like the area entry, but the optional payload is a plain address.
        /// </summary>
        private static void WriteGeocodingAddressData(SerializationStream stream, GeocodingAddressData data)
        {
            stream.Write(data.Location);
            stream.Write(data.AddressText);
            stream.WriteNullableClass(data.Address, WriteGeocodingAddress);
        }

        private static void WriteGeocodingAddressTextMassResponse(SerializationStream stream, GeocodingAddressTextMassResponse data)
        {
            stream.Write(data.IsSuccessfull);
            stream.Write(data.ErrorText);

            // Success-gated like the other mass responses.
            if (data.IsSuccessfull)
            {
                stream.WriteNullableArray(data.Addresses, WriteGeocodingAddressTextData);
            }
        }

        /// <summary>
        /// Text entries carry only the location and the text, with no nested payload.
        /// </summary>
        private static void WriteGeocodingAddressTextData(SerializationStream stream, GeocodingAddressTextData data)
        {
            stream.Write(data.Location);
            stream.Write(data.AddressText);
        }
    }
}
