using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Translations.Channel.Configuration.Serialization;

namespace Scout.Plugins.Core.Translations.Channel
{
    /// <summary>
    /// Контроллер связывающий типы каналов трансляций с их сериализаторами
    /// </summary>
    public class GatewayTranslationChannelSerializationController
    {
        /// <summary>
        /// Lazy creates the single instance on first access, and only once.
        /// </summary>
        private static readonly Lazy<GatewayTranslationChannelSerializationController> InstanceFactory =
            new Lazy<GatewayTranslationChannelSerializationController>(() => new GatewayTranslationChannelSerializationController());
        /// <summary>
        /// Единственный экземпляр контроллера
        /// </summary>
        public static GatewayTranslationChannelSerializationController Instance
        {
            get { return InstanceFactory.Value; }
        }


        /// <summary>
        /// A plain dictionary keyed by channel type id, with no locking around it.
        /// </summary>
        private readonly Dictionary<Guid, IGatewayTranslationChannelConfigurationSerializer> _serializers;

        private GatewayTranslationChannelSerializationController()
        {
            _serializers = new Dictionary<Guid, IGatewayTranslationChannelConfigurationSerializer>();
        }

        /// <summary>
        /// Зарегистрировать сериализатор для типа канала трансляции
        /// </summary>
        /// <param name="channelTypeId">Id типа канала трансляции</param>
        /// <param name="serializer">Сериализатор</param>
        public void RegisterSerializer(Guid channelTypeId, IGatewayTranslationChannelConfigurationSerializer serializer)
        {
            // The indexer overwrites, so the last serializer registered for an id wins.
            _serializers[channelTypeId] = serializer;
        }

        /// <summary>
        /// Отменить регистрацию сериализатора для типа канала
        /// </summary>
        /// <param name="channelTypeId">Id типа канала трансляции</param>
        public void UnregisterSerializer(Guid channelTypeId)
        {
            // Removing an id that is not present is a no-op.
            if (_serializers.ContainsKey(channelTypeId))
            {
                _serializers.Remove(channelTypeId);
            }
        }

        /// <summary>
        /// Returns null when no serializer is registered for the channel type, so callers must
        /// check for it.
        /// </summary>
        public IGatewayTranslationChannelConfigurationSerializer GetSerializer(Guid channelTypeId)
        {
            IGatewayTranslationChannelConfigurationSerializer serializer;
            return _serializers.TryGetValue(channelTypeId, out serializer) ? serializer : null;
        }
    }
}
