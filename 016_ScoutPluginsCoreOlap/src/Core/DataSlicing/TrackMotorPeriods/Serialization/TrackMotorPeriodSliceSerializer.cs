using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods.Serialization
{
    /// <summary>
    /// Reads and writes motor period slices through the older writer and reader, which share one
    /// version byte.
    /// </summary>
    public class TrackMotorPeriodSliceSerializer : ISliceDataSerializer
    {
        private readonly TrackMotorPeriodSliceWriter _writer = new TrackMotorPeriodSliceWriter();
        private readonly TrackMotorPeriodSliceReader _reader = new TrackMotorPeriodSliceReader();

        /// <summary>
        /// Returns null for any slice that is not a TrackMotorPeriodSlice rather than throwing.
        /// </summary>
        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            var data = sliceData as TrackMotorPeriodSlice;
            if (data == null)
                return null;
            using (var stream = new MemoryStream())
            {
                // The writer is disposed before ToArray so that everything it holds is in the
                // stream.
                using (var writer = new OlapWriter(stream))
                    _writer.Write(writer, sliceTimestamp, data);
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
