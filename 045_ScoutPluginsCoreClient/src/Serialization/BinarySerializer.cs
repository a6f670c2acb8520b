/*
 * Adapts a binary reader and writer pair to the ScoutHttp custom serializer contract. Serialize
 * turns an object into a string through the library BinarySerializer and writes that string as
 * JSON bytes. Deserialize decodes the bytes as UTF-8, passes them through SerializedObject's
 * Base64 round trip, and hands the result to the reader.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library.BinarySerialization;
using BinarySerializer = Scout.Platform.Library.BinarySerialization.BinarySerializer;

namespace Scout.Plugins.Core.Client.Serialization
{
    public class BinarySerializer<T> : IScoutHttpCustomSerializer<T>
        where T : class
    {
        private readonly IBinaryStreamReader<T> _binaryReader;
        private readonly IBinaryStreamWriter<T> _binaryWriter;

        public BinarySerializer(IBinaryStreamReader<T> binaryReader, IBinaryStreamWriter<T> binaryWriter)
        {
            _binaryReader = binaryReader;
            _binaryWriter = binaryWriter;
        }

        public byte[] Serialize(T data)
        {
            // A missing writer or null data yields null instead of an exception, and so does a
            // null string from the library.
            if (_binaryWriter == null || data == null)
                return null;

            // Serializing binary data objects as strings to preserve symbols used by ScoutHttp protocol formatting (';', ',')
            var binaryString = BinarySerializer.SerializeString(_binaryWriter, data);
            if (binaryString == null)
                return null;

            using (var stream = new MemoryStream())
            {
                // The serializer is typed for string, so the bytes hold the whole binary string as
                // a single JSON string value.
                var serializer = new DataContractJsonSerializer(typeof(string));
                serializer.WriteObject(stream, binaryString);
                return stream.ToArray();
            }
        }

        public T Deserialize(byte[] bytes)
        {
            if (_binaryReader == null || bytes == null)
                return null;

            var dataString = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            // If FromBase64String returns null, the null-conditional makes dataString null, and
            // that null is passed on to DeserializeString.
            dataString = SerializedObject.FromBase64String(dataString)?.ToBase64String();
            return BinarySerializer.DeserializeString(_binaryReader, dataString);
        }
    }
}
