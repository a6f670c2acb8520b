/*
 * Wraps assigned-scope items, one per binding, in one response.
 */
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Scopes {
	public class AssignedScopesManyResponse
	{
		public AssignedScopesBindingItem[] Items { get; set; }
	}
}
