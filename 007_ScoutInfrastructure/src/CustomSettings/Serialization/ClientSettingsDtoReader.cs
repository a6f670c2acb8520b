/*
 * Binary reader and writer for client settings, either one object or an array of them. Each
 * element is its Guid followed by its byte array, with no version byte, so ReadSettingObject and
 * WriteClientSettingsDto must keep the same field order. Null handling of the single object and of
 * the array is left to the stream's nullable helpers.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.CustomSettings.Serialization
{
    public class ClientSettingsDtoReader : ICustomReader<ClientSettingsDto>, ICustomReader<ClientSettingsDtoCollection>
    {
        ClientSettingsDto ICustomReader<ClientSettingsDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettingObject);
        }

        /// <summary>
        /// The collection object is always created; only its ClientSettings array goes through the
        /// nullable read.
        /// </summary>
        ClientSettingsDtoCollection ICustomReader<ClientSettingsDtoCollection>.Read(DeserializationStream stream)
        {
            return new ClientSettingsDtoCollection
            {
                ClientSettings = stream.ReadNullableArray(ReadSettingObject)
            };
        }

        private static ClientSettingsDto ReadSettingObject(DeserializationStream stream)
        {
            return new ClientSettingsDto
            {
                SettingsTypeId = stream.ReadGuid(),
                Data = stream.ReadByteArray(),
            };
        }
    }

    public class ClientSettingsDtoWriter : ICustomWriter<ClientSettingsDto>, ICustomWriter<ClientSettingsDtoCollection>
    {
        void ICustomWriter<ClientSettingsDto>.Write(SerializationStream stream, ClientSettingsDto data)
        {
            stream.WriteNullableClass(data, WriteClientSettingsDto);
        }

        void ICustomWriter<ClientSettingsDtoCollection>.Write(SerializationStream stream, ClientSettingsDtoCollection data)
        {
            // A null data throws here; only its ClientSettings array may be null.
            stream.WriteNullableArray(data.ClientSettings, WriteClientSettingsDto);
        }

        private static void WriteClientSettingsDto(SerializationStream stream, ClientSettingsDto data)
        {
            stream.Write(data.SettingsTypeId);
            stream.Write(data.Data);
        }
    }
}
