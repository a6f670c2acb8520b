/*
 * Converts a TrackMileageSlice to and from bytes by wrapping a MemoryStream in an OlapWriter or
 * OlapReader and passing it to the writer and reader imported from the Obsolete namespace.
 * Serialization returns null for slice data of any other type, and deserialization returns null
 * for null bytes.
 */
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage.Serialization
{
    public class TrackMileageSliceSerializer : ISliceDataSerializer
    {
        private readonly TrackMileageSliceWriter _writer = new TrackMileageSliceWriter();
        private readonly TrackMileageSliceReader _reader = new TrackMileageSliceReader();

        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            var data = sliceData as TrackMileageSlice;
            if (data == null)
                return null;
            using (var stream = new MemoryStream())
            {
                using (var writer = new OlapWriter(stream))
                    _writer.Write(writer, sliceTimestamp, data);
                // The bytes are copied after the writer's using block ends; MemoryStream.ToArray
                // still works even if disposing the writer closed the stream.
                return stream.ToArray();
            }
        }

        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
        {
            if (data == null)
                return null;
            using (var stream = new MemoryStream(data))
            {
                using (var reader = new OlapReader(stream))
                    return _reader.Read(reader, sliceTimestamp);
            }
        }
    }
}
