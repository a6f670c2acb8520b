/*
 * Writes a gateway translation protocol configuration for the protocol type id given to the
 * constructor: a nullable envelope tagged with ProtocolConfigurationVersion wrapping one byte
 * array. The bytes come from the writer of the serializer registered for that type or, when none
 * is registered, as-is from a RawGatewayTranslationProtocolConfiguration.
 * GatewayTranslationProtocolConfigurationReader reverses this layout.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Translations.Protocol;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations.Serialization
{
    public class GatewayTranslationProtocolConfigurationWriter : ICustomWriter<IGatewayTranslationProtocolConfiguration>
    {
        #region Public fields

        /// <summary>
        /// The protocol configuration reader checks this value; changing it makes that reader
        /// reject payloads tagged with the earlier value.
        /// </summary>
        public static readonly byte ProtocolConfigurationVersion = 1;

        #endregion

        #region Public methods

        public void Write(SerializationStream stream, IGatewayTranslationProtocolConfiguration data)
        {
            stream.WriteNullableClassWithVersion(data, ProtocolConfigurationVersion, 
                delegate(SerializationStream serializationStream, IGatewayTranslationProtocolConfiguration protocolConfiguration)
                    {
                        WriteProtocolConfiguration(serializationStream, _protocolTypeId, protocolConfiguration);
                    });
        }
        
        #endregion

        #region Private methods        
        
        private void WriteProtocolConfiguration(SerializationStream stream, System.Guid protocolTypeId, IGatewayTranslationProtocolConfiguration configuration)
        {
            IGatewayTranslationProtocolConfigurationSerializer serializer = GatewayTranslationProtocolSerializationController.Instance.GetSerializer(protocolTypeId);
            if (serializer == null)
            {
                // For an unregistered type, only raw configurations can be written; a typed object
                // would need a serializer, so it throws.
                if (!(configuration is RawGatewayTranslationProtocolConfiguration))
                {
                    throw new SerializationException($"Конфигурация протокола типа {protocolTypeId} не зарегистрирована.");
                }
                // Raw bytes go out as one byte array, the same shape the serialized branch
                // produces.
                stream.Write(((RawGatewayTranslationProtocolConfiguration)configuration).Data);
                return;
            }
            IGatewayTranslationProtocolConfigurationWriter writer = serializer.GetWriter();
            // A serializer without a writer throws instead of writing nothing, which would leave
            // the stream without the byte array the reader expects.
            if (writer == null)
            {
                throw new SerializationException($"Сериализатор для конфигурации протокола трансляции шлюза типа {protocolTypeId} не зарегистрирован.");
            }
            // Serialized into a separate buffer and then written as a single byte array, so the
            // reader can take the payload whole.
            var fullProtocolConfiguration = CustomSerializer.Instance.Serialize(writer, configuration);
            var configurationData = fullProtocolConfiguration.ToByteArray();
            stream.Write(configurationData);
        }
        #endregion

        #region Construction and destruction

        public GatewayTranslationProtocolConfigurationWriter(System.Guid protocolTypeId)
        {
            _protocolTypeId = protocolTypeId;
        }
        
        #endregion

        private readonly System.Guid _protocolTypeId;        
    }
}
