/*
 * Holds the working state of a unit-scope selection: the units, a scope lookup, the selected unit
 * ids, a scopes assignment and a selected index, all freely settable. The assignable scopes are
 * fixed when the state is constructed.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Scopes;
using ScopeCollections;

namespace UnitScopes
{
    internal class UnitScopeState
    {
        public List<UnitViewModel> Units { get; set; }

        public TreeLookup<int, Scout.Plugins.Core.Client.Manager.Scopes.CheckOnlySharedScopeViewModel> Scopes { get; set; }

        public HashSet<int> SelectedUnitIds { get; set; }

        public ObjectScopesAssignment ScopesAssignment { get; set; }

        public ScopeDto[] AvailableScopes { get; private set; }

        public int SelectedIndex { get; set; }

        public UnitScopeState(Func<ScopeDto[]> scopesFactory)
        {
            // The factory is called once, here. A null factory or a null result both give an empty
            // array, so AvailableScopes is never null.
            ScopeDto[] assignableScopes = scopesFactory != null
                ? scopesFactory()
                : new ScopeDto[0];

            if (assignableScopes == null)
            {
                assignableScopes = new ScopeDto[0];
            }

            this.AvailableScopes = assignableScopes;
        }
    }
}
