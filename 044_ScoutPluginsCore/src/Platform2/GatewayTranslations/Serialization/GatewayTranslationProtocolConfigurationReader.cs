/*
 * Reads a gateway translation protocol configuration whose type is chosen by the protocol type id
 * passed to the constructor. It unwraps a nullable, versioned envelope, requires the version
 * written by GatewayTranslationProtocolConfigurationWriter, reads the payload as a byte array, and
 * deserializes it with the reader registered for that protocol type. If no serializer is
 * registered, the bytes are returned inside a RawGatewayTranslationProtocolConfiguration.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Translations.Protocol;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations.Serialization
{
    public class GatewayTranslationProtocolConfigurationReader : ICustomReader<IGatewayTranslationProtocolConfiguration>
    {
        #region Public methods

        public IGatewayTranslationProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(
                delegate (DeserializationStream deserializationStream, byte version)
                    {
                        // Any version other than ProtocolConfigurationVersion throws a
                        // SerializationException without a message.
                        if (version == GatewayTranslationProtocolConfigurationWriter.ProtocolConfigurationVersion)
                        {
                            return ReadProtocolConfiguration(deserializationStream, _protocolTypeId);
                        }
                        throw new SerializationException();
                    });
        }

        #endregion

        #region Private methods

        private IGatewayTranslationProtocolConfiguration ReadProtocolConfiguration(DeserializationStream stream, System.Guid protocolTypeId)
        {
            // Reading the bytes before choosing a branch keeps the stream positioned after the
            // payload in every successful case.
            Byte[] serializedConfiguration = stream.ReadByteArray();
            IGatewayTranslationProtocolConfigurationSerializer serializer = 
                GatewayTranslationProtocolSerializationController.Instance.GetSerializer(protocolTypeId);
            if (serializer == null)
            {
                // Unregistered protocol types keep their bytes verbatim, so the protocol writer
                // can emit them again unchanged.
                return new RawGatewayTranslationProtocolConfiguration { Data = serializedConfiguration };
            }
            IGatewayTranslationProtocolConfigurationReader reader = serializer.GetReader();
            if (reader == null)
            {
                // A serializer that has no reader is an error, not a reason to fall back to raw
                // bytes.
                throw new SerializationException($"Десериализатор настроек протокола трансляции шлюза типа {protocolTypeId} не зарегистрирован.");
            }
            return CustomSerializer.Instance.Deserialize(reader, serializedConfiguration);
        }
        #endregion

        #region Construction and destruction

        public GatewayTranslationProtocolConfigurationReader(Guid protocolTypeId)
        {
            _protocolTypeId = protocolTypeId;
        }

        #endregion

        private readonly Guid _protocolTypeId;
    }
}
