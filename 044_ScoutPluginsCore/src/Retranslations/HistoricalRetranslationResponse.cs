using Scout.Plugins.Core.Platform2.GatewayTranslations;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Объект ответа от процесса Platform на запрос об историческом дублировании <see cref="HistoricalDeviceMessageCollection"/>.
    /// </summary>
    public class HistoricalRetranslationResponse
    {
        /// <summary>
        /// Значение, указывающее, успешно ли был отправлен запрос на исторического дублирование.
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Описание ошибки в случае, если не удалось отправить запрос на историческое дублирование.
        /// </summary>
        public string ErrorText { get; set; }
    }
}
