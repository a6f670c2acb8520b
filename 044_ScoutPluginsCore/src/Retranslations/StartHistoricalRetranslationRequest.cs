using System;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Запрос в Platform для запуска исторического дублирования 
    /// с передачей в него пакетов устройств с терминалов, указанных в дублировании между указанными датами периода.
    /// </summary>
    public class StartHistoricalRetranslationRequest
    {
        /// <summary>
        /// Идентификатор запускаемого дублирования.
        /// </summary>
        public int RetranslationId { get; set; }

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
