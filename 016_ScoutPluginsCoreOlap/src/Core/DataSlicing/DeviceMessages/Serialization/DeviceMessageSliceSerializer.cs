/*
 * Implements ISliceDataSerializer for device-message slices by wrapping a byte array in a
 * MemoryStream and handing an OlapWriter or OlapReader to the shared writer and reader instances.
 * Both directions need the same slice timestamp, because point times are stored relative to it.
 */
using System.IO;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.DeviceMessages.Serialization
{
    public class DeviceMessageSliceSerializer : ISliceDataSerializer
    {
        private readonly DeviceMessageSliceReader _reader = new DeviceMessageSliceReader();

        private readonly DeviceMessageSliceWriter _writer = new DeviceMessageSliceWriter();

        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            // A null value or any other ISliceData type yields null rather than an exception.
            var slice = sliceData as DeviceMessageSlice;
            if (slice == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                using (var memoryWriter = new OlapWriter(stream))
                {
                    _writer.Write(memoryWriter, sliceTimestamp, slice);
                }

                // MemoryStream.ToArray still works even if disposing the writer also closed the
                // stream.
                return stream.ToArray();
            }
        }

        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
        {
            // Null input maps to a null slice without touching the reader.
            if (data == null)
            {
                return null;
            }

            using (var stream = new MemoryStream(data))
            {
                using (var memoryReader = new OlapReader(stream))
                {
                    return _reader.Read(memoryReader, sliceTimestamp);
                }
            }
        }

    }
}
