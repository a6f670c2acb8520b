/*
 * Write side for unit scopes: updates them or deletes them by unit id.
 */
using System;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units.Scopes
{
    public interface IDomainUnitScopesProducer
    {
        SpfResult UpdateUnitScopes(DomainUnitScopes unitScopes);

        SpfResult DeleteUnitScopes(Int32 unitId);
    }
}
