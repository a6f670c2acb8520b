using System;
using System.Collections.Generic;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units.Scopes
{
    /// <summary>
    /// Cache interface for <see cref="DomainTerminalScopes"/> class.
    /// </summary>
    public interface IDomainTerminalScopesCache: IEnumerable<DomainTerminalScopes>
    {
        /// <summary>
        /// Timestamp of the last cache update (UTC time).
        /// </summary>
        DateTime? CacheTimestampUtc { get; }

        /// <summary>
        /// Retrieves terminal scopes from cache.
        /// </summary>
        SpfDataResult<DomainTerminalScopes> GetScopes(Int32 terminalId);
    }
}
