/*
 * Deserializes a DriverCheckinDto from a DeserializationStream. The stream's versioned
 * nullable-class helper hands a version byte to ReadDriverCheckinDto, which sends version 1 to
 * ReadDriverCheckinDtoV1. That method reads the id, four nullable Int32 values and a timestamp in
 * sequence, then builds the DTO.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Drivers.DriverCheckin
{
    public class DriverCheckinReader : ICustomReader<DriverCheckinDto>
    {
        /// <summary>
        /// Explicit interface implementation, so Read can be called only through an
        /// ICustomReader&lt;DriverCheckinDto&gt; reference.
        /// </summary>
        DriverCheckinDto ICustomReader<DriverCheckinDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadDriverCheckinDto);
        }
        private static DriverCheckinDto ReadDriverCheckinDto(DeserializationStream stream, byte version)
        {
            // Only version 1 is understood. Any other byte, such as 2, falls through to the
            // exception, so a new format needs its own branch here while the V1 branch stays for
            // data already written.
            if (version == 1) return ReadDriverCheckinDtoV1(stream);
            throw new System.InvalidOperationException("Unknown version DriverCheckinDto");
        }


        private static DriverCheckinDto ReadDriverCheckinDtoV1(DeserializationStream stream)
        {
            var id = stream.ReadInt64();
            var terminalId = stream.ReadNullable(stream.ReadInt32);
            var driverId = stream.ReadNullable(stream.ReadInt32);
            var tokenId = stream.ReadNullable(stream.ReadInt32);
            var unitId = stream.ReadNullable(stream.ReadInt32);
            var timestampUtc = stream.ReadDateTime();
            return new DriverCheckinDto(id, terminalId, driverId, tokenId, unitId, timestampUtc);
        }
    }
}
