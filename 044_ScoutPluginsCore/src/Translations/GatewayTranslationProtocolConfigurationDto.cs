using System;
using Scout.Plugins.Core.Translations.Protocol.Configuration;

namespace Scout.Plugins.Core.Translations
{
    /// <summary>
    ///     Дто для передачи настроек протокола трансляции
    /// </summary>
    public class GatewayTranslationProtocolConfigurationDto
    {
        /// <summary>
        ///     Идентификатор типа протокола
        /// </summary>
        public Guid ProtocolTypeId { get; set; }

        /// <summary>
        ///     Конфигурация протокола трансляции
        /// </summary>
        public IGatewayTranslationProtocolConfiguration Configuration { get; set; }
    }
}
