using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration;

namespace Scout.Plugins.Core.Translations
{
    /// <summary>Трансляция между клиентом, использующим один из поддерживаемых протоколов, и шлюзом мониторинга</summary>
    [DataContract]
    public class GatewayTranslation
    {
        /// <summary> Идентификатор трансляции </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        /// <summary>Тип протокола</summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid ProtocolTypeId { get; set; }

        /// <summary>Конфигурация протокола</summary>
        [DataMember(EmitDefaultValue = false)]
        public IGatewayTranslationProtocolConfiguration ProtocolConfiguration { get; set; }

        /// <summary>
        /// Идентификатор типа канала обмена сообщениями между клиентом, использующим протокол трансляции, и шлюзом мониторинга
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid ChannelTypeId { get; set; }

        /// <summary>
        /// Конфигурация канала обмена сообщениями между клиентом, использующим протокол трансляции, и шлюзом мониторинга
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public IGatewayTranslationChannelConfiguration ChannelConfiguration { get; set; }

        /// <summary>
        /// Устройства трансляции
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DeviceId[] Terminals { get; set; }

        /// <summary>Название трансляции</summary>
        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }
    }
}
