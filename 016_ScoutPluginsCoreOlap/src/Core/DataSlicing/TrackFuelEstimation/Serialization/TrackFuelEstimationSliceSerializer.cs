/*
 * Converts fuel estimation slices to and from byte arrays for the ISliceDataSerializer contract.
 * It wraps a MemoryStream in an OlapWriter or OlapReader and hands it, with the slice timestamp,
 * to the writer or reader field.
 */
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackFuelEstimation.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackFuelEstimation.Serialization
{
    public class TrackFuelEstimationSliceSerializer: ISliceDataSerializer
    {
        private readonly TrackFuelEstimationSliceReader _reader = new TrackFuelEstimationSliceReader();
        private readonly TrackFuelEstimationSliceWriter _writer = new TrackFuelEstimationSliceWriter();


        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            // Slice data of any other type, or null, yields null instead of an exception.
            var data = sliceData as TrackFuelEstimationSlice;
            if (data == null)
                return null;

            using (var stream = new MemoryStream())
            {
                using (var olapWriter = new OlapWriter(stream))
                {
                    _writer.Write(olapWriter, sliceTimestamp, data);
                }
                // The writer's using block has ended here, so the bytes are taken after the writer
                // is disposed.
                return stream.ToArray();
            }
        }

        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
        {
            // A null array yields null without touching the reader.
            if (data == null)
                return  null;

            using (var stream = new MemoryStream(data))
            {
                using (var olapReader = new OlapReader(stream))
                {
                    return _reader.Read(olapReader, sliceTimestamp);
                }
            }
        }
    }
}
