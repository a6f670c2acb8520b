/*
 * Writes the unit-profile response body in the version 1 layout: a nullable array of entries, then
 * the error text, then the success flag. Each entry is a nullable profile followed by the unit id.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles.Serialization
{
    public partial class TerminalProfilesWriter
    {
        private const byte UnitProfileCollectionResponseWriterVersion = 1;

        private void WriteUnitProfileDto(SerializationStream stream, UnitProfileDto profile)
        {
            stream.WriteNullableClass(profile.TerminalProfile, WriteTerminalProfileDto);
            stream.Write(profile.UnitId);
        }

        private void WriteUnitProfileCollectionResponse(SerializationStream stream, UnitProfileCollectionResponse data)
        {
            stream.WriteNullableArray(data.Profiles, WriteUnitProfileDto);
            stream.Write(data.ErrorText);
            stream.Write(data.IsSuccessfull);
        }
    }
}
