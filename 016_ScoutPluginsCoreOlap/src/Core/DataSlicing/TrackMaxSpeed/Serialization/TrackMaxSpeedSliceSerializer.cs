/*
 * Converts a TrackMaxSpeedSlice to and from bytes for ISliceDataSerializer, using the reader and
 * writer from the Obsolete namespaces, whose layout is a version byte of 1, a has-value flag and
 * an optional double. Serializing writes through an OlapWriter into a MemoryStream and returns its
 * contents; deserializing reads the bytes back through an OlapReader.
 */
using System;
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMaxSpeed.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMaxSpeed.Serialization
{
    public class TrackMaxSpeedSliceSerializer : ISliceDataSerializer
    {
        private readonly TrackMaxSpeedSliceReader _reader = new TrackMaxSpeedSliceReader();
        private readonly TrackMaxSpeedSliceWriter _writer = new TrackMaxSpeedSliceWriter();


        public Byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
        {
            // Null or wrongly typed input returns null here, so the writer's substitution of an
            // empty slice for null is never reached through this method.
            var slice = sliceData as TrackMaxSpeedSlice;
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
                    // A first byte other than 1 makes the reader throw SerializationException,
                    // which propagates to the caller.
                    return _reader.Read(reader, sliceTimestamp);
                }
            }
        }
    }
}
