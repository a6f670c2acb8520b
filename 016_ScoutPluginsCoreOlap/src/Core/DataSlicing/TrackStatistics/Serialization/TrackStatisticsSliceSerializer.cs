/*
 * Converts a TrackStatisticsSlice to and from a byte array. It wraps a MemoryStream in an
 * OlapWriter or OlapReader and hands the field layout to one shared TrackStatisticsSliceWriter or
 * TrackStatisticsSliceReader. Both directions pass the SliceTimestamp straight through to that
 * writer or reader.
 */
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackStatistics.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackStatistics.Serialization
{
    /// <summary>
    /// Represents a serializer for TrackStatisticsSlice.
    /// </summary>
    public class TrackStatisticsSliceSerializer : ISliceDataSerializer
    {
        private readonly TrackStatisticsSliceReader _reader = new TrackStatisticsSliceReader();
        private readonly TrackStatisticsSliceWriter _writer = new TrackStatisticsSliceWriter();

        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            // Any other ISliceData type, including null, yields null rather than an exception, so
            // callers must read null as "not handled here".
            TrackStatisticsSlice slice = sliceData as TrackStatisticsSlice;
            if (slice == null)
            {
                return null;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                using (OlapWriter writer = new OlapWriter(ms))
                {
                    _writer.Write(writer, sliceTimestamp, slice);
                }
                // ToArray runs after the OlapWriter's using block has ended, so whatever that
                // writer does on dispose reaches the stream first. MemoryStream.ToArray still
                // returns the contents even if the stream has been closed by then.
                return ms.ToArray();
            }
        }

        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            using (MemoryStream ms = new MemoryStream(data))
            {
                using (OlapReader reader = new OlapReader(ms))
                {
                    return _reader.Read(reader, sliceTimestamp);
                }
            }
        }
    }
}
