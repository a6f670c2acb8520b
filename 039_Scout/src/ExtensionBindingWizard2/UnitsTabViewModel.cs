/*
 * Runs a two-pane tree picker in which units, grouped under their scopes, move between an
 * available pane (AllItems) and a chosen pane (ResultsItems). LoadUnitsAsync fetches unit previews
 * and builds two scope trees, one for units already in the binding configuration and one for the
 * rest. It stores the nodes on the shared ExtensionWizardContext, and OnUnitsLoaded then has
 * RebuildTreeItems read them back into id-keyed dictionaries and the two root collections.
 * LeftCommand and RightCommand move checked units between the panes, and CommitAddedUnits writes
 * the chosen ids back to the context.
 */
namespace ExtensionBindingWizard2 {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Async;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Controls.CheckableTree;
    using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
    using Scout.Plugins.Core.Scopes;
    using Scout.Plugins.Core.Units;
    using Scout.Plugins.Core.Client.Units;
    using Scout.Plugins.Core.Client.Scopes;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard;
    
    /// <summary>
    /// Pane state is kept twice: as trees in AllItems and ResultsItems, and as dictionaries keyed
    /// by scope id or unit id that point at nodes inside those trees. Moves look nodes up by id and
    /// then edit the trees through them, so the dictionaries and the trees must change together.
    /// </summary>
    internal class UnitsTabViewModel : ViewModelBase {
        private readonly ExtensionWizardContext context;
        private DelegateCommand leftCommand;

        private DelegateCommand rightCommand;

        private ObservableCollection<CheckableTreeItem> allItems;

        private ObservableCollection<CheckableTreeItem> resultsItems;

        /// <summary>
        /// Scope nodes of the available pane, keyed by ScopeId; an entry is dropped when its scope
        /// loses its last child during a move.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> allScopeItems;

        /// <summary>
        /// Unit nodes of the available pane, keyed by UnitId; one node can sit under several scope
        /// nodes at once.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> allUnitItems;

        /// <summary>
        /// Scope nodes of the chosen pane; these are separate node objects from allScopeItems, even
        /// for the same scope.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> selectedScopeItems;

        /// <summary>
        /// Unit nodes of the chosen pane; its keys are what CommitAddedUnits reports.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> selectedUnitItems;
        
        /// <summary>
        /// Configured unit ids that matched no preview, each mapped to a plain node whose Data is
        /// the id itself.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> wrongUnitItems;
        
        /// <summary>
        /// Group node in ResultsItems that holds the wrongUnitItems nodes; it is kept so MoveLeft
        /// can take it out of the pane once all its ids are gone.
        /// </summary>
        private CheckableTreeItem wrongUnitsCaption;

        private string busyTitle;

        public new string Title {
            get {
                return Resources.ExtensionBindingPageView_UnitsTabHeader;
            }
        }

        public UnitsTabViewModel(ExtensionWizardContext wizardContext) {
            allScopeItems = new Dictionary<int,CheckableTreeItem>();
            allUnitItems = new Dictionary<int,CheckableTreeItem>();
            selectedScopeItems = new Dictionary<int,CheckableTreeItem>();
            selectedUnitItems = new Dictionary<int,CheckableTreeItem>();
            wrongUnitItems = new Dictionary<int,CheckableTreeItem>();
            context = wizardContext;
            AllItems = new ObservableCollection<CheckableTreeItem>();
            ResultsItems = new ObservableCollection<CheckableTreeItem>();
            LeftCommand = new DelegateCommand(MoveLeft);
            RightCommand = new DelegateCommand(MoveRight);
        }
        
        public bool CanUnitsBeLicensed {
            get {
                return context.CanUnitsBeLicensed;
            }
        }

        public DelegateCommand LeftCommand {
            get {
                return leftCommand;
            }
            private set {
                leftCommand = value;
            }
        }

        public DelegateCommand RightCommand {
            get {
                return rightCommand;
            }
            private set {
                rightCommand = value;
            }
        }

        public ObservableCollection<CheckableTreeItem> AllItems {
            get {
                return allItems;
            }
            set {
                allItems = value;
                RaisePropertyChanged("AllItems");
            }
        }

        public ObservableCollection<CheckableTreeItem> ResultsItems {
            get {
                return resultsItems;
            }
            set {
                resultsItems = value;
                RaisePropertyChanged("ResultsItems");
            }
        }
        
        /// <summary>
        /// Adds the unit entries of both panes, chosen plus available.
        /// </summary>
        public int SelectedNodeCount {
            get { return selectedUnitItems.Count + allUnitItems.Count; }
        }
        
        public string BusyTitle {
            get {
                return busyTitle;
            }
            set {
                busyTitle = value;
                RaisePropertyChanged("BusyTitle");
            }
        }

        /// <summary>
        /// When the context has no cached scopes, this first requests them and continues in
        /// OnScopesLoaded; otherwise it loads units for the cached scopes directly. On both paths
        /// IsBusy stays true until LoadUnitsAsync finishes.
        /// </summary>
        private void LoadData() {
            BusyTitle = Resources.WizardBasic_busyTitle;
            IsBusy = true;
            IsValid = false;
            try {
                if (ScoutServerConnection.Instance.CurrentSession == null) {
                    IsBusy = false;
                    return;
                }
                if (context.Scopes == null || context.Scopes.Length == 0) {
                    ScopesModel.Instance.RequestGetAvailableScopes(OnScopesLoaded);
                }
                else {
                    LoadUnitsAsync(context.Scopes, UnitLicenseFilter.All);
                }
            }
            catch (Exception ex) {
                // Only failures while starting the request land here; LoadUnitsAsync catches its
                // own failures.
                IsValid = false;
                IsBusy = false;
                Scout.Infrastructure.Logging.LogManager.ExceptionLog.ErrorException(ex);
            }
        }

        /// <summary>
        /// Every dictionary is recreated first, so no id from an earlier build survives.
        /// </summary>
        public void RebuildTreeItems() {
            allScopeItems = new Dictionary<int, CheckableTreeItem>();
            allUnitItems = new Dictionary<int, CheckableTreeItem>();
            selectedScopeItems = new Dictionary<int, CheckableTreeItem>();
            selectedUnitItems = new Dictionary<int, CheckableTreeItem>();
            wrongUnitItems = new Dictionary<int, CheckableTreeItem>();
            // item ends up as the last scope node whose Parents list is empty. When such a node
            // exists, the available pane shows only that node and reaches the other nodes through
            // its Items.
            CheckableTreeItem item = null;
            // As stored by LoadUnitsAsync, this array holds the pruned scope nodes of every depth,
            // so every scope gets indexed here.
            foreach (CheckableTreeItem a in context.AllUnitItems ?? new CheckableTreeItem[0]) {
                if (a != null) {
                    if (a.Parents.Count == 0) {
                        item = a;
                    }
                    ScopeDto scope = a.Data as ScopeDto;
                    if (scope != null) {
                        allScopeItems[scope.ScopeId] = a;
                    }
                }
            }
            foreach (CheckableTreeItem a in context.AllUnits ?? new CheckableTreeItem[0]) {
                if (a != null) {
                    UnitScopesPreviewDto unitInfo = a.Data as UnitScopesPreviewDto;
                    if (unitInfo != null) {
                        allUnitItems[unitInfo.UnitId] = a;
                    }
                }
            }
            CheckableTreeItem selectedItem = null;
            foreach (CheckableTreeItem a in context.SelectedUnitItems ?? new CheckableTreeItem[0]) {
                if (a != null) {
                    if (a.Parents.Count == 0) {
                        selectedItem = a;
                    }
                    ScopeDto scope = a.Data as ScopeDto;
                    if (scope != null) {
                        selectedScopeItems[scope.ScopeId] = a;
                    }
                    UnitScopesPreviewDto unitInfo = a.Data as UnitScopesPreviewDto;
                    if (unitInfo != null) {
                        selectedUnitItems[unitInfo.UnitId] = a;
                    }
                }
            }
            foreach (CheckableTreeItem a in context.SelectedUnits ?? new CheckableTreeItem[0]) {
                if (a != null) {
                    UnitScopesPreviewDto unitInfo = a.Data as UnitScopesPreviewDto;
                    if (unitInfo != null) {
                        selectedUnitItems[unitInfo.UnitId] = a;
                    }
                }
            }
            // If no node is parentless, every stored node becomes a root; a null context array
            // gives an empty pane.
            AllItems = new ObservableCollection<CheckableTreeItem>(item == null ? context.AllUnitItems ?? new CheckableTreeItem[0] : new [] { item });
            ResultsItems = new ObservableCollection<CheckableTreeItem>(selectedItem == null ? context.SelectedUnitItems ?? new CheckableTreeItem[0] : new [] { selectedItem });
            // Each configured id without a preview becomes one child, labelled with the number
            // itself, under a group node appended after the scope roots.
            if (context.WrongUnits != null && context.WrongUnits.Length > 0) {
                CheckableTreeItem caption = new CheckableTreeItem(Resources.WizardExtensions_WrongUnitsHeader, null, false) { IsEnabled = true, IsChecked = false };
                foreach (int unitId in context.WrongUnits) {
                    CheckableTreeItem newItem = new CheckableTreeItem(string.Format(@"{0}", unitId), unitId, false) { IsChecked = false, IsEnabled = true };
                    caption.Items.Add(newItem);
                    wrongUnitItems[unitId] = newItem;
                }
                caption.IsEnabled = true;
                ResultsItems.Add(caption);
                wrongUnitsCaption = caption;
            }
            foreach (CheckableTreeItem a in AllItems) {
                a.IsEnabled = true;
            }
            foreach (CheckableTreeItem a in ResultsItems) {
                a.IsEnabled = true;
            }
            UpdateCounts();
        }

        private void UpdateCounts() {
            Dictionary<int, int> allVisitedScopes = new Dictionary<int, int>();
            Dictionary<int, int> resultsVisitedScopes = new Dictionary<int, int>();
            UpdateScopeCaptions(AllItems, allVisitedScopes);
            UpdateScopeCaptions(ResultsItems, resultsVisitedScopes);
        }

        /// <summary>
        /// Renames each scope at this level to "Name (n)", where n is the number of distinct units
        /// under it at any depth, then recurses into its children once per scope id. Example: scope
        /// A holds child scope B and unit 5, and B holds units 5 and 6. A's walk counts 5, then B
        /// adds only 6, so A becomes "A (2)"; the recursion then makes B "B (2)".
        /// </summary>
        private void UpdateScopeCaptions(ObservableCollection<CheckableTreeItem> items, Dictionary<int, int> visitedScopes) {
            Dictionary<int, int> countedScopes = new Dictionary<int, int>();
            Dictionary<int, int> countedUnits = new Dictionary<int, int>();
            foreach (CheckableTreeItem a in items) {
                if (a.Data is ScopeDto) {
                    ScopeDto scopeDto = a.Data as ScopeDto;
                    int uniCnt = CountUnits(a,countedScopes, countedUnits);
                    countedScopes.Clear();
                    countedUnits.Clear();
                    a.DisplayText = string.Format(@"{0} ({1})", scopeDto.Name, uniCnt);
                    // visitedScopes keeps a scope that is reached along several paths from being
                    // walked twice, and it ends recursion if a scope is among its own descendants.
                    if (!visitedScopes.ContainsKey(scopeDto.ScopeId)) {
                        visitedScopes[scopeDto.ScopeId] = scopeDto.ScopeId;
                        UpdateScopeCaptions(a.Items, visitedScopes);
                    }
                }
                else if (a.Data == null && a.DisplayText.StartsWith(Resources.WizardExtensions_WrongUnitsHeader)) {
                    int uniCnt = CountUnits(a,countedScopes, countedUnits);
                    a.DisplayText = string.Format(@"{0} ({1})", Resources.WizardExtensions_WrongUnitsHeader, uniCnt);
                }
            }
        }

        /// <summary>
        /// Both dictionaries are shared across the recursion, so a unit listed under several nested
        /// scopes counts once and each scope id is walked once.
        /// </summary>
        private int CountUnits(CheckableTreeItem item, Dictionary<int, int> countedScopes, Dictionary<int, int> countedUnits) {
            int cnt = 0;
            foreach (CheckableTreeItem a in item.Items) {
                if (a.Data is UnitScopesPreviewDto) {
                    UnitScopesPreviewDto unitInfo = a.Data as UnitScopesPreviewDto;
                    if (!countedUnits.ContainsKey(unitInfo.UnitId)) {
                        countedUnits[unitInfo.UnitId] = unitInfo.UnitId;
                        cnt++;
                    }
                }
                else if (a.Data is ScopeDto) {
                    ScopeDto scopeInfo = a.Data as ScopeDto;
                    if (!countedScopes.ContainsKey(scopeInfo.ScopeId)) {
                        countedScopes[scopeInfo.ScopeId] = scopeInfo.ScopeId;
                        cnt += CountUnits(a,countedScopes, countedUnits);
                    }
                }
            }
            return cnt;
        }

        /// <summary>
        /// Checked wrong-unit ids have no place in the available tree, so they are only dropped
        /// from wrongUnitItems, which leaves them out of what CommitAddedUnits reports.
        /// </summary>
        private void MoveLeft() {
            // The keys are collected first, because removing from a Dictionary while enumerating
            // it throws.
            List<int> keysToRemove = new List<int>(wrongUnitItems.Count);
            foreach (KeyValuePair<int, CheckableTreeItem> pair in wrongUnitItems) {
                CheckableTreeItem a = pair.Value;
                if (a != null) {
                    if (a.IsChecked == true) {
                        keysToRemove.Add(pair.Key);
                    }
                }
            }
            foreach (int key in keysToRemove) {
                wrongUnitItems.Remove(key);
                if (wrongUnitItems.Count == 0) {
                    ResultsItems.Remove(wrongUnitsCaption);
                }
            }
            // Both properties are set to null during the move so bound views see null while the
            // trees change. Setting them back makes the views read the changed collections.
            ObservableCollection<CheckableTreeItem> resultsItemsRef = ResultsItems;
            ObservableCollection<CheckableTreeItem> allItemsRef = AllItems;
            AllItems = null;
            ResultsItems = null;
            MoveCheckedUnits(resultsItemsRef, allItemsRef, selectedUnitItems, allUnitItems, selectedScopeItems, allScopeItems);
            AllItems = allItemsRef;
            ResultsItems = resultsItemsRef;
            UpdateCounts();
        }

        private void MoveRight() {
            ObservableCollection<CheckableTreeItem> allItemsRef = AllItems;
            ObservableCollection<CheckableTreeItem> resultsItemsRef = ResultsItems;
            AllItems = null;
            ResultsItems = null;
            MoveCheckedUnits(allItemsRef, resultsItemsRef, allUnitItems, selectedUnitItems, allScopeItems, selectedScopeItems);
            AllItems = allItemsRef;
            ResultsItems = resultsItemsRef;
            UpdateCounts();
        }

        /// <summary>
        /// For each checked unit in sourceUnits, the node is unchecked, detached from each source
        /// scope and added under the matching target scope. GetOrCreateTargetScope creates that
        /// target scope and any missing ancestors. The same node object goes under every one of its
        /// scopes. A unit whose scope ids match no source scope still moves between the
        /// dictionaries but is attached to no tree node.
        /// </summary>
        private void MoveCheckedUnits(ICollection<CheckableTreeItem> sourceRoots, ICollection<CheckableTreeItem> targetRoots, IDictionary<int, CheckableTreeItem> sourceUnits, IDictionary<int, CheckableTreeItem> targetUnits, IDictionary<int, CheckableTreeItem> sourceScopes, IDictionary<int, CheckableTreeItem> targetScopes) {
            List<int> movedKeys = new List<int>();
            foreach(KeyValuePair<int, CheckableTreeItem> pair in sourceUnits) {
                CheckableTreeItem checkableTreeItem = pair.Value;
                if (checkableTreeItem != null) {
                    if (checkableTreeItem.IsChecked == true) {
                        UnitScopesPreviewDto unitInfo = checkableTreeItem.Data as UnitScopesPreviewDto;
                        if (unitInfo != null) {
                            checkableTreeItem.IsChecked = false;
                            movedKeys.Add(pair.Key);
                            foreach (int scopeId in unitInfo.ScopesId ?? new int[0]) {
                                CheckableTreeItem scope = GetOrCreateTargetScope(sourceRoots, targetRoots, sourceScopes, targetScopes, scopeId, checkableTreeItem);
                                if (scope != null) {
                                    scope.Items.Add(checkableTreeItem);
                                }
                            }
                            targetUnits[pair.Key] = checkableTreeItem;
                        }
                    }
                }
            }
            // Source removal waits until enumeration of sourceUnits is over.
            foreach (int key in movedKeys) {
                sourceUnits.Remove(key);
            }
            foreach (CheckableTreeItem a in sourceRoots) {
                a.IsEnabled = true;
            }
            foreach (CheckableTreeItem a in targetRoots) {
                a.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns the target node for scopeId and prunes the source side. movedItem is removed
        /// from the source scope, and a source scope left empty is detached from its parent or from
        /// sourceRoots and dropped from sourceScopes. Returns null when the source has no node for
        /// scopeId or that node is not a scope.
        /// </summary>
        private CheckableTreeItem GetOrCreateTargetScope(ICollection<CheckableTreeItem> sourceRoots, ICollection<CheckableTreeItem> targetRoots, IDictionary<int, CheckableTreeItem> sourceScopes, IDictionary<int, CheckableTreeItem> targetScopes, int scopeId, CheckableTreeItem movedItem) {
            CheckableTreeItem citemScope;
            if (!sourceScopes.TryGetValue(scopeId, out citemScope)) {
                return null;
            }
            if (movedItem != null) {
                citemScope.Items.Remove(movedItem);
            }
            ScopeDto scope = citemScope.Data as ScopeDto;
            if (scope == null) {
                return null;
            }
            bool needAdd = false;
            CheckableTreeItem citem;
            if (!targetScopes.TryGetValue(scopeId, out citem)) {
                // The new node copies the source node's expanded state and is registered at once,
                // so later units of the same scope reuse it.
                citem = new CheckableTreeItem(scope.Name, scope, false) { IsEnabled = true, IsExpanded = citemScope.IsExpanded, IsChecked = false };
                needAdd = true;
                targetScopes[scope.ScopeId] = citem;
            }
            CheckableTreeItem itemParentScope = null;
            // The parent is handled recursively after the detach, so emptiness cascades upward.
            // Example: the only unit of C leaves, and C is taken out of B. In B's call, B is now
            // empty and leaves root A; in A's call, A is empty and leaves sourceRoots. The same
            // calls create C, B and A on the target side where needed.
            if (scope.ParentId.HasValue) {
                if (citemScope.Items.Count == 0) {
                    CheckableTreeItem itemParentScopeTemp;
                    if (sourceScopes.TryGetValue(scope.ParentId.Value, out itemParentScopeTemp) && itemParentScopeTemp != null) {
                        itemParentScopeTemp.Items.Remove(citemScope);
                        sourceScopes.Remove(scope.ScopeId);
                    }
                }
                itemParentScope = GetOrCreateTargetScope(sourceRoots, targetRoots, sourceScopes, targetScopes, scope.ParentId.Value, null);
            }
            else {
                if (citemScope.Items.Count == 0) {
                    sourceRoots.Remove(citemScope);
                    sourceScopes.Remove(scope.ScopeId);
                }
            }
            // A node that already existed is already linked into the target tree, so only new
            // nodes get inserted.
            if (!needAdd) {
                return citem;
            }
            // firstScopeCnt counts the children that are scopes or null, and the new scope is
            // inserted at that index. With children [scope X, unit 1, unit 2] it lands at index 1,
            // ahead of the units; if every child is a scope, it is appended.
            if (itemParentScope != null) {
                int firstScopeCnt = 0;
                foreach (CheckableTreeItem item in itemParentScope.Items) {
                    if (item == null || item.Data is ScopeDto) {
                        firstScopeCnt++;
                    }
                }
                if (firstScopeCnt < itemParentScope.Items.Count) {
                    itemParentScope.Items.Insert(firstScopeCnt, citem);
                }
                else {
                    itemParentScope.Items.Add(citem);
                }
            }
            else {
                // This is reached for a root scope or when the parent has no source node.
                targetRoots.Add(citem);
            }
            return citem;
        }

        /// <summary>
        /// Only non-null entries are saved. Wrong units are kept unless they were removed.
        /// </summary>
        public bool CommitAddedUnits() {
            // Wrong ids are added only when not already present, so the result holds no
            // duplicates. Always returns true.
            List<int> patt = new List<int>(selectedUnitItems.Count);
            foreach(KeyValuePair<int, CheckableTreeItem> pair in selectedUnitItems) {
                if (pair.Value != null) {
                    patt.Add(pair.Key);
                }
            }
            foreach (int wrongId in wrongUnitItems.Keys) {
                if (!patt.Contains(wrongId)) {
                    patt.Add(wrongId);
                }
            }
            context.AddedUnits = patt.ToArray();
            return true;
        }

        /// <summary>
        /// Async void, so every failure is caught here instead of reaching the caller. The service
        /// is queried by context.SelectedScopeId; the scopes argument only shapes the trees.
        /// </summary>
        public async void LoadUnitsAsync(ScopeDto[] scopes, UnitLicenseFilter filterType) {
            if (scopes == null) {
                scopes = new ScopeDto[0];
            }
            try {
                UnitScopesPreviewDtoCollection previews = await UnitsModel.Instance.GetLicensingUnitScopesPreview(context.SelectedScopeId, filterType, context.Configuration.Extensions, context.BindingId);
                // With null previews the page stays invalid and OnUnitsLoaded is not queued;
                // finally still clears IsBusy.
                if (previews == null) {
                    IsValid = false;
                    context.Scopes = new ScopeDto[0];
                    context.AllUnitItems = new CheckableTreeItem[0];
                    return;
                }
                // Each scope gets two independent nodes: scopesLookup builds the tree for
                // unconfigured units, and scopesLookupChecked builds the tree for configured ones.
                Dictionary<int, CheckableTreeItem> scopesLookup = new Dictionary<int, CheckableTreeItem>();
                List<CheckableTreeItem> uncheckedRootUnits = new List<CheckableTreeItem>();
                Dictionary<int, CheckableTreeItem> scopesLookupChecked = new Dictionary<int, CheckableTreeItem>();
                List<CheckableTreeItem> checkedRootUnits = new List<CheckableTreeItem>();
                Dictionary<int, int> checkedUnitIdsFromBindingConfig = new Dictionary<int, int>();
                Dictionary<int, int> checkedUnitIds = new Dictionary<int, int>();
                List<int> tmpSelectedUnitIds = new List<int>();
                ExtensionsLicenseBindingConfiguration extConfig = context.BindingConfiguration;
                if (extConfig != null) {
                    foreach(int a in (IEnumerable<int>)extConfig.Units ?? new Scout.Infrastructure.ReadOnlySet<int>()) {
                        checkedUnitIdsFromBindingConfig[a] = a;
                    }
                }
                foreach(ScopeDto scope in scopes) {
                    if (scope != null) {
                        scopesLookup[scope.ScopeId] = new CheckableTreeItem(scope.Name, scope, false) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                        scopesLookupChecked[scope.ScopeId] = new CheckableTreeItem(scope.Name, scope, false) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                    }
                }
                // Linking waits for a second pass so that a parent listed after its child is still
                // found. A scope whose parent is not in the array stays unlinked and becomes a
                // root.
                foreach(ScopeDto scope in scopes) {
                    if (scope != null) {
                        CheckableTreeItem item;
                        if (scope.ParentId.HasValue && scopesLookup.TryGetValue(scope.ScopeId, out item)) {
                            CheckableTreeItem parent;
                            if (scopesLookup.TryGetValue(scope.ParentId.Value, out parent)) {
                                parent.Items.Add(item);
                                if (scopesLookupChecked.TryGetValue(scope.ScopeId, out item)) {
                                    if (scopesLookupChecked.TryGetValue(scope.ParentId.Value, out parent)) {
                                        parent.Items.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }
                // Units are ordered by name, then by StateNumber, so they appear in that order
                // under each scope.
                foreach(UnitScopesPreviewDto unit in from unit in previews.UnitPreviews where unit != null orderby unit.UnitName ascending, unit.StateNumber ascending select unit) {
                    if (unit != null) {
                        CheckableTreeItem unitItem = new CheckableTreeItem(unit.UnitName, unit, false) { IsChecked = false };
                        bool checkedUnit = checkedUnitIdsFromBindingConfig.ContainsKey(unit.UnitId);
                        if (checkedUnit) {
                            checkedRootUnits.Add(unitItem);
                            tmpSelectedUnitIds.Add(unit.UnitId);
                            checkedUnitIds[unit.UnitId] = unit.UnitId;
                        }
                        else {
                            uncheckedRootUnits.Add(unitItem);
                        }
                        // A unit goes only into the tree that matches its configured state, under
                        // each listed scope found there.
                        Dictionary<int, CheckableTreeItem> lookup = checkedUnit ? scopesLookupChecked : scopesLookup;
                        foreach(int scopeId in unit.ScopesId ?? new int[0]) {
                            CheckableTreeItem scopeItem;
                            if (lookup.TryGetValue(scopeId, out scopeItem)) {
                                scopeItem.Items.Add(unitItem);
                            }
                        }
                    }
                }
                List<int> wrongItems = new List<int>();
                if (extConfig != null) {
                    foreach(int a in (IEnumerable<int>)extConfig.Units ?? new Scout.Infrastructure.ReadOnlySet<int>()) {
                        if (!checkedUnitIds.ContainsKey(a)) {
                            wrongItems.Add(a);
                        }
                    }
                }
                List<CheckableTreeItem> allItems = RemoveEmptyScopes(scopesLookup);
                List<CheckableTreeItem> resultItems = RemoveEmptyScopes(scopesLookupChecked);
                context.AllUnitItems = allItems.ToArray();
                context.AllUnits = uncheckedRootUnits.ToArray();
                context.SelectedUnitItems = resultItems.ToArray();
                context.SelectedUnits = checkedRootUnits.ToArray();
                context.Scopes = scopes;
                // AddedUnits is preset to the configured ids that have previews, before the user
                // commits anything.
                context.AddedUnits = tmpSelectedUnitIds.ToArray();
                context.WrongUnits = wrongItems.ToArray();
                ThreadExtensions.BeginInvokeInUiThread(OnUnitsLoaded);
            }
            catch (Exception ex) {
                Scout.Infrastructure.Logging.LogManager.ExceptionLog.ErrorException(ex);
                IsValid = false;
            }
            finally {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Repeats passes that detach childless nodes until a pass removes nothing, because a
        /// removal can leave the parent empty. Example A → B with no units: pass 1 keeps A, which
        /// still holds B, and removes B; pass 2 removes A; pass 3 removes nothing and stops. The
        /// result holds the surviving nodes of every depth.
        /// </summary>
        private List<CheckableTreeItem> RemoveEmptyScopes(Dictionary<int, CheckableTreeItem> scopeItems) {
            List<CheckableTreeItem> items = new List<CheckableTreeItem>(scopeItems.Count);
            foreach(KeyValuePair<int, CheckableTreeItem> kv in scopeItems) {
                items.Add(kv.Value);
            }
            bool needOneMoreCheck;
            List<CheckableTreeItem> list;
            do {
                needOneMoreCheck = false;
                list = new List<CheckableTreeItem>();
                foreach(CheckableTreeItem item in items) {
                    if (item != null) {
                        if (item.Items.Count == 0) {
                            // Iterates over a snapshot of Parents, so the loop is unaffected if a
                            // removal changes that list.
                            foreach (CheckableTreeItem parent in item.Parents.ToArray()) {
                                if (parent != null) {
                                    parent.Items.Remove(item);
                                }
                            }
                            needOneMoreCheck = true;
                        }
                        else {
                            list.Add(item);
                        }
                    }
                }
                items = list;
            } while (needOneMoreCheck);
            return list;
        }

        private void OnScopesLoaded(ScopeDtoCollection allScopes) {
            LoadUnitsAsync(allScopes.Scopes, Scout.Plugins.Core.Units.UnitLicenseFilter.All);
        }

        private void OnUnitsLoaded() {
            IsValid = true;
            RebuildTreeItems();
        }
    }
}
