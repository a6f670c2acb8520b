/*
 * Exposes the terminal-profile writer through explicit ICustomWriter implementations, one per
 * message type. Each one hands the data to a private write method through the stream's
 * nullable-class helper. UnitProfileCollectionResponse and ApplyFilterSettingsRequest are written
 * with a version byte, both set to 1, which the reader uses to choose its V1 method; the other
 * types carry no version. Every write order mirrors the matching read in TerminalProfilesReader.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles.Serialization
{
    /// <summary>
    /// Сериализатор настроек автоматического подключения терминалов.
    /// </summary>
    public partial class TerminalProfilesWriter : ICustomWriter<TerminalProfileDto>, ICustomWriter<TerminalProfileDtoCollection>, 
        ICustomWriter<UpdateTerminalsProfileRequest>, ICustomWriter<UpdateTerminalsProfileResponse>, ICustomWriter<UnitProfileCollectionResponse>,
        ICustomWriter<ApplyFilterSettingsRequest>
    {
        /// <summary>
        /// This byte is written ahead of the request body, and
        /// ReadApplyFilterSettingsRequestWithVersion accepts only 1.
        /// </summary>
        private const byte ApplyFilterSettingsRequestVersion = 1;
        void ICustomWriter<TerminalProfileDto>.Write(SerializationStream stream, TerminalProfileDto data)
        {
            stream.WriteNullableClass(data, WriteTerminalProfileDto);
        }

        void ICustomWriter<TerminalProfileDtoCollection>.Write(SerializationStream stream, TerminalProfileDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteTerminalProfileDtoCollection);
        }

        void ICustomWriter<UpdateTerminalsProfileRequest>.Write(SerializationStream stream, UpdateTerminalsProfileRequest data)
        {
            stream.WriteNullableClass(data, WriteUpdateTerminalsProfileRequest);
        }

        void ICustomWriter<UnitProfileCollectionResponse>.Write(SerializationStream stream, UnitProfileCollectionResponse data)
        {
            // The version constant used here is declared next to the unit-profile write methods.
            stream.WriteNullableClassWithVersion(data, UnitProfileCollectionResponseWriterVersion, WriteUnitProfileCollectionResponse);
        }

        void ICustomWriter<UpdateTerminalsProfileResponse>.Write(SerializationStream stream, UpdateTerminalsProfileResponse data)
        {
            stream.WriteNullableClass(data, WriteUpdateTerminalsProfileResponse);
        }

        void ICustomWriter<ApplyFilterSettingsRequest>.Write(SerializationStream stream, ApplyFilterSettingsRequest data)
        {
            stream.WriteNullableClassWithVersion(data, ApplyFilterSettingsRequestVersion, WriteApplyFilterSettingsRequest);
        }

        private void WriteUpdateTerminalsProfileResponse(SerializationStream stream, UpdateTerminalsProfileResponse data)
        {
            // Each string array is written in nullable form, success ids before failure ids.
            stream.WriteNullableArray(data.SuccessTerminalsSerialIds, stream.Write);
            stream.WriteNullableArray(data.FailureTerminalsSerialIds, stream.Write);
        }

        private void WriteUpdateTerminalsProfileRequest(SerializationStream stream, UpdateTerminalsProfileRequest data)
        {
            // The profile is written first and directly, without a null marker, so TerminalProfile
            // has to be set before this is called.
            WriteTerminalProfileDto(stream, data.TerminalProfile);
            stream.WriteArray(data.TerminalIds, stream.Write);
        }
    }
}
