using System.Collections.Generic;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Запущенные и остановленные дублирования.
    /// </summary>
    public sealed class RetranslationPreviewDtoCollection
    {
        /// <summary>
        /// Коллекция предпросмотра дублирований.
        /// </summary>
        public readonly IReadOnlyCollection<RetranslationPreviewDto> RetranslationPreviews;

        public RetranslationPreviewDtoCollection(IReadOnlyCollection<RetranslationPreviewDto> retranslationPreviews)
        {
            this.RetranslationPreviews = retranslationPreviews;
        }
    }
}
