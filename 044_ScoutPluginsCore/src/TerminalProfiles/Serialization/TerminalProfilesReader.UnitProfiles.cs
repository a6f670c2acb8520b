/*
 * Reads the unit-profile response in its versioned form. Version 1 is a nullable array of unit
 * entries, then the error text, then the success flag; each entry is a nullable terminal profile
 * followed by the unit id. Any other version yields null rather than an error.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles.Serialization
{
    public partial class TerminalProfilesReader
    {
        private UnitProfileCollectionResponse ReadUnitProfileCollectionResponseWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadUnitProfileCollectionResponseV1(stream);
            }

            return null;
        }

        private UnitProfileDto ReadUnitProfileDtoV1(DeserializationStream stream)
        {
            var data = stream.ReadNullableClass(ReadTerminalProfileDto);
            var unitId = stream.ReadInt32();
            return new UnitProfileDto(data, unitId);
        }

        private UnitProfileCollectionResponse ReadUnitProfileCollectionResponseV1(DeserializationStream stream)
        {
            var data = stream.ReadNullableArray(ReadUnitProfileDtoV1);
            var errorInfo = stream.ReadString();
            var isSuccessfull = stream.ReadBoolean();
            return new UnitProfileCollectionResponse(data, isSuccessfull, errorInfo);
        }
    }
}
