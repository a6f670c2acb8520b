/*
 * Adapts the track micro-period reader and writer to ISliceDataSerializer, turning a
 * TrackMicroPeriodSlice into a byte array over a MemoryStream and back, with the slice timestamp
 * passed through both ways.
 */
using System.IO;
using Scout.Plugins.Core.Olap.DataSlicing;

using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMicroPeriods.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMicroPeriods.Serialization
{
    public class TrackMicroPeriodSliceSerializer : ISliceDataSerializer
    {
        private readonly TrackMicroPeriodSliceReader _reader = new TrackMicroPeriodSliceReader();
        private readonly TrackMicroPeriodSliceWriter _writer = new TrackMicroPeriodSliceWriter();

        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            // Any other slice data type, or null, yields null instead of an exception.
            var trackMicroPeriodSlice = sliceData as TrackMicroPeriodSlice;
            if (trackMicroPeriodSlice == null)
            {
                return null;
            }

            using (var ms = new MemoryStream())
            {
                using (var writer = new OlapWriter(ms))
                {
                    _writer.Write(writer, sliceTimestamp, trackMicroPeriodSlice);
                }
                // ToArray runs after the writer's using block ends, so whatever the writer does on
                // disposal has reached the stream; MemoryStream.ToArray still works even if that
                // closed the stream.
                return ms.ToArray();
            }
        }

        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
        {
            // Null bytes give null slice data rather than an exception.
            if (data == null)
            {
                return null;
            }

            using (var ms = new MemoryStream(data))
            using (var reader = new OlapReader(ms))
            {
                return _reader.Read(reader, sliceTimestamp);
            }
        }
    }
}
