using System;
using System.Collections.Generic;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units
{
    /// <summary>
    /// Read access to cached unit types, and enumerable over them. The timestamp is null until the
    /// first update is applied.
    /// </summary>
    public  interface IDomainUnitTypeCache : IEnumerable<DomainUnitType>
    {
        /// <summary>
        /// UTC timestamp of the last cache update, <see langword="null"/> if there were no updates applied.
        /// </summary>
        /// <remarks>
        /// Only `Utc` is correct. Don't use if other features.
        /// </remarks>
        DateTime? CacheTimestampUtc { get; }
        
        /// <summary>
        /// Provided <see cref="DomainUnitType"/> instance.
        /// </summary>
        /// <returns>Result of the operation.</returns>
        SpfDataResult<DomainUnitType> GetUnitType(Int32 unitTypeId);
    }
}
