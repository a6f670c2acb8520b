/*
 * Writes a SaveSettingByAccountIdRequest inside a nullable envelope tagged with version 1, then
 * writes the account id and passes the settings object to a shared settings writer.
 */
using Scout.Infrastructure.Serialization;
using System;

namespace Scout.Infrastructure.CustomSettings.Serialization
{
    public class SaveSettingByAccountIdRequestWriter : ICustomWriter<SaveSettingByAccountIdRequest>
    {
        /// <summary>
        /// Must stay in step with the reader, which rejects any version other than 1.
        /// </summary>
        private const byte Version = 1;

        void ICustomWriter<SaveSettingByAccountIdRequest>.Write(SerializationStream stream, SaveSettingByAccountIdRequest data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteSaveSettingByAccountIdRequest);
        }

        private static ICustomWriter<ClientSettingsDto> _settingWriter = new ClientSettingsDtoWriter();

        private static void WriteSaveSettingByAccountIdRequest(SerializationStream stream, SaveSettingByAccountIdRequest data)
        {
            stream.Write(data.AccountId);
            _settingWriter.Write(stream, data.ClientSetting);
        }
    }
}
