using System.Collections.Generic;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Запущенные и остановленные дублирования с информацией о привязанных к ним терминалам.
    /// </summary>
    public sealed class RetranslationPreviewWithTerminalsDtoCollection
    {
        /// <summary>
        /// Коллекция предпросмотра дублирований.
        /// </summary>
        public readonly IReadOnlyCollection<RetranslationPreviewWithTerminalDto> RetranslationPreviews;

        /// <summary>
        /// Инициализация.
        /// </summary>
        /// <param name="retranslationPreviews">Запущенные и остановленные дублирования.</param>
        public RetranslationPreviewWithTerminalsDtoCollection(
            IReadOnlyCollection<RetranslationPreviewWithTerminalDto> retranslationPreviews)
        {
            // The collection is stored as given, without a copy or a null check.
            this.RetranslationPreviews = retranslationPreviews;
        }
    }
}
