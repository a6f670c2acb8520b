/*
 * Exposes the terminal-profile reader through explicit ICustomReader implementations, one per
 * message type. Each one hands a private read method to the stream's nullable-class helper.
 * UnitProfileCollectionResponse and ApplyFilterSettingsRequest go through the versioned helper,
 * which passes a version byte on to a WithVersion method; the other types carry no version. The
 * field order in every read method has to match the matching write method in
 * TerminalProfilesWriter, because the stream holds values by position only.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles.Serialization
{
    /// <summary>
    /// Десериализатор профилей автоматизации подключения терминалов.
    /// </summary>
    public partial class TerminalProfilesReader : ICustomReader<TerminalProfileDto>, ICustomReader<TerminalProfileDtoCollection>, 
        ICustomReader<UpdateTerminalsProfileRequest>, ICustomReader<UpdateTerminalsProfileResponse>, ICustomReader<UnitProfileCollectionResponse>, ICustomReader<ApplyFilterSettingsRequest>
    {
        TerminalProfileDto ICustomReader<TerminalProfileDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTerminalProfileDto);
        }

        TerminalProfileDtoCollection ICustomReader<TerminalProfileDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTerminalProfileDtoCollection);
        }

        UnitProfileCollectionResponse ICustomReader<UnitProfileCollectionResponse>.Read(DeserializationStream stream)
        {
            // For an unknown version the unit-profile reader returns null, while the
            // filter-settings reader below throws.
            return stream.ReadNullableClassWithVersion(ReadUnitProfileCollectionResponseWithVersion);
        }

        UpdateTerminalsProfileRequest ICustomReader<UpdateTerminalsProfileRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadUpdateTerminalsProfileRequest);
        }

        ApplyFilterSettingsRequest ICustomReader<ApplyFilterSettingsRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadApplyFilterSettingsRequestWithVersion);
        }

        private UpdateTerminalsProfileRequest ReadUpdateTerminalsProfileRequest(DeserializationStream stream)
        {
            // The profile is read first and without a null marker, then the ids, the same order
            // and form WriteUpdateTerminalsProfileRequest uses.
            var profile = ReadTerminalProfileDto(stream);
            var terminalsIds = stream.ReadArray(stream.ReadInt32);
            var request = new UpdateTerminalsProfileRequest
                {
                    TerminalIds = terminalsIds,
                    TerminalProfile = profile
                };
            return request;
        }

        UpdateTerminalsProfileResponse ICustomReader<UpdateTerminalsProfileResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadUpdateTerminalsProfileResponse);
        }

        private UpdateTerminalsProfileResponse ReadUpdateTerminalsProfileResponse(DeserializationStream stream)
        {
            // Success ids come before failure ids, each as a nullable string array, matching
            // WriteUpdateTerminalsProfileResponse.
            var sucsessfulTerminals = stream.ReadNullableArray(stream.ReadString);
            var failTerminals = stream.ReadNullableArray(stream.ReadString);

            return new UpdateTerminalsProfileResponse(sucsessfulTerminals, failTerminals);
        }
    }
}
