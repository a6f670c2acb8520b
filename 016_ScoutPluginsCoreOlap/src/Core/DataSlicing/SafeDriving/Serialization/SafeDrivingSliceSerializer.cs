/*
 * Converts SafeDrivingSlice objects to and from byte arrays. It wraps a MemoryStream in OlapWriter
 * or OlapReader and hands it to a SafeDrivingSliceWriter or SafeDrivingSliceReader, each created
 * once per serializer and reused on every call.
 */
using System.IO;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.Core.DataSlicing.SafeDriving.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.SafeDriving.Serialization
{
    #region class SafeDrivingSliceSerializer

    public class SafeDrivingSliceSerializer : ISliceDataSerializer
    {
        #region Private members

        private readonly SafeDrivingSliceReader     _reader = new SafeDrivingSliceReader();
        private readonly SafeDrivingSliceWriter     _writer = new SafeDrivingSliceWriter();

        #endregion
        #region ISliceDataSerializer members

        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            // Any other ISliceData type, or null, gives a null result instead of an exception.
            var slice = sliceData as SafeDrivingSlice;
            if (slice == null)
                return null;

            using (var stream = new MemoryStream())
            {
                using (var writer = new OlapWriter(stream))
                    _writer.Write(writer, sliceTimestamp, slice);

                // Runs after the writer's using block has ended, so the array is taken only once
                // writing is complete; MemoryStream.ToArray still works even if disposing the
                // writer closed the stream.
                return stream.ToArray();
            }
        }

        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
        {
            // Only null short-circuits; an empty array still goes to the reader.
            if (data == null)
                return null;

            using (var stream = new MemoryStream(data))
            {
                using (var reader = new OlapReader(stream))
                    return _reader.Read(reader, sliceTimestamp);
            }
        }

        #endregion
    }

    #endregion
}
