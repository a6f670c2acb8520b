using System.Collections.Generic;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Состояния ретрансляторов.
    /// </summary>
    public sealed class RetranslatorStatusDtosCollection
    {
        /// <summary>
        /// Состояния ретрансляторов.
        /// </summary>
        public readonly IReadOnlyCollection<RetranslatorStatusDto> Statuses;

        public RetranslatorStatusDtosCollection(IReadOnlyCollection<RetranslatorStatusDto> statuses)
        {
            this.Statuses = statuses;
        }
    }
}
