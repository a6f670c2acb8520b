/*
 * Writes the legacy GeocodingObsoleteResponse. WriteNullableClass wraps the object, and its body
 * is a single Address string, so a reader should expect nothing after that string.
 */
using System;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Geocoding.Serialization
{
    [Obsolete]
    class GeocodingObsoleteWriter : ICustomWriter<GeocodingObsoleteResponse>
    {
        public void Write(SerializationStream stream, GeocodingObsoleteResponse data)
        {
            stream.WriteNullableClass(data, WriteObsoleteResponse);
        }

        private static void WriteObsoleteResponse(SerializationStream stream, GeocodingObsoleteResponse data)
        {
            stream.Write(data.Address);
        }
    }
}
