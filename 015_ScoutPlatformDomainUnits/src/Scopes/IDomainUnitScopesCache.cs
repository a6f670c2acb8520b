/*
 * Read side for unit scopes: enumerates all entries, looks one up by unit id, exposes the last
 * update time, and adds or removes change observers.
 */
using System;
using System.Collections.Generic;
using Scout.Platform.Foundation.Components;
using Scout.Platform.Foundation.Components.DataChanges;

namespace Scout.Platform.Domain.Units.Scopes
{
    /// <summary>
    /// Interface for reading unit scopes.
    /// </summary>
    public interface IDomainUnitScopesCache : IEnumerable<DomainUnitScopes>
    {
        DateTime? CacheTimestampUtc { get; }

        SpfDataResult<DomainUnitScopes> GetScopes(Int32 unitId);

        void SubscribeObserver(ISpfDataChangeObserver<DomainUnitScopes> observer);

        void UnsubscribeObserver(ISpfDataChangeObserver<DomainUnitScopes> observer);
    }
}
