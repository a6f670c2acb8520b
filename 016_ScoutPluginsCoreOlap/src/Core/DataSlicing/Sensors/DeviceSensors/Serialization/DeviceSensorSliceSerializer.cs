/*
 * Turns a DeviceSensorSlice into a byte array and back, through an in-memory stream. The stream is
 * wrapped in an OlapWriter or OlapReader and handed to the reader and writer instances held in the
 * fields. The slice timestamp is passed straight through to them.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.DeviceSensors.Serialization
{
    using System.IO;
    using Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.DeviceSensors.Serialization.Obsolete;
    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

    public class DeviceSensorSliceSerializer : ISliceDataSerializer
    {
        private readonly DeviceSensorSliceReader _reader = new DeviceSensorSliceReader();
        private readonly DeviceSensorSliceWriter _writer = new DeviceSensorSliceWriter();

        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            // Anything other than a DeviceSensorSlice, including null, produces null rather than
            // an exception.
            var slice = sliceData as DeviceSensorSlice;

            if (slice == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                using (var writer = new OlapWriter(stream))
                {
                    // ToArray runs only after this using block ends, so the OlapWriter has been
                    // disposed before the bytes are taken.
                    _writer.Write(writer, sliceTimestamp, slice);
                }
                
                return stream.ToArray();                
            }
        }

        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
        {
            // Null data yields a null slice. An empty array still goes to the reader.
            if (data == null)
            {
                return null;
            }

            using (var stream = new MemoryStream(data))
            {
                using (var reader = new OlapReader(stream))
                {
                    return _reader.Read(reader, sliceTimestamp);
                }
            }
        }
    }
}
