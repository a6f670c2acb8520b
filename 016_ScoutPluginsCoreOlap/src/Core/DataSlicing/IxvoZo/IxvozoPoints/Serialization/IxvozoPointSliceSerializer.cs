/*
 * Turns a point slice into bytes and back with the reader and writer from the Obsolete namespace,
 * whose layout uses Int32 counts and stores list times as offsets from the slice timestamp. A
 * non-IxvozoPointSlice input gives null bytes, and null data gives a null slice. The same slice
 * timestamp must be passed on both sides, because point times are stored relative to it.
 */
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints.Serialization
{
    public class IxvozoPointSliceSerializer : ISliceDataSerializer
    {
        public byte[] SerializeSliceData(Olap.DataSlicing.SliceTimestamp sliceTimestamp, Olap.DataSlicing.ISliceData sliceData)
        {
            if (!(sliceData is IxvozoPointSlice pointSlice))
            {
                return null;
            }

            using (var ms = new MemoryStream())
            {
                using (var writer = new OlapWriter(ms))
                {
                    _writer.Write(writer, sliceTimestamp, pointSlice);
                }
                // Taken after the writer's block has ended, so any output written on disposal is
                // included.
                return ms.ToArray();
            }
        }

        public Olap.DataSlicing.ISliceData DeserializeSliceData(Olap.DataSlicing.SliceTimestamp sliceTimestamp, byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            using (var ms = new MemoryStream(data))
            {
                using (var reader = new OlapReader(ms))
                {
                    return _reader.Read(reader, sliceTimestamp);
                }
            }
        }

        private readonly IxvozoPointSliceReader _reader = new IxvozoPointSliceReader();
        private readonly IxvozoPointSliceWriter _writer = new IxvozoPointSliceWriter();
    }
}
