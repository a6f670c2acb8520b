/*
 * Decodes the four unit-profile messages of format version 1 from a BinaryReadStream. Each entry
 * point checks the version byte it is given and throws NotSupportedException for anything other
 * than 1. The get-response and upsert-request readers both build their profiles through
 * ReadUnitProfileDto, which reads an Int32 unit id followed by a property container. These layouts
 * mirror UnitProfileWriter, whose Version is 1.
 */
using System;
using Scout.Platform.Library.BinarySerialization;

namespace Scout.Plugins.Core.UnitProfiles.V1.Serialization
{
    public sealed class UnitProfileReader :
        IBinaryStreamReader<UnitProfileGetRequestV1>,
        IBinaryStreamReader<UnitProfileGetResponseV1>,
        IBinaryStreamReader<UnitProfilesUpsertRequestV1>,
        IBinaryStreamReader<UnitProfilesUpsertResponseV1>
    {
        UnitProfileGetRequestV1 IBinaryStreamReader<UnitProfileGetRequestV1>.Read(BinaryReadStream stream, byte version)
        {
            if (version == 1)
            {
                return new UnitProfileGetRequestV1(unitId: stream.ReadInt32());
            }

            throw new NotSupportedException();
        }

        UnitProfileGetResponseV1 IBinaryStreamReader<UnitProfileGetResponseV1>.Read(BinaryReadStream stream, byte version)
        {
            if (version == 1)
            {
                // The response body is one profile, with no null marker read before it.
                return new UnitProfileGetResponseV1(unitProfileDto: ReadUnitProfileDto(stream, version));
            }

            throw new NotSupportedException();
        }

        UnitProfilesUpsertRequestV1 IBinaryStreamReader<UnitProfilesUpsertRequestV1>.Read(BinaryReadStream stream, byte version)
        {
            if (version == 1)
            {
                // Profiles are read as a collection, with ReadUnitProfileDto passed as the element
                // reader, and that reader repeats its own version check for each element.
                return new UnitProfilesUpsertRequestV1(unitProfileDtos: stream.ReadCollection(ReadUnitProfileDto));
            }

            throw new NotSupportedException();
        }

        UnitProfilesUpsertResponseV1 IBinaryStreamReader<UnitProfilesUpsertResponseV1>.Read(BinaryReadStream stream, byte version)
        {
            if (version == 1)
            {
                return new UnitProfilesUpsertResponseV1(isSuccess: stream.ReadBool());
            }

            throw new NotSupportedException();
        }

        private static UnitProfileDtoV1 ReadUnitProfileDto(BinaryReadStream stream, byte version)
        {
            if (version == 1)
            {
                var unitId = stream.ReadInt32();

                var properties = stream.ReadProperties();

                return new UnitProfileDtoV1(unitId: unitId, properties: properties);
            }

            throw new NotSupportedException();
        }
    }
}
