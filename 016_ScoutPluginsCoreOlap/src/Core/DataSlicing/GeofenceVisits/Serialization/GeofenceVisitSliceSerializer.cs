/*
 * Implements ISliceDataSerializer for geofence-visit slices using the reader and writer from the
 * Obsolete namespace. The bytes therefore follow that plain layout, not the Standard one with its
 * geofence dictionary and bounded timestamps. Serialization and deserialization must be given the
 * same slice timestamp, because visit ranges are stored as offsets from it.
 */
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits.Serialization
{
    public class GeofenceVisitSliceSerializer : ISliceDataSerializer
    {
        private readonly GeofenceVisitSliceReader _reader = new GeofenceVisitSliceReader();

        private readonly GeofenceVisitSliceWriter _writer = new GeofenceVisitSliceWriter();

        public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            // A null value or any other ISliceData type yields null instead of an exception.
            var slice = sliceData as GeofenceVisitSlice;
            if (slice == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                using (var memoryWriter = new OlapWriter(stream))
                {
                    _writer.Write(memoryWriter, sliceTimestamp, slice);
                }

                // MemoryStream.ToArray still works even if disposing the writer also closed the
                // stream.
                return stream.ToArray();
            }
        }

        public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
        {
            // Null input gives a null slice without creating a reader.
            if (data == null)
            {
                return null;
            }

            using (var stream = new MemoryStream(data))
            {
                using (var memoryReader = new OlapReader(stream))
                {
                    return _reader.Read(memoryReader, sliceTimestamp);
                }
            }
        }

    }
}
