using System;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Translations;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Translations
{
    /// <summary>
    /// Параметры задачи на работу с трансляциями
    /// </summary>
    [DataContract]
    public class GatewayTranslationTaskConfiguration : IGatewayTaskConfiguration
    {
        /// <summary>
        /// Тип операции над трансляциями
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public GatewayTranslationOperation Operation { get; set; }
        /// <summary>
        /// Идентификатор трансляции
        /// </summary>
        public Guid? TranslationId { get; set; }

        /// <summary>
        /// Транслящия задетая задачей
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public GatewayTranslation Translation { get; set; }
    }
}
