using System;
using System.Collections.Generic;
using Scout.Platform.Foundation.Components;
using Scout.Platform.Foundation.Components.DataChanges;

namespace Scout.Platform.Domain.Units.UnitProfiles
{
    /// <summary>
    /// Interface for reading unit profiles.
    /// </summary>
    public interface IDomainUnitProfileCache : IEnumerable<DomainUnitProfile>
    {
        /// <summary>
        /// UTC timestamp of the last cache update, <see langword="null"/> if there were no updates applied.
        /// </summary>
        /// <remarks>
        /// Only `Utc` is correct. Don't use if other features.
        /// </remarks>
        DateTime? CacheTimestampUtc { get; }

        /// <summary>
        /// Provided <see cref="DomainUnitProfile"/> instance.
        /// </summary>
        /// <returns>Result of the operation.</returns>
        SpfDataResult<DomainUnitProfile> GetUnitProfile(Int32 unitId);
        
        /// <summary>
        /// <see cref="ISpfDataChangeObserver{ISpfData}.OnDataCacheLoaded"/>, <see cref="ISpfDataChangeObserver{ISpfData}.OnDataCacheReset"/>,
        /// </summary>
        void SubscribeProfileObserver(ISpfDataChangeObserver<DomainUnitProfile> observer);
        
        /// <summary>
        /// Removes an observer that was added through SubscribeProfileObserver. The cache is
        /// enumerable over DomainUnitProfile, and GetUnitProfile looks up a profile by unit id.
        /// </summary>
        void UnsubscribeProfileObserver(ISpfDataChangeObserver<DomainUnitProfile> observer);
    }
}
