/*
 * Converts a TrackMacroPeriodSlice to and from a byte array for the ISliceDataSerializer contract.
 * Serializing wraps a MemoryStream in an OlapWriter and passes it, with the slice timestamp, to
 * the held writer. Deserializing wraps the bytes in an OlapReader and returns what the held reader
 * builds. Input of another type, or null bytes, gives null instead of an exception.
 */
using System;
using System.IO;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMacroPeriods.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMacroPeriods.Serialization
{
    public class TrackMacroPeriodSliceSerializer : ISliceDataSerializer
    {
        private readonly TrackMacroPeriodSliceReader _reader = new TrackMacroPeriodSliceReader();
        private readonly TrackMacroPeriodSliceWriter _writer = new TrackMacroPeriodSliceWriter();

        public Byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            var slice = sliceData as TrackMacroPeriodSlice;
            if (slice == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                using (var writer = new OlapWriter(stream))
                {
                    _writer.Write(writer, sliceTimestamp, slice);
                }
                // ToArray runs after the writer's using block has closed, so everything done on
                // disposal is already in the stream, and MemoryStream.ToArray still works if that
                // disposal also closed the stream.
                return stream.ToArray();
            }
        }

        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            using (var stream = new MemoryStream(data))
            {
                using (var reader = new OlapReader(stream))
                {
                    // The timestamp is passed through unchanged, the same kind of value the writer
                    // received.
                    return _reader.Read(reader, sliceTimestamp);
                }
            }
        }
    }
}
