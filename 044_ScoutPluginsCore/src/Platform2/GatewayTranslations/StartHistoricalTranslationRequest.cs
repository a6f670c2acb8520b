using System;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations
{
    /// <summary>
    /// Объект запроса к Platform на исторгруппировка пакетов транслятора без их отправки . 
    /// </summary>
    public class StartHistoricalTranslationRequest
    {
        /// <summary>
        /// Идентификатор трансляции на запуск исторической групповой обработки пакетов.
        /// </summary>
        public int TranslationId { get; set; }

        /// <summary>
        /// Начальная дата периода групповой обработки пакетов.
        /// </summary>
        public DateTime BeginDateTime { get; set; }

        /// <summary>
        /// Конечная дата периода групповой обработки пакетов.
        /// </summary>
        public DateTime EndDateTime { get; set; }
    }
}
