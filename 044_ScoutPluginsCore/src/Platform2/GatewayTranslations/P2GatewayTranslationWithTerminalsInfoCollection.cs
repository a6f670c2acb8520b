using System.Collections.Generic;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations
{
    /// <summary>
    /// Собрание сведений о трансляциях с привязанными терминалами, представлялемых с процесса Scout.Platform.2.0.
    /// </summary>
    public class P2GatewayTranslationWithTerminalsInfoCollection
    {
        /// <summary>
        /// Информация о трансляциях.
        /// </summary>
        public readonly IReadOnlyCollection<P2GatewayTranslationWithTerminalsInfo> Translations;

        /// <summary>
        /// Инициализация.
        /// </summary>
        /// <param name="translations">Информация о трансляциях.</param>
        public P2GatewayTranslationWithTerminalsInfoCollection(
            IReadOnlyCollection<P2GatewayTranslationWithTerminalsInfo> translations)
        {
            // The collection is stored as given, without a copy or a null check.
            Translations = translations;
        }
    }
}
