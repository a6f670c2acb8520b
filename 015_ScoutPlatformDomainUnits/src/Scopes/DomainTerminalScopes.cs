/*
 * Immutable pairing of one terminal id with the collection of scope ids linked to it, stored as
 * passed.
 */
using System.Collections.Generic;

namespace Scout.Platform.Domain.Units.Scopes
{
	public sealed class DomainTerminalScopes
	{
		public readonly int TerminalId;

		public readonly IReadOnlyCollection<int> ScopeIds;

		public DomainTerminalScopes(int terminalId, IReadOnlyCollection<int> scopeIds)
		{
			this.TerminalId = terminalId;
			this.ScopeIds = scopeIds;
		}
	}
}
