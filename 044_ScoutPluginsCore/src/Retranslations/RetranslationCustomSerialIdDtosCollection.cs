using System.Collections.Generic;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Идентификаторы терминалов в дублировании.
    /// </summary>
    public sealed class RetranslationCustomSerialIdDtosCollection
    {
        /// <summary>
        /// Идентификаторы терминалов в дублировании.
        /// </summary>
        public readonly IReadOnlyCollection<RetranslationTerminalIdDto> RetranslationTerminalIds;

        public RetranslationCustomSerialIdDtosCollection(IReadOnlyCollection<RetranslationTerminalIdDto> retranslationTerminalIds)
        {
            this.RetranslationTerminalIds = retranslationTerminalIds;
        }
    }
}
