/*
 * Builds a checkable tree of scopes rooted at the context's selected scope, with each scope's
 * units hung beneath it. OnInit calls FillScopeUnitsTree, which marks the page busy and requests
 * the unit-scope preview; DriversOnLoaded handles the reply. That handler indexes units by scope
 * id in _unitsWithScopes, builds the scope hierarchy from the context's Scopes through ParentId
 * links, attaches units to each scope node and adds the finished root to the context's AllItems.
 * Header and Comment then switch to their after-load text and IsBusy is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Client.Manager.Employees.DriverBindingWizard
{
    public class EmployeeBindingWelcomePageViewModel : WizardPageViewModelBase
    {
        public EmployeeBindingWelcomePageViewModel(EmployeeBindingWizardContext context)
        {
            _unitsWithScopes = new Dictionary<int, List<CheckableTreeItem>>();
            _header = "";
            _comment = "";

            _context = context;
        }

        private readonly EmployeeBindingWizardContext _context;
        /// <summary>
        /// Keyed by scope id; each list holds the unit tree items that belong to that scope, filled
        /// when the preview arrives.
        /// </summary>
        private readonly Dictionary<int, List<CheckableTreeItem>> _unitsWithScopes;

        #region ViewModelProperties

        private string _busyTitle;

        public string BusyTitle
        {
            get { return _busyTitle; }
            set
            {
                _busyTitle = value;
                RaisePropertyChanged(() => BusyTitle);
            }
        }

        private string _header;

        public string Header
        {
            get { return _header; }
            set
            {
                if (_header == value) return;
                _header = value;
                RaisePropertyChanged(() => Header);
            }
        }

        private string _comment;

        public string Comment
        {
            get { return _comment; }
            set
            {
                if (_comment == value) return;
                _comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The page has no edits of its own to apply, so it reports success unconditionally.
        /// </summary>
        public override bool ApplyPageChanges()
        {
            return true;
        }

        public override void OnInit()
        {
            FillScopeUnitsTree();
        }

        public void FillScopeUnitsTree()
        {
            IsBusy = true;
            Header = Resources.WizardBasic_objectsPreLoad;

            // DriversOnLoaded runs as the continuation of this request; IsBusy stays true until it
            // finishes.
            UnitsModel.Instance.RequestGetUnitScopesPreview(_context.SelectedScopeId)
                      .ContinueWithUi(DriversOnLoaded);
        }

        #endregion

        #region Private methods

        private void FillUnitsWithScopes(IReadOnlyList<UnitScopesPreviewDto> items)
        {
            foreach(var unit in items)
            {
                // The label is the unit name, with the state number in parentheses when present:
                // UnitName Truck 5 and StateNumber A123 give Truck 5 (A123), while a null or empty
                // StateNumber gives just Truck 5.
                var preview = new CheckableTreeItem(string.IsNullOrEmpty(unit.StateNumber)
                                                        ? unit.UnitName
                                                        : $"{unit.UnitName} ({unit.StateNumber})",
                                                    unit);

                // The same item object is listed under every scope in ScopesId, so a unit in
                // scopes 2 and 7 appears in both lists.
                foreach(var unitScope in unit.ScopesId)
                {
                    if(_unitsWithScopes.ContainsKey(unitScope))
                        _unitsWithScopes[unitScope].Add(preview);
                    else
                        _unitsWithScopes[unitScope] = new List<CheckableTreeItem> { preview };
                }
            }
        }

        private void AddUnitsInSchemesTree(CheckableTreeItem item)
        {
            // Only scope nodes receive units; for any other node Data is not a ScopeDto and the
            // call returns.
            var scope = item.Data as ScopeDto;
            if(scope == null) return;

            if(_unitsWithScopes.ContainsKey(scope.ScopeId))
            {
                foreach(var unit in _unitsWithScopes[scope.ScopeId])
                {
                    item.Items.Add(unit);
                    unit.IsChecked = false;
                }
            }

            // Walks every child, including unit entries just added, so units reach scopes at every
            // depth.
            foreach(var scopeItem in item.Items)
                AddUnitsInSchemesTree(scopeItem);
        }

        /// <summary>
        /// Recursively copies the part of source below scopeDto: children are the scopes whose
        /// ParentId equals the current ScopeId, so with scopes 1, 2 (parent 1) and 3 (parent 2),
        /// starting at 1 gives 1 &gt; 2 &gt; 3. Returns null for a null scopeDto.
        /// </summary>
        private CheckableTreeItem FillScopeUnitsTreeForUser(ScopeDto scopeDto, IReadOnlyList<ScopeDto> source)
        {
            var currentScope = scopeDto;
            if(currentScope == null) return null;
            var scope = new CheckableTreeItem(currentScope.Name, currentScope);

            foreach(var item in source.Where(x => x.ParentId == currentScope.ScopeId))
            {
                var newChild = FillScopeUnitsTreeForUser(item, source);
                scope.Items.Add(newChild);
                newChild.IsChecked = false;
            }

            return scope;
        }

        private void DriversOnLoaded(UnitScopesPreviewDtoCollection items)
        {
            FillUnitsWithScopes(items.UnitPreviews);
            var currentScope = _context.Scopes.FirstOrDefault(x => x.ScopeId == _context.SelectedScopeId);

            var scopeItems = FillScopeUnitsTreeForUser(currentScope, _context.Scopes);

            // Units are attached only after the whole scope tree exists, because the walk needs
            // every nested scope node in place.
            AddUnitsInSchemesTree(scopeItems);

            // Published through the shared context so any code holding it can read the tree.
            _context.AllItems.Add(scopeItems);
            scopeItems.IsChecked = false;

            Header = Resources.WizardBasic_objectsAfterLoad;
            Comment = Resources.WizardBasic_terminalsAfterLoadComment;

            IsBusy = false;
        }

        #endregion
    }
}
