using System;
using System.Collections.Generic;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units.ExtraData
{
    /// <summary>
    /// Cache interface for <see cref="DomainTerminalExtraData"/> class.
    /// </summary>
    public interface IDomainTerminalExtraDataCache: IEnumerable<DomainTerminalExtraData>
    {
        /// <summary>
        /// Timestamp of the last cache update (UTC time).
        /// </summary>
        DateTime? CacheTimestampUtc { get; }

        /// <summary>
        /// Retrieves terminal extra data from cache.
        /// </summary>
        SpfDataResult<DomainTerminalExtraData> GetTerminalExtraData(int terminalId);
    }
}
