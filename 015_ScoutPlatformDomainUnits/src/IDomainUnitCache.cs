using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units
{
    /// <summary>
    /// Read access to cached units, and enumerable over them. GetUnitId maps a device id to a unit
    /// id. A failed lookup is reported through the result, and GetUnit then returns null Data.
    /// </summary>
    public interface IDomainUnitCache : IEnumerable<DomainUnit>
    {
        /// <summary>
        /// UTC timestamp of the last cache update, <see langword="null"/> if there were no updates applied.
        /// </summary>
        /// <remarks>
        /// Only `Utc` is correct. Don't use if other features.
        /// </remarks>
        DateTime? CacheTimestampUtc { get; }
        
        /// <summary>
        /// Provided <see cref="DomainUnit"/> instance.
        /// </summary>
        /// <returns>Result of the operation. <see cref="SpfDataResult{TData}.Data"/> is <see langword="null"/> on error.</returns>
        SpfDataResult<DomainUnit> GetUnit(Int32 unitId);
        
        /// <summary>
        /// Provides <see cref="DomainUnit.UnitId"/> of specified unit, if it is known.
        /// </summary>
        /// <param name="deviceId">Id of the observed device.</param>
        /// <returns>Unit id or error state.</returns>
        SpfDataStructResult<Int32> GetUnitId(DeviceId deviceId);
    }
}
