/*
 * Drives a two-tree picker that moves employees (drivers) between an unassigned tree and an
 * assigned tree, each grouping employees under their scopes. LoadEmployeesForScopes fetches driver
 * previews and splits them by whether the binding configuration already lists them. It builds both
 * scope trees, prunes empty scopes and stores the arrays in the shared ExtensionWizardContext.
 * RebuildTrees then runs on the UI thread and reads those arrays back into id-keyed maps and the
 * bound collections. The left and right commands move checked employees through Process and
 * GetParent, which keep the maps in step with the nodes. CommitAddedEmployees writes the assigned
 * ids back to the context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Scopes;

namespace ExtensionBindingWizard {
    /// <summary>
    /// RebuildTrees must run after the context arrays are filled; until then the commands work on
    /// the empty maps created by the constructor.
    /// </summary>
    internal class EmployeeBindingViewModel : ViewModelBase {
        /// <summary>
        /// Shared wizard state: the load step writes tree arrays and employee id lists here, and
        /// RebuildTrees and CommitAddedEmployees read them back.
        /// </summary>
        private readonly ExtensionWizardContext _context;
        private ObservableCollection<CheckableTreeItem> _allItems;
        private ObservableCollection<CheckableTreeItem> _resultItems;
        /// <summary>
        /// Scope id to scope node in the unassigned tree; the source scope map when moving right,
        /// the destination when moving left.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> _mapAllItems;
        /// <summary>
        /// Driver id to employee node currently in the unassigned tree.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> _selectedMapItems;
        /// <summary>
        /// Scope id to scope node in the assigned tree.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> _selectedItems;
        /// <summary>
        /// Driver id to employee node currently in the assigned tree; its keys are the ids
        /// CommitAddedEmployees stores.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> _selectedAdditionItems;
        /// <summary>
        /// Driver id to placeholder node for configured employees the server did not return; these
        /// ids are committed unless the left command removes them.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> _resultMapItems;
        /// <summary>
        /// Header node grouping the placeholders; the left command removes it from ResultsItems
        /// once no placeholder ids remain.
        /// </summary>
        private CheckableTreeItem _wrongEmployeesItem;
        private string _busyTitle;

        /// <summary>
        /// Empty maps let the commands and CommitAddedEmployees run before RebuildTrees. The right
        /// command moves checked employees into the assigned tree and the left command moves them
        /// back.
        /// </summary>
        public EmployeeBindingViewModel(ExtensionWizardContext context) {
            _mapAllItems = new Dictionary<int, CheckableTreeItem>();
            _selectedMapItems = new Dictionary<int, CheckableTreeItem>();
            _selectedItems = new Dictionary<int, CheckableTreeItem>();
            _selectedAdditionItems = new Dictionary<int, CheckableTreeItem>();
            _resultMapItems = new Dictionary<int, CheckableTreeItem>();
            _context = context;
            AllItems = new ObservableCollection<CheckableTreeItem>();
            ResultsItems = new ObservableCollection<CheckableTreeItem>();
            LeftCommand = new DelegateCommand(LeftCommand_Execute);
            RightCommand = new DelegateCommand(RightCommand_Execute);
        }

        #region Public properties

        public string Title {
            get { return Resources.ExtensionBindingPageView_EmployeesTabHeader; }
        }

        public bool CanEmployeesBeLicensed {
            get { return _context.CanEmployeesBeLicensed; }
        }

        public string BusyTitle {
            get { return _busyTitle; }
            set {
                _busyTitle = value;
                RaisePropertyChanged(() => BusyTitle);
            }
        }

        #endregion

        #region LeftCommand

        public DelegateCommand LeftCommand { get; private set; }

        #endregion

        #region RightCommand

        public DelegateCommand RightCommand { get; private set; }

        #endregion

        #region AllItems

        public ObservableCollection<CheckableTreeItem> AllItems {
            get {
                return _allItems;
            }
            set {
                _allItems = value;
                RaisePropertyChanged(() => AllItems);
            }
        }

        #endregion

        #region ResultItems

        public ObservableCollection<CheckableTreeItem> ResultsItems {
            get { return _resultItems; }
            set {
                _resultItems = value;
                RaisePropertyChanged(() => ResultsItems);
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Marks the page busy and invalid, then starts loading; IsBusy is cleared by
        /// LoadEmployeesForScopes when it finishes, and IsValid becomes true only once
        /// BindingUsersFilled runs.
        /// </summary>
        private void UpdateConfiguration() {
            BusyTitle = Resources.WizardBasic_busyTitle;
            IsBusy = true;
            IsValid = false;
            try {
                // Without a session nothing is loaded and IsValid stays false.
                if (ScoutServerConnection.Instance.CurrentSession == null) {
                    IsBusy = false;
                    return;
                }

                // With no scopes in the context, the scope list is fetched first and loading
                // continues in the callback; a null response passes null scopes, which
                // LoadEmployeesForScopes treats as an empty array.
                if (_context.Scopes == null || _context.Scopes.Length == 0) {
                    ScopesModel.Instance.RequestGetAvailableScopes(scopesCollection => {
                        LoadEmployeesForScopes(scopesCollection?.Scopes, DriverLicenseFilter.exceptExpired);
                    });
                } else {

                    LoadEmployeesForScopes(_context.Scopes, DriverLicenseFilter.exceptExpired);
                }
            } catch (Exception ex) {
                IsValid = false;
                IsBusy = false;
                LogManager.ExceptionLog.ErrorException(ex);
            }
        }

        /// <summary>
        /// Replaces every map, so ids and nodes from a previous load are dropped before the context
        /// arrays are indexed again.
        /// </summary>
        public void RebuildTrees() {
            _mapAllItems = new Dictionary<int, CheckableTreeItem>();
            _selectedMapItems = new Dictionary<int, CheckableTreeItem>();
            _selectedItems = new Dictionary<int, CheckableTreeItem>();
            _selectedAdditionItems = new Dictionary<int, CheckableTreeItem>();
            _resultMapItems = new Dictionary<int, CheckableTreeItem>();

            CheckableTreeItem wrongEmployeesItem = null;

            CheckableTreeItem root = null;
            // Indexes scope nodes of the unassigned tree; an item with no parents is taken as the
            // root, and if several exist the last one wins.
            foreach (CheckableTreeItem item in _context.AllEmployeeItems ?? new CheckableTreeItem[] { }) {
                if (item == null) {
                    continue;
                }
                if (item.Parents.Count == 0) {
                    root = item;
                }
                ScopeDto scopeDto = item.Data as ScopeDto;
                if (scopeDto != null) {
                    _mapAllItems[scopeDto.ScopeId] = item;
                }
            }

            // Employee nodes of the unassigned tree, keyed by driver id.
            foreach (CheckableTreeItem item in _context.AllEmployees ?? new CheckableTreeItem[] { })
                if (item != null) {
                    DriverScopesPreviewDto dto = item.Data as DriverScopesPreviewDto;
                    if (dto != null) {
                        _selectedMapItems[dto.DriverId] = item;
                    }
                }

            CheckableTreeItem resultRoot = null;
            // The assigned-side array can hold scope nodes and employee nodes, so each item is
            // checked for both data types.
            foreach (CheckableTreeItem item in _context.SelectedEmployeeItems ?? new CheckableTreeItem[] { }) {
                if (item == null) {
                    continue;
                }
                if (item.Parents.Count == 0) {
                    resultRoot = item;
                }
                ScopeDto dto = item.Data as ScopeDto;
                if (dto != null) {
                    _selectedItems[dto.ScopeId] = item;
                }
                DriverScopesPreviewDto driverData = item.Data as DriverScopesPreviewDto;
                if (driverData != null) {
                    _selectedAdditionItems[driverData.DriverId] = item;
                }
            }
            foreach (CheckableTreeItem item in _context.SelectedEmployees ?? new CheckableTreeItem[] { })
                if (item != null) {
                    DriverScopesPreviewDto dto = item.Data as DriverScopesPreviewDto;
                    if (dto != null) {
                        _selectedAdditionItems[dto.DriverId] = item;
                    }
                }

            // With a root found, only that node is shown at top level; otherwise every node of the
            // array is.
            AllItems = new ObservableCollection<CheckableTreeItem>(root == null ? _context.AllEmployeeItems ?? new CheckableTreeItem[] { } : new[] { root });
            ResultsItems = new ObservableCollection<CheckableTreeItem>(resultRoot == null ? _context.SelectedEmployeeItems ?? new CheckableTreeItem[] { } : new[] { resultRoot });


            // Configured ids the server did not return get a header with one placeholder child per
            // id, titled with the employee page title and the id.
            if (_context.WrongEmployees != null && _context.WrongEmployees.Length > 0) {
                wrongEmployeesItem = new CheckableTreeItem(Resources.WizardExtensions_WrongEmployeesHeader) {
                    IsEnabled = true,
                    IsChecked = false
                };

                foreach (int driverId in _context.WrongEmployees) {
                    // The placeholder's data is the bare int id, not a DriverScopesPreviewDto, so
                    // Process never moves it; only the left command's own loop handles it.
                    CheckableTreeItem item = new CheckableTreeItem(string.Format("{0} {1}", Resources.EmployeeView_EmployeePageTitle, driverId), driverId) {
                        IsChecked = false,
                        IsEnabled = true
                    };
                    wrongEmployeesItem.Items.Add(item);
                    _resultMapItems[driverId] = item;
                }
                wrongEmployeesItem.IsEnabled = true;
                ResultsItems.Add(wrongEmployeesItem);
                _wrongEmployeesItem = wrongEmployeesItem;
            }
            
            // Top-level nodes are re-enabled after every rebuild.
            foreach (CheckableTreeItem item in AllItems) {
                item.IsEnabled = true;
            }

            foreach (CheckableTreeItem item in ResultsItems) {
                item.IsEnabled = true;
            }
        }

        #endregion

        #region Process

        /// <summary>
        /// Checked placeholders are dropped from _resultMapItems first, which keeps their ids out
        /// of CommitAddedEmployees. Checked employees then move from the assigned tree to the
        /// unassigned one.
        /// </summary>
        private void LeftCommand_Execute() {
            List<int> toRemove = new List<int>(_resultMapItems.Count);
            foreach (KeyValuePair<int, CheckableTreeItem> pair in _resultMapItems) {
                CheckableTreeItem item = pair.Value;
                if (item == null || item.IsChecked != true) {
                    continue;
                }
                toRemove.Add(pair.Key);
            }

            // The header is taken out of ResultsItems once the last placeholder id is gone.
            foreach (int id in toRemove) {
                _resultMapItems.Remove(id);


                //Remove wrongEmployees node when no child nodes left
                if (_resultMapItems.Count == 0) {
                    ResultsItems.Remove(_wrongEmployeesItem);
                }
            }

            ObservableCollection<CheckableTreeItem> items = ResultsItems;
            ObservableCollection<CheckableTreeItem> list = AllItems;
            // The properties are set to null and back, raising change notifications so bound views
            // receive the modified collections again after Process.
            AllItems = null;
            ResultsItems = null;
            // Assigned side is the source here: its employees and scopes leave, and the unassigned
            // maps receive them.
            Process(items, list, _selectedAdditionItems, _selectedMapItems, _selectedItems, _mapAllItems);
            AllItems = list;
            ResultsItems = items;
        }

        /// <summary>
        /// Mirror of the left command: unassigned is the source, assigned the destination.
        /// </summary>
        private void RightCommand_Execute() {
            ObservableCollection<CheckableTreeItem> list = AllItems;
            ObservableCollection<CheckableTreeItem> items = ResultsItems;
            AllItems = null;
            ResultsItems = null;
            Process(list, items, _selectedMapItems, _selectedAdditionItems, _mapAllItems, _selectedItems);
            AllItems = list;
            ResultsItems = items;
        }

        /// <summary>
        /// Moves every checked employee from sourceMap into separateMap and reattaches its node
        /// under destination scope nodes. destMap is the source scope map and parentsMap the
        /// destination one; GetParent takes them in that order.
        /// </summary>
        private void Process(ICollection<CheckableTreeItem> items, ICollection<CheckableTreeItem> selectedItems,
            IDictionary<int, CheckableTreeItem> sourceMap, IDictionary<int, CheckableTreeItem> separateMap, IDictionary<int, CheckableTreeItem> destMap, IDictionary<int, CheckableTreeItem> parentsMap) {

            List<int> toRemove = new List<int>();
            foreach (KeyValuePair<int, CheckableTreeItem> pair in sourceMap) {
                CheckableTreeItem item = pair.Value;
                // Scope nodes and placeholders are skipped; only checked employee nodes move.
                if (item == null || item.IsChecked != true) { continue; }
                DriverScopesPreviewDto employeeDto = item.Data as DriverScopesPreviewDto;
                if (employeeDto == null) {
                    continue;
                }
                // The node arrives unchecked, so a second command does not move it back.
                item.IsChecked = false;
                toRemove.Add(pair.Key);
                // One move per scope of the employee: a driver in scopes 3 and 7 is detached from
                // both source scope nodes and added under both destination scope nodes as the same
                // node object.
                foreach (int scopeId in employeeDto.ScopesId ?? new int[] { }) {
                    CheckableTreeItem parentItem = GetParent(items, selectedItems, destMap, parentsMap, scopeId, item);
                    if (parentItem != null) {
                        parentItem.Items.Add(item);
                    }
                }
                // Removal from sourceMap is deferred to the loop below because a Dictionary cannot
                // be changed while it is enumerated.
                separateMap[pair.Key] = item;
            }

            foreach (int id in toRemove) {
                sourceMap.Remove(id);
            }

            // Top-level nodes on both sides are re-enabled after the move.
            foreach (CheckableTreeItem treeItem in items) {
                treeItem.IsEnabled = true;
            }

            foreach (CheckableTreeItem treeItem in selectedItems) {
                treeItem.IsEnabled = true;
            }
        }

        /// <summary>
        /// Detaches childItem from the source scope rootId and prunes that scope, and emptied
        /// ancestors, from the source tree and map. Returns the matching destination scope node,
        /// creating it and its ancestors as needed.
        /// </summary>
        private CheckableTreeItem GetParent(ICollection<CheckableTreeItem> items, ICollection<CheckableTreeItem> selectedItems, IDictionary<int, CheckableTreeItem> dictionary, IDictionary<int, CheckableTreeItem> destMap, int rootId, CheckableTreeItem childItem) {
            CheckableTreeItem item;
            // An id missing from the source map yields null, and Process then adds the employee
            // under no scope for that id.
            if (!dictionary.TryGetValue(rootId, out item)) {
                return null;
            }
            if (childItem != null) {
                // Ancestor calls pass null, so only the employee's direct scope loses a child.
                item.Items.Remove(childItem);
            }
            ScopeDto scopeDto = item.Data as ScopeDto;
            if (scopeDto == null) {
                return null;
            }

            bool isNew = false;
            CheckableTreeItem scopeItem;
            // Reuses the destination scope node if one exists, otherwise creates it with the
            // source node's expansion state and registers it.
            if (!destMap.TryGetValue(rootId, out scopeItem)) {
                scopeItem = new CheckableTreeItem(scopeDto.Name, scopeDto) {IsEnabled = true, IsExpanded = item.IsExpanded, IsChecked = false};
                isNew = true;
                destMap[scopeDto.ScopeId] = scopeItem;
            } 

            CheckableTreeItem parentScopeItem = null;
            // An emptied source scope is detached from its source parent and unmapped, then the
            // call recurses upward so the parent is pruned too if it is now empty.
            if (scopeDto.ParentId != null) {
                if (item.Items.Count == 0) {
                    CheckableTreeItem parentCheckableTreeItem;
                    if (dictionary.TryGetValue(scopeDto.ParentId.Value, out parentCheckableTreeItem)) {
                        if (parentCheckableTreeItem != null) {
                            parentCheckableTreeItem.Items.Remove(item);
                            dictionary.Remove(scopeDto.ScopeId);
                        }
                    }
                }
                // The recursion also ensures the destination ancestor chain exists; its return
                // value is where a new scope node is inserted.
                parentScopeItem = GetParent(items, selectedItems, dictionary, destMap,scopeDto.ParentId.Value, null);
            } else {
                // A top-level source scope that is now empty leaves the source collection itself.
                if (item.Items.Count == 0) {
                    items.Remove(item);
                    dictionary.Remove(scopeDto.ScopeId);
                }
            }

            // New scope nodes go after the parent's existing scope children. Example: children
            // [ScopeA, Driver1, Driver2] count one scope, so the new node is inserted at index 1,
            // before Driver1.
            if (isNew) {
                if (parentScopeItem != null) {
                    int index = 0;
                    foreach (CheckableTreeItem checkableTreeItem in parentScopeItem.Items) {
                        if (checkableTreeItem == null || checkableTreeItem.Data is ScopeDto) {
                            index++;
                        }
                    }

                    if (index < parentScopeItem.Items.Count) {
                        parentScopeItem.Items.Insert(index, scopeItem);
                    } else {
                        parentScopeItem.Items.Add(scopeItem);
                    }
                    
                } else {
                    // With no destination parent found, the new scope becomes a top-level node of
                    // the destination collection.
                    selectedItems.Add(scopeItem);
                }
            }

            return scopeItem;
        }

        /// <summary>
        /// Stores the ids of every driver now on the assigned side. Ids that exist only as "not
        /// found" placeholders are kept unless they were removed. Always returns true.
        /// </summary>
        public bool CommitAddedEmployees() {
            List<int> ids = new List<int>(_selectedAdditionItems.Count);

            foreach (KeyValuePair<int, CheckableTreeItem> pair in _selectedAdditionItems) {
                if (pair.Value == null) {
                    continue;
                }
                ids.Add(pair.Key);
            }

            // Placeholder ids are appended only if not already present, so an id never appears
            // twice.
            foreach (int wrongId in _resultMapItems.Keys) {
                if (!ids.Contains(wrongId)) {
                    ids.Add(wrongId);
                }
            }

            _context.AddedEmployees = ids.ToArray();

            return true;
        }

        #endregion

        #region Load data

        /// <summary>
        /// async void: callers cannot await it, so every failure is caught and logged here, and
        /// IsBusy is cleared in the finally block.
        /// </summary>
        public async void LoadEmployeesForScopes(ScopeDto[] scopes, DriverLicenseFilter filterType) {
            scopes = scopes ?? new ScopeDto[0];
            try {
                DriverScopesPreviewDtoCollection driversByFilter = await DriversModel.Instance.GetLicensingDriverScopesPreview(_context.SelectedScopeId, filterType, _context.Configuration.Extensions, _context.BindingId);

                // With no server result, the page stays invalid, scopes and unassigned items in
                // the context are cleared, and no rebuild is dispatched.
                if (driversByFilter == null) {
                    IsValid = false;
                    _context.Scopes = new ScopeDto[0];
                    _context.AllEmployeeItems = new CheckableTreeItem[0];
                    return;
                }

                Dictionary<int, CheckableTreeItem> scopesToItemMap = new Dictionary<int, CheckableTreeItem>();
                List<CheckableTreeItem> driversToItem = new List<CheckableTreeItem>();
                Dictionary<int, CheckableTreeItem> resultScopesToItemMap = new Dictionary<int, CheckableTreeItem>();
                List<CheckableTreeItem> driversResultToItem = new List<CheckableTreeItem>();

                // Used as a set of driver ids already listed in the binding configuration.
                Dictionary<int, int> allEmployees = new Dictionary<int, int>();
                Dictionary<int, int> selectedEmployees = new Dictionary<int, int>();
                List<int> employeesAddedNow = new List<int>();

                //Fill empployees
                // active
                ExtensionsLicenseBindingConfiguration bindingConfiguration = _context.BindingConfiguration;
                // A null Employees set is read as empty.
                if(bindingConfiguration != null)
                    foreach (int id in (IEnumerable<int>)bindingConfiguration.Employees ?? new ReadOnlySet<int>()) {
                        allEmployees[id] = id;
                    }

                // Two node sets per scope, since a node can sit in only one tree: one for the
                // unassigned side, one for the assigned side.
                foreach (ScopeDto s in scopes) {
                    if (s == null) continue;
                    scopesToItemMap[s.ScopeId] = new CheckableTreeItem(s.Name, s) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                    resultScopesToItemMap[s.ScopeId] = new CheckableTreeItem(s.Name, s) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                }
                foreach (ScopeDto scopeDto in scopes) {
                    if (scopeDto == null) {
                        continue;
                    }
                    // Links each scope under its parent; the assigned-side link is made only when
                    // the unassigned-side link succeeded, and both maps share the same keys.
                    if (scopeDto.ParentId != null) {
                        CheckableTreeItem item;
                        if (scopesToItemMap.TryGetValue(scopeDto.ScopeId, out item))
                            if (scopesToItemMap.TryGetValue(scopeDto.ParentId.Value, out CheckableTreeItem parentItem)) {
                                parentItem.Items.Add(item);
                                if (resultScopesToItemMap.TryGetValue(scopeDto.ScopeId, out item))
                                    if (resultScopesToItemMap.TryGetValue(scopeDto.ParentId.Value, out parentItem)) {
                                        parentItem.Items.Add(item);
                                    }
                            }
                    }
                }
                // Employees are listed by last name, then first name, then patronymic.
                IOrderedEnumerable<DriverScopesPreviewDto> drivers = driversByFilter.DriverPreviews.Where(driver => driver != null)
                    .OrderBy(driver => driver.LastName)
                    .ThenBy(driver => driver.FirstName)
                    .ThenBy(driver => driver.PatronymicName);

                foreach (DriverScopesPreviewDto driver in drivers) {
                    if (driver == null) {
                        continue;
                    }
                    CheckableTreeItem controlItem = new CheckableTreeItem(driver.LastName + " " + driver.FirstName + " " + driver.PatronymicName, driver) { IsChecked = false };

                    // Already-configured drivers go to the assigned side and count as added; all
                    // others go to the unassigned side.
                    bool selected = allEmployees.ContainsKey(driver.DriverId);

                    if (selected) {
                        driversResultToItem.Add(controlItem);
                        employeesAddedNow.Add(driver.DriverId);
                        selectedEmployees[driver.DriverId] = driver.DriverId;
                    } else {
                        driversToItem.Add(controlItem);
                    }

                    Dictionary<int, CheckableTreeItem> itemIds = selected ? resultScopesToItemMap : scopesToItemMap;

                    // The same employee node is added under every listed scope present on its
                    // side; unknown scope ids are ignored.
                    foreach (int scopeId in driver.ScopesId ?? new int[] { }) {
                        CheckableTreeItem scopeControl;
                        if (itemIds.TryGetValue(scopeId, out scopeControl)) {
                            scopeControl.Items.Add(controlItem);
                        }
                    }
                }

                // Configured ids absent from the server result become the placeholder entries
                // built by RebuildTrees.
                List<int> employeesNotFoundInAllTree = new List<int>();
                if (bindingConfiguration != null)
                    foreach (int employee in (IEnumerable<int>)bindingConfiguration.Employees ?? new ReadOnlySet<int>()) {
                        if (selectedEmployees.ContainsKey(employee)) {
                            continue;
                        }

                        employeesNotFoundInAllTree.Add(employee);
                    }

                // Scopes with no employees anywhere beneath them are removed from both trees.
                IEnumerable<CheckableTreeItem> res1 = RemoveNotBindedScopes(scopesToItemMap);
                IEnumerable<CheckableTreeItem> res2 = RemoveNotBindedScopes(resultScopesToItemMap);

                // active
                _context.AllEmployeeItems = res1.ToArray();
                // Publishes the results to the shared context, replacing AddedEmployees with the
                // drivers already bound.
                _context.AllEmployees = driversToItem.ToArray();
                _context.SelectedEmployeeItems = res2.ToArray();
                _context.SelectedEmployees = driversResultToItem.ToArray();
                _context.Scopes = scopes;
                _context.AddedEmployees = employeesAddedNow.ToArray();
                _context.WrongEmployees = employeesNotFoundInAllTree.ToArray();
                // RebuildTrees replaces bound collections, so it is marshalled to the UI thread.
                ThreadExtensions.BeginInvokeInUiThread(BindingUsersFilled);
            } catch (Exception ex) {
                LogManager.ExceptionLog.ErrorException(ex);
                IsValid = false;
            } finally {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns the scope nodes of the map that still have children, at every depth. It
        /// repeatedly detaches childless nodes from their parents.
        /// </summary>
        private List<CheckableTreeItem> RemoveNotBindedScopes(Dictionary<int, CheckableTreeItem> controlDictionary) {
            List<CheckableTreeItem> results = new List<CheckableTreeItem>(controlDictionary.Count);
            foreach (KeyValuePair<int, CheckableTreeItem> pair in controlDictionary) {
                  results.Add(pair.Value);
            }

            bool found;
            List<CheckableTreeItem> newItems;
            // Removing a leaf can empty its parent, so passes repeat until one removes nothing.
            // Example: A contains only an empty B; B goes in one pass, A in the same pass or the
            // next, and a final pass finds nothing.
            do {
                found = false;
                newItems = new List<CheckableTreeItem>();
                foreach (CheckableTreeItem controlItem in results) {
                    if (controlItem == null) { continue; }

                    if (!controlItem.Items.Any() ) {
                        // Iterates a copy of Parents, since removing the node from a parent's
                        // Items may change that collection.
                        foreach (CheckableTreeItem checkableTreeItem in controlItem.Parents.ToArray() ) {
                            if (checkableTreeItem == null) {
                                continue;
                            }
                            checkableTreeItem.Items.Remove(controlItem);
                            
                        }
                        found = true;
                    } else {
                        newItems.Add(controlItem);
                    }
                }
                results = newItems;
            } while (found);

            // After the last pass newItems equals results, so the surviving nodes are returned.
            return newItems;
        }

        #endregion

        /// <summary>
        /// Runs on the UI thread after a successful load: marks the page valid and rebuilds both
        /// trees from the context.
        /// </summary>
        private void BindingUsersFilled() {
            IsValid = true;
            RebuildTrees();
        }
    }
}
