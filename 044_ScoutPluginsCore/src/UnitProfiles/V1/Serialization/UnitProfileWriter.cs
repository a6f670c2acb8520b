/*
 * Encodes the same four version-1 unit-profile messages onto a BinaryWriteStream, field for field
 * in the order UnitProfileReader reads them: a unit id, a success flag, one profile, or a
 * collection of profiles.
 */
using System;
using Scout.Platform.Library.BinarySerialization;

namespace Scout.Plugins.Core.UnitProfiles.V1.Serialization
{
    public sealed class UnitProfileWriter :
        IBinaryStreamWriter<UnitProfileGetRequestV1>,
        IBinaryStreamWriter<UnitProfileGetResponseV1>,
        IBinaryStreamWriter<UnitProfilesUpsertRequestV1>,
        IBinaryStreamWriter<UnitProfilesUpsertResponseV1>
    {
        /// <summary>
        /// Always 1, the only version UnitProfileReader accepts; it is also handed to
        /// WriteCollection for the upsert list.
        /// </summary>
        public byte Version
        {
            get { return 1; }
        }

        public void Write(BinaryWriteStream stream, UnitProfileGetRequestV1 data)
        {
            stream.WriteInt32(data.UnitId);
        }

        public void Write(BinaryWriteStream stream, UnitProfileGetResponseV1 data)
        {
            WriteUnitProfileDto(stream, data.UnitProfileDto);
        }

        public void Write(BinaryWriteStream stream, UnitProfilesUpsertRequestV1 data)
        {
            stream.WriteCollection(data.UnitProfileDtos, Version, WriteUnitProfileDto);
        }

        public void Write(BinaryWriteStream stream, UnitProfilesUpsertResponseV1 data)
        {
            stream.WriteBool(data.IsSuccess);
        }

        private static void WriteUnitProfileDto(BinaryWriteStream stream, UnitProfileDtoV1 unitProfileDtoV1)
        {
            // A null profile produces no bytes at all, not even a marker.
            if (unitProfileDtoV1 == null)
            {
                return;
            }

            stream.WriteInt32(unitProfileDtoV1.UnitId);

            stream.WriteProperties(unitProfileDtoV1.Properties);
        }
    }
}
