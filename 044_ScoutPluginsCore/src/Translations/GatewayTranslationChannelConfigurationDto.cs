using Scout.Plugins.Core.Translations.Channel.Configuration;
using System;

namespace Scout.Plugins.Core.Translations
{
    /// <summary>
    ///     Дто для передачи настроек канала трансляции
    /// </summary>
    public class GatewayTranslationChannelConfigurationDto
    {
        /// <summary>
        ///     Идентификатор типа канала
        /// </summary>
        public Guid ChannelTypeId { get; set; }

        /// <summary>
        ///     Конфигурация канала трансляции
        /// </summary>
        public IGatewayTranslationChannelConfiguration Configuration { get; set; }
    }
}
