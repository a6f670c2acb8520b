using System;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Translations
{
    /// <summary>
    /// Параметры состояния задачи на работу с трансляциями
    /// </summary>
    public class GatewayTranslationTaskStateConfiguration : IGatewayTaskStateConfiguration
    {
        /// <summary>
        /// Идентификатор трансляции
        /// </summary>
        public Guid TranslationId { get; set; }
    }
}
