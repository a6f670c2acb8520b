using System;
using System.Collections.Generic;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units.ExtraData
{
    /// <summary>
    /// Read access to per-unit extra data. Lookup is by unit id.
    /// </summary>
    public interface IDomainUnitExtraDataCache: IEnumerable<DomainUnitExtraData>
    {
        /// <summary>
        /// Timestamp of the last cache update (UTC time).
        /// </summary>
        DateTime? CacheTimestampUtc { get; }

        /// <summary>
        /// Retrieves unit extra data from cache.
        /// </summary>
        SpfDataResult<DomainUnitExtraData> GetUnitExtraData(Int32 unitId);
    }
}
