/*
 * Serializes a DriverCheckinDto behind a version byte. Write passes the Version constant and
 * WriteDriverCheckinDto to the stream's versioned nullable-class helper, which calls back to emit
 * the id, the nullable Int32 fields and the timestamp.
 */
using System;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Drivers.DriverCheckin
{
    public class DriverCheckinWriter : ICustomWriter<DriverCheckinDto>
    {
        /// <summary>
        /// Written ahead of each record. DriverCheckinReader accepts only 1, so raising this
        /// without adding a matching reader branch makes reads throw InvalidOperationException.
        /// </summary>
        private const int Version = 1;

        public void Write(SerializationStream stream, DriverCheckinDto data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteDriverCheckinDto);
        }

        private static void WriteDriverCheckinDto(SerializationStream stream, DriverCheckinDto data)
        {
            stream.Write(data.Id);
            // Each nullable id goes to WriteNullable, with stream.Write as the writer for the
            // underlying Int32.
            stream.WriteNullable(data.TerminalId, stream.Write);
            stream.WriteNullable(data.TokenId, stream.Write);
            stream.WriteNullable(data.DriverId, stream.Write);
            stream.WriteNullable(data.UnitId, stream.Write);
            stream.Write(data.TimestampUtc);
        }
    }
}
