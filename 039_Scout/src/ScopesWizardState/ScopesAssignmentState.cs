/*
 * Holds the data that the scopes wizard pages share: units, a scope lookup, selected terminal ids,
 * an assignment, scope DTOs and an index. Pages read and write it through the accessors. The scope
 * DTOs are fetched once in the constructor and cannot be replaced from outside because their
 * setter is private.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Units;
using ScopeCollections;

#nullable enable
namespace ScopesWizardState
{
    internal sealed class ScopesAssignmentState
    {
        private List<UnitViewModel> _units;
        private TreeLookup<int, CheckOnlySharedScopeViewModel> _scopes;
        /// <summary>
        /// Stays null until SetSelectedUnitIds is first called.
        /// </summary>
        private HashSet<int>? _selectedTerminalIds;

        public List<UnitViewModel> Units
        {
            get { return _units; }
            set { _units = value; }
        }

        public TreeLookup<int, CheckOnlySharedScopeViewModel> Scopes
        {
            get { return _scopes; }
            set { _scopes = value; }
        }

        private ObjectScopesAssignment? _scopesAssignment;
        private ScopeDto[] _scopeDtos;

        private int _selectedIndex;

        public HashSet<int>? GetSelectedUnitIds()
        {
            return _selectedTerminalIds;
        }

        public void SetSelectedUnitIds(HashSet<int> selectedIds)
        {
            _selectedTerminalIds = selectedIds;
        }

        public ObjectScopesAssignment? GetAssignment()
        {
            return _scopesAssignment;
        }

        public void SetAssignment(ObjectScopesAssignment assignment)
        {
            _scopesAssignment = assignment;
        }

        public ScopeDto[] GetScopeDtos()
        {
            return _scopeDtos;
        }

        private void SetScopeDtos(ScopeDto[] scopeDtos)
        {
            _scopeDtos = scopeDtos;
        }

        public int GetSelectedIndex()
        {
            return _selectedIndex;
        }

        public void SetSelectedIndex(int index)
        {
            _selectedIndex = index;
        }

        public ScopesAssignmentState(Func<ScopeDto[]> scopesProvider)
        {
            // A null provider, or one that returns null, leaves an empty array, so GetScopeDtos
            // returns a non-null array after construction.
            ScopeDto[] scopeDtos = scopesProvider?.Invoke() ?? new ScopeDto[0];
            SetScopeDtos(scopeDtos);
        }
    }
}
