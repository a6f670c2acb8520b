/*
 * Adapts the slice reader and writer to ISliceData byte arrays. Serializing writes a
 * TrackMotorStatisticsSlice through an OlapWriter over a memory stream, and deserializing reads
 * one back from the given bytes.
 */
using System.IO;

using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorStatistics.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorStatistics.Serialization {
    public class TrackMotorStatisticsSliceSerializer : ISliceDataSerializer {
        private readonly TrackMotorStatisticsSliceReader _reader = new TrackMotorStatisticsSliceReader();
        private readonly TrackMotorStatisticsSliceWriter _writer = new TrackMotorStatisticsSliceWriter();

        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData) {
            // Anything that isn't a TrackMotorStatisticsSlice, null included, gives null rather
            // than an empty array.
            var trackMotorStatisticsSlice = sliceData as TrackMotorStatisticsSlice;
            if (trackMotorStatisticsSlice == null) {
                return null;
            }
            
            using (var memoryStream = new MemoryStream()) {
                using (var olapWriter = new OlapWriter(memoryStream)) {
                    _writer.Write(olapWriter, sliceTimestamp, trackMotorStatisticsSlice);
                }
                // ToArray runs after the writer's using block, so whatever the writer does on
                // disposal is already in the stream. MemoryStream.ToArray still works once the
                // stream is closed.
                return memoryStream.ToArray();
            }
        }
        
        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data) {
            // Null data gives null, while an empty array goes on to the reader.
            if (data == null) {
                return null;
            }
            
            using (var memoryStream = new MemoryStream(data)) {
                using (var olapReader = new OlapReader(memoryStream)) {
                    return _reader.Read(olapReader, sliceTimestamp);
                }
            }
        }
    }
}
