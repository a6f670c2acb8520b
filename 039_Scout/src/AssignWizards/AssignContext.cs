using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Scopes;
using ScopeCollections;

namespace AssignWizards
{
    /// <summary>
    /// State shared by the pages of the wizard that assigns terminals to a company: the units
    /// offered, the selected terminal ids, the scope tree and the company scope picked.
    /// </summary>
    internal sealed class AssignContext
    {
        private HashSet<int> _selectedDevicesIds = new HashSet<int>();

        public AssignContext(Func<ScopeDto[]> scopesProvider)
        {
            // A null provider or a null result both give an empty array, as in the share wizard.
            AvailableScopes = scopesProvider?.Invoke() ?? new ScopeDto[0];
        }

        public List<UnitViewModel> Units { get; set; }

        /// <summary>
        /// Filled by the welcome page; the scope selection page offers it.
        /// </summary>
        public TreeLookup<int, CheckOnlySharedScopeViewModel> Scopes { get; set; }

        public ScopeDto[] AvailableScopes { get; private set; }

        /// <summary>
        /// The company scope chosen on the scope selection page; null until it applies its changes.
        /// </summary>
        public int? SelectedScopeId { get; private set; }

        /// <summary>
        /// Preselection from the terminals tab.
        /// </summary>
        public void SetSelectedUnits(HashSet<int> selectedIds)
        {
            SetSelectedDevicesIds(selectedIds);
        }

        /// <summary>
        /// The terminal ids selected so far; the terminals page ticks these.
        /// </summary>
        public HashSet<int> GetExistingDevicesIds()
        {
            return _selectedDevicesIds;
        }

        public void SetSelectedDevicesIds(HashSet<int> selectedIds)
        {
            _selectedDevicesIds = selectedIds ?? new HashSet<int>();
        }

        public void ModifyScopeMenu(int scopeId)
        {
            SelectedScopeId = scopeId;
        }
    }
}
