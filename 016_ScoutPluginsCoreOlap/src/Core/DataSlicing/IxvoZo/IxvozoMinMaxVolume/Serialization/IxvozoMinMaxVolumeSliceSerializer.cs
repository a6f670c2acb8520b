/*
 * Turns a min/max volume slice into bytes and back by handing a MemoryStream-backed OlapWriter or
 * OlapReader to the reader and writer imported from the Obsolete namespace. Serializing returns
 * null when the slice is not an IxvozoMinMaxVolumeSlice, and deserializing returns null for null
 * data.
 */
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume.Serialization
{
    public class IxvozoMinMaxVolumeSliceSerializer : ISliceDataSerializer
    {
        public byte[] SerializeSliceData(Olap.DataSlicing.SliceTimestamp sliceTimestamp, Olap.DataSlicing.ISliceData sliceData)
        {
            if (!(sliceData is IxvozoMinMaxVolumeSlice minMaxVolumeSlice))
            {
                return null;
            }

            using (var ms = new MemoryStream())
            {
                using (var writer = new OlapWriter(ms))
                {
                    _writer.Write(writer, sliceTimestamp, minMaxVolumeSlice);
                }

                // ToArray runs after the writer's using block has ended, so anything the writer
                // emits on disposal is part of the result; MemoryStream.ToArray also works on a
                // closed stream.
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

        private readonly IxvozoMinMaxVolumeSliceReader _reader = new IxvozoMinMaxVolumeSliceReader();
        private readonly IxvozoMinMaxVolumeSliceWriter _writer = new IxvozoMinMaxVolumeSliceWriter();
    }
}
