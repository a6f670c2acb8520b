/*
 * Immutable pairing of one unit id with its collection of scope ids; unlike the terminal version,
 * the class is not sealed.
 */
using System.Collections.Generic;

namespace Scout.Platform.Domain.Units.Scopes
{
	public class DomainUnitScopes
	{
		public readonly int UnitId;

		public readonly IReadOnlyCollection<int> ScopeIds;

		public DomainUnitScopes(int unitId, IReadOnlyCollection<int> scopeIds)
		{
			this.UnitId = unitId;
			this.ScopeIds = scopeIds;
		}
	}
}
