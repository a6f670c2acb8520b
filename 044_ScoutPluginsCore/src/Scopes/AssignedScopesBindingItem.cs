/*
 * Mutable pair of a binding GUID and its assigned scope ids.
 */
using System;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Scopes {
	public class AssignedScopesBindingItem
	{
		public Guid BindingId { get; set; }

		public int[] AssignedScopes { get; set; }
	}
}
