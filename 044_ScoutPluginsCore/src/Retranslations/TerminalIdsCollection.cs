using System.Collections.Generic;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Идентификаторы терминалов.
    /// </summary>
    public sealed class TerminalIdsCollection
    {
        /// <summary>
        /// Идентификаторы терминалов.
        /// </summary>
        public readonly IReadOnlyCollection<int> Ids;

        public TerminalIdsCollection(IReadOnlyCollection<int> ids)
        {
            this.Ids = ids;
        }
    }
}
