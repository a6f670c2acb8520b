/*
 * Rebuilds a SaveSettingByAccountIdRequest from a deserialization stream. The stream helper
 * handles the nullable-with-version envelope and hands the version byte to a dispatcher, which
 * accepts only version 1 and otherwise throws SerializationException.
 */
using Scout.Infrastructure.Serialization;
using System.Runtime.Serialization;

namespace Scout.Infrastructure.CustomSettings.Serialization
{
    public class SaveSettingByAccountIdRequestReader : ICustomReader<SaveSettingByAccountIdRequest>
    {
        SaveSettingByAccountIdRequest ICustomReader<SaveSettingByAccountIdRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadSaveSettingByAccountIdRequest);
        }

        private static SaveSettingByAccountIdRequest ReadSaveSettingByAccountIdRequest(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadSaveSettingByAccountIdRequestV1(stream);

            throw new SerializationException();
        }

        private static ICustomReader<ClientSettingsDto> _settingReader = new ClientSettingsDtoReader();

        private static SaveSettingByAccountIdRequest ReadSaveSettingByAccountIdRequestV1(DeserializationStream stream)
        {
            // Fields are read in the writer's order, the Int32 account id before the settings
            // body; swapping them would misread the stream.
            var accountId = stream.ReadInt32();
            var clientSetting = _settingReader.Read(stream);
            return new SaveSettingByAccountIdRequest(accountId, clientSetting);
        }
    }
}
