/*
 * Implements ISliceDataSerializer for IxvozoEventSlice. Both directions go through a MemoryStream
 * and the Obsolete reader and writer pair. Serialization wraps the stream in an OlapWriter, and
 * deserialization wraps the bytes in an OlapReader.
 */
using System;
using System.IO;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoEvents.Serialization
{
    public class IxvozoEventSliceSerializer : ISliceDataSerializer
    {
        private readonly Obsolete.IxvozoEventSliceReader _reader = new Obsolete.IxvozoEventSliceReader();
        private readonly Obsolete.IxvozoEventSliceWriter _writer = new Obsolete.IxvozoEventSliceWriter();

        public Byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            var slice = sliceData as IxvozoEventSlice;
            // Any other ISliceData type, or null, yields null rather than an exception.
            if (slice == null) return null;
            using (var stream = new MemoryStream())
            {
                using (var writer = new Olap.DataSlicing.Serialization.Obsolete.OlapWriter(stream))
                {
                    _writer.Write(writer, sliceTimestamp, slice);
                }
                // The bytes are taken after the writer's block has ended. MemoryStream.ToArray
                // still works even if disposing the writer closed the stream.
                return stream.ToArray();
            }
        }

        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, Byte[] data)
        {
            // Null input yields a null slice. An empty array is still handed to the reader.
            if (data == null) return null;
            using (var stream = new MemoryStream(data))
            using (var reader = new Olap.DataSlicing.Serialization.Obsolete.OlapReader(stream))
            {
                 return _reader.Read(reader, sliceTimestamp);
            }
        }
    }
}
