/*
 * Holds a process-wide map from protocol type id to the serializer for that protocol's
 * configuration, reached through Instance. GatewayTranslationReader and GatewayTranslationWriter
 * query it for every protocol configuration they handle. A serializer must therefore be registered
 * before translations of that protocol are read or written; otherwise the configuration goes
 * through the raw-bytes path.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

namespace Scout.Plugins.Core.Translations.Protocol
{
    /// <summary>
    /// Регистратор сериализаторов настроек протоколов трансляции
    /// </summary>
    public class GatewayTranslationProtocolSerializationController
    {
        public static GatewayTranslationProtocolSerializationController Instance
        {
            get { return InstanceFactory.Value; }
        }

        private static readonly Lazy<GatewayTranslationProtocolSerializationController> InstanceFactory =
            new Lazy<GatewayTranslationProtocolSerializationController>(
                    ()=> new GatewayTranslationProtocolSerializationController(), true);

        /// <summary>
        /// This is a plain Dictionary; every access locks on it, so registration is guarded against
        /// concurrent lookups.
        /// </summary>
        private readonly Dictionary<Guid, IGatewayTranslationProtocolConfigurationSerializer>
            _serializers;

        private GatewayTranslationProtocolSerializationController()
        {
            _serializers = new Dictionary<Guid, IGatewayTranslationProtocolConfigurationSerializer>();
        }

        public void RegisterSerializer(Guid protocolTypeId,
                                      IGatewayTranslationProtocolConfigurationSerializer serializer)
        {
            lock (_serializers)
            {
                // The indexer overwrites, so registering an id again replaces the previous
                // serializer instead of failing.
                _serializers[protocolTypeId] = serializer;
            }
        }

        public void UnregisterSerializer(Guid protocolTypeId)
        {
            lock (_serializers)
            {
                // Removing an id that was never registered is a no-op.
                if (_serializers.ContainsKey(protocolTypeId))
                {
                    _serializers.Remove(protocolTypeId);
                }
            }
        }

        public IGatewayTranslationProtocolConfigurationSerializer GetSerializer(Guid protocolTypeId)
        {
            IGatewayTranslationProtocolConfigurationSerializer result;
            lock (_serializers)
            {
                // A missing id yields null. The reader treats this as "keep the configuration as
                // raw bytes", and the writer as "accept only a raw configuration".
                if (!_serializers.TryGetValue(protocolTypeId, out result))
                {
                    return null;
                }
            }
            return result;
        }
    }
}
