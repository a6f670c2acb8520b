/*
 * Backs a wizard page that binds terminals to a license by moving them between two checkable
 * trees: AllItems on the left holds unbound scopes and terminals, ResultsItems on the right holds
 * the chosen ones. Refresh rebuilds both trees and their lookup dictionaries from the shared
 * wizard context. The left and right commands move checked terminals across, rebuilding each
 * terminal's scope path on the destination side and pruning source scopes that become empty. After
 * each change, scope captions are refreshed with their terminal counts. ApplyPageChanges writes
 * the right-hand terminal ids back to the context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Licensing;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense.BindingWizard
{
    public class BasicBindingPageViewModel : BindingPageViewModelBase
    {
        /// <summary>
        /// Shared wizard state; Refresh reads it and ApplyPageChanges writes AddedTerminals back
        /// into it.
        /// </summary>
        private readonly BasicWizardContext _wizardContext;

        private string _busyTitle;

        /// <summary>
        /// Left-hand tree roots; the two dictionaries below index the same items by ScopeId and
        /// DeviceId so MoveItems can find them without walking the tree.
        /// </summary>
        private ObservableCollection<CheckableTreeItem> _allItems;
        private Dictionary<int, CheckableTreeItem> _allItemsScopes;
        private Dictionary<DeviceId, CheckableTreeItem> _allItemsTerminals;

        /// <summary>
        /// Right-hand counterparts of the left dictionaries; the keys of _resultsItemsTerminals
        /// become the bound terminals in ApplyPageChanges.
        /// </summary>
        private Dictionary<int, CheckableTreeItem> _resultsItemsScopes;
        private Dictionary<DeviceId, CheckableTreeItem> _resultsItemsTerminals;

        /// <summary>
        /// Items listed under _wrongTerminalsHeader, keyed by the DeviceId each one displays; this
        /// dictionary is the only thing LeftCommand consults to decide when the header disappears.
        /// </summary>
        private Dictionary<DeviceId, CheckableTreeItem> _affectedTerminals;
        private CheckableTreeItem _wrongTerminalsHeader;

        private ObservableCollection<CheckableTreeItem> _resultsItems;

        public string BusyTitle
        {
            get { return _busyTitle; }
            set
            {
                _busyTitle = value;
                RaisePropertyChanged("BusyTitle");
            }
        }

        public ObservableCollection<CheckableTreeItem> AllItems
        {
            get { return _allItems; }
            private set
            {
                _allItems = value;
                RaisePropertyChanged("AllItems");
            }
        }

        protected override int NumberOfAddedAmongAffectedObjects
        {
            // Except yields a distinct set difference. With initial {A,B} and current {B,C}, this
            // returns 1 (C) and the removed count below also returns 1 (A).
            get { return _wizardContext.AddedTerminals.Except(_wizardContext.InitiallyAddedTerminals).Count(); }
        }

        protected override int NumberOfRemovedAmongAffectedObjects
        {
            get { return _wizardContext.InitiallyAddedTerminals.Except(_wizardContext.AddedTerminals).Count(); }
        }

        protected override int NumberOfAllObjects
        {
            // Counts terminals on both sides, so a move leaves the total unchanged; wrong
            // terminals are held in _affectedTerminals and are not included.
            get { return _allItemsTerminals.Count + _resultsItemsTerminals.Count; }
        }

        #region ResultsItems

        public ObservableCollection<CheckableTreeItem> ResultsItems
        {
            get { return _resultsItems; }
            private set
            {
                _resultsItems = value;
                RaisePropertyChanged("ResultsItems");
            }
        }

        #endregion ResultsItems

        #region Configuration

        private ILicenseConfiguration _configuration;

        /// <summary>
        /// Filled from the wizard context in Refresh; the setter raises no change notification.
        /// </summary>
        public ILicenseConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                _configuration = value;
            }
        }

        #endregion Configuration

        #region BindingConfiguration

        private ILicenseBindingConfiguration _bindingConfiguration;

        public ILicenseBindingConfiguration BindingConfiguration
        {
            get { return _bindingConfiguration; }
            set
            {
                _bindingConfiguration = value;
            }
        }

        #endregion BindingConfiguration

        #region LeftCommand

        public DelegateCommand LeftCommand { get; private set; }

        #endregion LeftCommand

        #region RightCommand

        public DelegateCommand RightCommand { get; private set; }

        #endregion RightCommand

        public BasicBindingPageViewModel(BasicWizardContext context)
        {
            // Empty dictionaries let the counting properties work before OnInit; Refresh replaces
            // all of them.
            _allItemsScopes = new Dictionary<int, CheckableTreeItem>();
            _allItemsTerminals = new Dictionary<DeviceId, CheckableTreeItem>();

            _resultsItemsScopes = new Dictionary<int, CheckableTreeItem>();
            _resultsItemsTerminals = new Dictionary<DeviceId, CheckableTreeItem>();

            _affectedTerminals = new Dictionary<DeviceId, CheckableTreeItem>();

            _wizardContext = context;
            AllItems = new ObservableCollection<CheckableTreeItem>();
            ResultsItems = new ObservableCollection<CheckableTreeItem>();

            #region LeftCommand

            LeftCommand = new DelegateCommand(() =>
            {
                // Keys are gathered first and removed in a second loop, because removing from a
                // Dictionary while enumerating it throws.
                var affectedTerminalsToRemove = new List<DeviceId>(_affectedTerminals.Count);
                foreach (var kvp in _affectedTerminals)
                {
                    var checkableTreeItem = kvp.Value;
                    if (checkableTreeItem != null)
                        if (checkableTreeItem.IsChecked == true)
                            affectedTerminalsToRemove.Add(kvp.Key);
                }
                foreach (var terminalId in affectedTerminalsToRemove)
                {
                    _affectedTerminals.Remove(terminalId);
                    // Once no wrong terminals remain in the dictionary, the header is dropped from
                    // the right-hand tree.
                    if (_affectedTerminals.Count == 0)
                        ResultsItems.Remove(_wrongTerminalsHeader);
                }

                var resultsItems = ResultsItems;
                var allItems = AllItems;

                // Bindings see both properties cleared while MoveItems rebuilds the trees, then
                // receive the same instances again, so each view re-reads them once after the
                // move.
                AllItems = null;
                ResultsItems = null;

                // Same move as RightCommand with the sides swapped: the results collections and
                // dictionaries act as the source.
                MoveItems(resultsItems, allItems, _resultsItemsTerminals, _allItemsTerminals, _resultsItemsScopes, _allItemsScopes);

                AllItems = allItems;
                ResultsItems = resultsItems;

                // Runs after the collections are restored; CheckItemsCount enumerates the
                // properties and needs them non-null.
                ValidateItemsByState();
            });

            #endregion LeftCommand

            #region RightCommand

            RightCommand = new DelegateCommand(() =>
            {
                var leftItems = AllItems;
                var rightItems = ResultsItems;

                AllItems = null;
                ResultsItems = null;

                MoveItems(leftItems, rightItems, _allItemsTerminals, _resultsItemsTerminals, _allItemsScopes, _resultsItemsScopes);

                AllItems = leftItems;
                ResultsItems = rightItems;

                ValidateItemsByState();
            });

            #endregion RightCommand
        }

        /// <summary>
        /// Moves every checked terminal from the left dictionaries to the right ones. Each such
        /// terminal is unchecked, detached from its source scopes and attached under a matching
        /// destination scope for every id in its ScopesId. A terminal whose scope ids are all
        /// absent from leftItemsScopes still changes dictionaries but appears in no tree.
        /// Afterwards every root item on both sides is re-enabled.
        /// </summary>
        private void MoveItems(ICollection<CheckableTreeItem> leftScopeCollection,
            ICollection<CheckableTreeItem> rightScopeCollection,
            IDictionary<DeviceId, CheckableTreeItem> leftTerminals,
            IDictionary<DeviceId, CheckableTreeItem> rightTerminals,
            IDictionary<int, CheckableTreeItem> leftItemsScopes,
            IDictionary<int, CheckableTreeItem> rightItemsScopes)
        {
            var terminalsToRemove = new List<DeviceId>();
            foreach (var kvp in leftTerminals)
            {
                var terminal = kvp.Value;
                if (terminal == null)
                    continue;
                if (terminal.IsChecked != true)
                    continue;
                var terminalData = terminal.Data as TerminalPreviewDto;
                // Items carrying any other data are not moved and stay checked.
                if (terminalData == null)
                    continue;
                terminal.IsChecked = false;
                terminalsToRemove.Add(kvp.Key);

                var terminalScopesId = terminalData.ScopesId;
                // A null ScopesId is treated as no scopes.
                foreach (var terminalScopeId in terminalScopesId ?? new int[0])
                {
                    var scope = CreateScopeInTree(leftScopeCollection, rightScopeCollection, leftItemsScopes, rightItemsScopes, terminalScopeId, terminal);
                    if (scope != null)
                    {
                        // The same item instance is added under every destination scope it belongs
                        // to.
                        scope.Items.Add(terminal);
                    }
                }
                // Indexer assignment overwrites an existing entry for the same DeviceId instead of
                // throwing.
                rightTerminals[kvp.Key] = terminal;
            }
            foreach (var terminalId in terminalsToRemove)
            {
                leftTerminals.Remove(terminalId);
            }
            foreach (var checkableTreeItem in leftScopeCollection) checkableTreeItem.IsEnabled = true;
            foreach (var checkableTreeItem in rightScopeCollection) checkableTreeItem.IsEnabled = true;
        }

        /// <summary>
        /// Returns the destination copy of scope scopeId, creating it and its ancestors when
        /// needed, or null when the source side has no such ScopeDto scope. Along the way child is
        /// detached from the source scope, and a source scope left with no items is removed from
        /// its parent or from the root collection and from leftItemsScopes. The method recurses up
        /// ParentId with a null child, because by then the emptied scope has already been detached
        /// from that parent.
        /// </summary>
        private CheckableTreeItem CreateScopeInTree(
            ICollection<CheckableTreeItem> leftScopeCollection,
            ICollection<CheckableTreeItem> rightScopeCollection,
            IDictionary<int, CheckableTreeItem> leftItemsScopes,
            IDictionary<int, CheckableTreeItem> rightItemsScopes,
            int scopeId, CheckableTreeItem child)
        {
            CheckableTreeItem scope;
            if (!leftItemsScopes.TryGetValue(scopeId, out scope))
            {
                return null;
            }
            if (child != null)
                scope.Items.Remove(child);

            var scopeData = scope.Data as ScopeDto;
            if (scopeData == null)
                return null;

            var isNewScope = false;
            CheckableTreeItem newScope;
            if (!rightItemsScopes.TryGetValue(scopeId, out newScope))
            {
                // The destination scope is a new item sharing the source ScopeDto and expansion
                // state, not the source item itself.
                newScope = new CheckableTreeItem(scopeData.Name, scopeData, false)
                {
                    IsEnabled = true,
                    IsExpanded = scope.IsExpanded,
                    IsChecked = false,
                };
                isNewScope = true;
                rightItemsScopes[scopeData.ScopeId] = newScope;
            }

            CheckableTreeItem newParentScope = null;
            if (scopeData.ParentId.HasValue)
            {
                // The emptiness test runs after child was removed above, so the last terminal
                // leaving a scope removes the scope too.
                if (scope.Items.Count == 0)
                {
                    CheckableTreeItem parent;
                    if (leftItemsScopes.TryGetValue(scopeData.ParentId.Value, out parent) && parent != null)
                    {
                        parent.Items.Remove(scope);
                        // The dictionary entry is dropped only when the parent was found, so a
                        // scope whose parent is missing stays indexed.
                        leftItemsScopes.Remove(scopeData.ScopeId);
                    }
                }
                newParentScope = CreateScopeInTree(leftScopeCollection, rightScopeCollection, leftItemsScopes, rightItemsScopes, scopeData.ParentId.Value, null);
            }
            else
            {
                if (scope.Items.Count == 0)
                {
                    leftScopeCollection.Remove(scope);
                    leftItemsScopes.Remove(scopeData.ScopeId);
                }
            }

            // An existing destination scope is already linked into its tree, so only new scopes
            // are placed below.
            if (!isNewScope)
                return newScope;

            if (newParentScope != null)
            {
                // Counts the parent's scope (or null) entries so the new scope is inserted after
                // them. For Items [S1, S2, T1], itemsCount is 2, which is less than 3, so the new
                // scope lands at index 2, before T1; with only scopes it is appended.
                var itemsCount = 0;
                foreach (CheckableTreeItem item in newParentScope.Items)
                {
                    if (item == null || item.Data is ScopeDto)
                        itemsCount++;
                }
                if (itemsCount < newParentScope.Items.Count)
                {
                    newParentScope.Items.Insert(itemsCount, newScope);
                }
                else
                {
                    newParentScope.Items.Add(newScope);
                }
            }
            else
            {
                // With no parent, or a parent id missing on the source side, the new scope becomes
                // a root of the destination tree.
                rightScopeCollection.Add(newScope);
            }
            return newScope;
        }

        /// <summary>
        /// Rebuilds all page state from the wizard context; called from OnInit. Earlier
        /// dictionaries and the wrong-terminal mapping are discarded.
        /// </summary>
        public void Refresh()
        {
            Configuration = _wizardContext.Configuration;
            BindingConfiguration = _wizardContext.BindingConfiguration;

            _allItemsScopes = new Dictionary<int, CheckableTreeItem>();
            _allItemsTerminals = new Dictionary<DeviceId, CheckableTreeItem>();

            _resultsItemsScopes = new Dictionary<int, CheckableTreeItem>();
            _resultsItemsTerminals = new Dictionary<DeviceId, CheckableTreeItem>();

            _affectedTerminals = new Dictionary<DeviceId, CheckableTreeItem>();

            CheckableTreeItem independentScope = null;
            foreach (var scope in _wizardContext.AllItems ?? new CheckableTreeItem[0])
            {
                if (scope != null)
                {
                    // A scope with no parents is a root; if several exist, the last one wins.
                    if (scope.Parents.Count == 0)
                        independentScope = scope;

                    var scopeData = scope.Data as ScopeDto;
                    if (scopeData != null)
                    {
                        _allItemsScopes[scopeData.ScopeId] = scope;
                    }
                }
            }
            foreach (var terminal in _wizardContext.AllTerminals ?? new CheckableTreeItem[0])
            {
                if (terminal != null)
                {
                    var terminalData = terminal.Data as TerminalPreviewDto;
                    if (terminalData != null)
                    {
                        _allItemsTerminals[terminalData.DeviceId] = terminal;
                    }
                }
            }
            CheckableTreeItem checkedIndependentScope = null;
            // Selected items can hold terminals as well as scopes, so both dictionaries on the
            // right are filled here.
            foreach (var scope in _wizardContext.SelectedItems ?? new CheckableTreeItem[0])
            {
                if (scope != null)
                {
                    if (scope.Parents.Count == 0)
                        checkedIndependentScope = scope;

                    var scopeData = scope.Data as ScopeDto;
                    if (scopeData != null)
                    {
                        _resultsItemsScopes[scopeData.ScopeId] = scope;
                    }
                    var terminalData = scope.Data as TerminalPreviewDto;
                    if (terminalData != null)
                    {
                        _resultsItemsTerminals[terminalData.DeviceId] = scope;
                    }
                }
            }
            foreach (var terminal in _wizardContext.SelectedTerminals ?? new CheckableTreeItem[0])
            {
                if (terminal != null)
                {
                    var terminalData = terminal.Data as TerminalPreviewDto;
                    if (terminalData != null)
                    {
                        // SelectedTerminals is read last, so its item replaces a SelectedItems
                        // entry with the same DeviceId.
                        _resultsItemsTerminals[terminalData.DeviceId] = terminal;
                    }
                }
            }

            // With a root scope only that root is shown, its children reached through Items;
            // without one the whole flat list becomes the top level.
            AllItems = new ObservableCollection<CheckableTreeItem>(independentScope == null
                ? _wizardContext.AllItems ?? new CheckableTreeItem[0]
                : new[]
                {
                    independentScope
                });
            ResultsItems = new ObservableCollection<CheckableTreeItem>(checkedIndependentScope == null
                ? _wizardContext.SelectedItems ?? new CheckableTreeItem[0]
                : new[]
                {
                    checkedIndependentScope
                });

            if (_wizardContext.WrongTerminals != null && _wizardContext.WrongTerminals.Length > 0)
            {
                // Data is null here; CheckItemsCount relies on that plus the caption prefix to
                // recognise the header.
                _wrongTerminalsHeader = new CheckableTreeItem(Resources.WizardBasic_wrongTerminalsHeader, null, false)
                {
                    IsEnabled = true,
                    IsChecked = false
                };

                foreach (var wrongTerminal in _wizardContext.WrongTerminals)
                {
                    // Caption is the serial id, or empty, followed by the device type title, e.g.
                    // "12345 (Title)".
                    var wrongTerminalItem = new CheckableTreeItem(
                        string.Format("{0} ({1})",
                            wrongTerminal.SerialId ?? string.Empty,
                            DeviceTypeModel.Instance.GetDeviceTypeTitle(wrongTerminal.DeviceType)),
                        wrongTerminal,
                        false)
                    {
                        IsChecked = false,
                        IsEnabled = true
                    };
                    _wrongTerminalsHeader.Items.Add(wrongTerminalItem);
                    // The DeviceId itself is the item's Data, which is why CountScopeItems counts
                    // DeviceId entries.
                    _affectedTerminals[wrongTerminal] = wrongTerminalItem;
                }
                _wrongTerminalsHeader.IsEnabled = true;
                ResultsItems.Add(_wrongTerminalsHeader);
            }

            foreach (var allItem in AllItems)
            {
                allItem.IsEnabled = true;
            }
            foreach (var resultsItem in ResultsItems)
            {
                resultsItem.IsEnabled = true;
            }

            ValidateItemsByState();
        }

        /// <summary>
        /// Refreshes item-count captions on both trees; each tree gets its own visited set, so a
        /// scope shown on both sides is labelled in each.
        /// </summary>
        private void ValidateItemsByState()
        {
            var allItems = new HashSet<int>();
            var resultsItems = new HashSet<int>();

            CheckItemsCount(AllItems, allItems);
            CheckItemsCount(ResultsItems, resultsItems);
        }

        /// <summary>
        /// Recursive pass over scope items; the visited set stops a scope id already seen in this
        /// tree from being walked again.
        /// </summary>
        private void CheckItemsCount(ObservableCollection<CheckableTreeItem> collection, HashSet<int> scopes)
        {
            foreach (var collectionItem in collection)
            {
                if (collectionItem.Data is ScopeDto)
                {
                    var scope = collectionItem.Data as ScopeDto;

                    var itemsCount = CountScopeItems(collectionItem);

                    // The caption is rebuilt from scope.Name each time, so counts never
                    // accumulate. A scope with two terminals and one sub-scope reads "Name (2)".
                    collectionItem.DisplayText = string.Format("{0} ({1})", scope.Name, itemsCount);

                    if (!scopes.Contains(scope.ScopeId))
                    {
                        scopes.Add(scope.ScopeId);
                        CheckItemsCount(collectionItem.Items, scopes);
                    }
                }
                else if (collectionItem.Data == null && collectionItem.DisplayText.StartsWith(Resources.WizardBasic_wrongTerminalsHeader))
                {
                    var itemsCount = CountScopeItems(collectionItem);
                    collectionItem.DisplayText = string.Format("{0} ({1})", Resources.WizardBasic_wrongTerminalsHeader, itemsCount);
                }
            }
        }

        /// <summary>
        /// Counts only direct children that are terminals or wrong-terminal ids; nested scopes and
        /// their terminals are not included.
        /// </summary>
        private int CountScopeItems(CheckableTreeItem collectionItem)
        {
            var itemsCount = 0;
            foreach (var checkableTreeItem in collectionItem.Items)
            {
                if (checkableTreeItem.Data is TerminalPreviewDto || checkableTreeItem.Data is DeviceId)
                    itemsCount++;
            }
            return itemsCount;
        }


        #region Overrides of PageViewModelBase
        public sealed override void OnInit()
        {
            // Sealed so initialisation always rebuilds state through Refresh.
            Refresh();
        }

        public bool Validate()
        {
            return IsValid;
        }

        public override bool ApplyPageChanges()
        {
            // Entries with a null value are skipped; order follows dictionary enumeration.
            var addedTerminals = new List<DeviceId>(_resultsItemsTerminals.Count);
            foreach (var kvp in _resultsItemsTerminals)
            {
                if (kvp.Value == null)
                    continue;
                addedTerminals.Add(kvp.Key);
            }
            _wizardContext.AddedTerminals = addedTerminals.ToArray();
            // AddedTerminals is replaced before the base class applies its own changes.
            return base.ApplyPageChanges();
        }
        public override void Cancel()
        {

        }

        #endregion
    }

}
