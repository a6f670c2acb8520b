/*
 * Drives a wizard page that moves terminals between two checkable trees: an "all" tree (AllItems)
 * and a results tree (ResultsItems), both grouped by scope. Refresh rebuilds both trees and five
 * lookup dictionaries from the shared wizard context. LeftCommand and RightCommand move every
 * checked terminal to the other tree, carrying along or creating the scope nodes on its path and
 * pruning scope nodes left empty. After every change the scope and header labels are rewritten
 * with terminal counts. ApplyPageChanges writes the terminal ids held by the results tree back
 * into the context as AddedTerminals.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense.BindingWizard
{
    public class TerminalsBindingPageViewModel : BindingPageViewModelBase
    {
        /// <summary>
        /// Shared wizard state: it supplies the trees and configuration to Refresh and receives
        /// AddedTerminals from ApplyPageChanges.
        /// </summary>
        readonly TerminalsWizardContext wizardContext;
        string busyTitle;
        ObservableCollection<CheckableTreeItem> allItems;
        /// <summary>
        /// The scope dictionaries map ScopeId to that scope's node in one tree, and the terminal
        /// dictionaries map DeviceId to the terminal's node. The "all" pair and the "selected" pair
        /// swap roles as source and destination depending on the move direction.
        /// </summary>
        Dictionary<int, CheckableTreeItem> allScopeItems;
        Dictionary<DeviceId, CheckableTreeItem> allTerminalItems;
        Dictionary<int, CheckableTreeItem> selectedScopeItems;
        Dictionary<DeviceId, CheckableTreeItem> selectedTerminalItems;
        /// <summary>
        /// Holds the terminals listed under the wrong-terminals header. That header is only ever
        /// placed in the results tree.
        /// </summary>
        Dictionary<DeviceId, CheckableTreeItem> wrongTerminalItems;
        CheckableTreeItem wrongTerminalsRoot;
        ObservableCollection<CheckableTreeItem> resultsItems;

        public string BusyTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return busyTitle; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                busyTitle = value; RaisePropertyChanged(nameof(BusyTitle));
            }
        }

        public ObservableCollection<CheckableTreeItem> AllItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return allItems; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { allItems = value; RaisePropertyChanged(nameof(AllItems)); }
        }

        /// <summary>
        /// Set difference of the ids last applied against the initial ids. Example: initial {A,B}
        /// and added {B,C} gives 1 here (C) and 1 for removed (A). The value reflects the last
        /// ApplyPageChanges call, not the unapplied tree contents.
        /// </summary>
        protected override int NumberOfAddedAmongAffectedObjects
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return wizardContext.AddedTerminals.Except(wizardContext.InitiallyAddedTerminals).Count(); }
        }

        protected override int NumberOfRemovedAmongAffectedObjects
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return wizardContext.InitiallyAddedTerminals.Except(wizardContext.AddedTerminals).Count(); }
        }

        /// <summary>
        /// Counts terminals tracked in both trees. A terminal is kept under one tree's dictionary
        /// at a time, because moving it removes it from the source dictionary.
        /// </summary>
        protected override int NumberOfAllObjects
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return selectedTerminalItems.Count + allTerminalItems.Count; }
        }

        public ObservableCollection<CheckableTreeItem> ResultsItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return resultsItems; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { resultsItems = value; RaisePropertyChanged(nameof(ResultsItems)); }
        }

        public Scout.Licensing.Infrastructure.ILicenseConfiguration Configuration { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        public Scout.Licensing.Infrastructure.ILicenseBindingConfiguration BindingConfiguration { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerminalsBindingPageViewModel(TerminalsWizardContext context)
        {
            allScopeItems = new Dictionary<int, CheckableTreeItem>();
            allTerminalItems = new Dictionary<DeviceId, CheckableTreeItem>();
            selectedScopeItems = new Dictionary<int, CheckableTreeItem>();
            selectedTerminalItems = new Dictionary<DeviceId, CheckableTreeItem>();
            wrongTerminalItems = new Dictionary<DeviceId, CheckableTreeItem>();

            wizardContext = context;
            AllItems = new ObservableCollection<CheckableTreeItem>();
            ResultsItems = new ObservableCollection<CheckableTreeItem>();

            LeftCommand = new DelegateCommand(MoveLeft);
            RightCommand = new DelegateCommand(MoveRight);
        }

        public DelegateCommand LeftCommand { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
        public DelegateCommand RightCommand { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MoveLeft()
        {
            // Only checked wrong terminals are dropped, and only from the dictionary. Once the
            // dictionary is empty, the whole header node leaves the results tree.
            var selectedIds = new List<DeviceId>(wrongTerminalItems.Count);

            foreach (var pair in wrongTerminalItems)
            {
                var v = pair.Value;
                if (v != null && v.IsChecked == true) { selectedIds.Add(pair.Key); }
            }

            foreach (var id in selectedIds)
            {
                wrongTerminalItems.Remove(id);
                if (wrongTerminalItems.Count == 0) { ResultsItems.Remove(wrongTerminalsRoot); }
            }

            // The results tree is the source here, so it is passed in the first slot.
            var bItems = ResultsItems; var aItems = AllItems;
            // Both properties are set to null and then reassigned. Each setter raises
            // PropertyChanged, so bound views let go of the trees while they are rebuilt, then get
            // a second notification with the same, now modified, collections.
            AllItems = null; ResultsItems = null;
            MoveCheckedTerminals(bItems, aItems, selectedTerminalItems,
                    allTerminalItems, selectedScopeItems, allScopeItems);

            AllItems = aItems; ResultsItems = bItems;

            // The labels depend on the new children, so they must be recomputed after the move.
            UpdateCounters();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MoveRight()
        {
            var aItems = AllItems; var bItems = ResultsItems;
            AllItems = null; ResultsItems = null;
            MoveCheckedTerminals(aItems, bItems, allTerminalItems,
                selectedTerminalItems, allScopeItems, selectedScopeItems);
            AllItems = aItems; ResultsItems = bItems;

            UpdateCounters();
        }

        /// <summary>
        /// Despite the parameter names, "left" is the source top-level collection and "right" is
        /// the destination. aTerminals and aIds are the source lookups, and bTerminals and bIds are
        /// the destination lookups.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MoveCheckedTerminals(ICollection<CheckableTreeItem> left, ICollection<CheckableTreeItem> right,
            IDictionary<DeviceId, CheckableTreeItem> aTerminals, IDictionary<DeviceId, CheckableTreeItem> bTerminals,
            IDictionary<int, CheckableTreeItem> aIds, IDictionary<int, CheckableTreeItem> bIds)
        {
            // Keys are collected first and removed after the loop, because the dictionary cannot
            // be changed while it is being enumerated.
            var removed = new List<DeviceId>();

            foreach (var pair in aTerminals)
            {
                var v = pair.Value;
                if (v != null && v.IsChecked == true)
                {
                    // Checked items whose Data is not a TerminalPreviewDto stay where they are and
                    // stay checked.
                    var t = v.Data as TerminalPreviewDto;

                    if (t != null)
                    {
                        // The item is unchecked so it arrives in the destination tree unselected.
                        v.IsChecked = false;
                        removed.Add(pair.Key);

                        // A null ScopesId is treated as empty. The terminal then changes
                        // dictionaries but is attached to no scope node. A terminal with several
                        // scopes gets the same item added under each destination scope node.
                        foreach (var id in t.ScopesId ?? new int[] { })
                        {
                            var g = MoveScope(left, right, aIds, bIds, id, v);
                            if (g != null) { g.Items.Add(v); }
                        }
                        bTerminals[pair.Key] = v;
                    }
                }
            }

            foreach (var id in removed)
            {
                aTerminals.Remove(id);
            }

            // Only top-level items are re-enabled here. Nested items keep their IsEnabled value.
            foreach (var item in left) { item.IsEnabled = true; }
            foreach (var item in right) { item.IsEnabled = true; }
        }

        /// <summary>
        /// Detaches item from the source node for scope id and returns the destination node for
        /// that scope, or null if the scope is absent from aIds or is not a ScopeDto. Ancestors are
        /// handled through recursion with a null item. Example: a terminal in scope 5 whose parent
        /// 1 is a root scope. Scope 5's source node loses the terminal, and if it is now empty it
        /// is cut from node 1 and from aIds. The recursion then finds or creates destination node
        /// 1, and drops source node 1 from "left" if it has emptied. Finally a newly created
        /// destination node 5 is inserted into destination node 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        CheckableTreeItem MoveScope(ICollection<CheckableTreeItem> left, ICollection<CheckableTreeItem> right,
            IDictionary<int, CheckableTreeItem> aIds, IDictionary<int, CheckableTreeItem> bIds, int id, CheckableTreeItem item)
        {
            CheckableTreeItem src;
            if (!aIds.TryGetValue(id, out src)) { return null; }
            if (item != null) { src.Items.Remove(item); }

            var parentInfo = src.Data as ScopeDto;
            if (parentInfo == null) { return null; }

            // Set only when a destination node is created in this call. Only such nodes still need
            // attaching to a destination parent or top-level collection.
            var relevant = false;

            CheckableTreeItem dest;
            if (!bIds.TryGetValue(id, out dest))
            {
                // The new node copies the source node's expanded state and starts unchecked.
                dest = new CheckableTreeItem(parentInfo.Name, parentInfo, false)
                {
                    IsEnabled = true,
                    IsExpanded = src.IsExpanded,
                    IsChecked = false
                };
                relevant = true;
                bIds[parentInfo.ScopeId] = dest;
            }

            CheckableTreeItem leftParent = null;

            if (parentInfo.ParentId.HasValue)
            {
                // An emptied scope is removed from its source parent's children. Because the
                // parent is then checked on the recursive call, a chain of scopes that have become
                // empty collapses upward.
                if (src.Items.Count == 0)
                {
                    CheckableTreeItem leftItem;
                    if (aIds.TryGetValue(parentInfo.ParentId.Value, out leftItem) && leftItem != null)
                    {
                        leftItem.Items.Remove(src);
                        aIds.Remove(parentInfo.ScopeId);
                    }
                }

                // The recursion always runs, even when the destination node already existed, so
                // source ancestors are still pruned. It returns the destination parent, despite
                // the variable name. It returns null when the parent is absent from aIds, and a
                // new node then goes to the destination top level.
                leftParent = MoveScope(left, right, aIds, bIds, parentInfo.ParentId.Value, null);

            }
            else if (src.Items.Count == 0)
            {
                left.Remove(src);
                aIds.Remove(parentInfo.ScopeId);
            }

            // An existing destination node is already attached, so it is returned without being
            // placed again.
            if (!relevant) { return dest; }

            if (leftParent != null)
            {
                // Counts the children that are scopes or null and inserts the new scope at that
                // index. When scopes come first, this keeps sub-scopes ahead of terminals.
                // Example: 2 scopes and 3 terminals means insertion at index 2.
                var scopesCount = 0;
                foreach (var childItem in leftParent.Items)
                {
                    if (childItem == null || childItem.Data is ScopeDto) { scopesCount += 1; }
                }
                if (scopesCount < leftParent.Items.Count) { leftParent.Items.Insert(scopesCount, dest); }
                else { leftParent.Items.Add(dest); }
            }
            else
            {
                right.Add(dest);
            }

            return dest;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Refresh()
        {
            Configuration = wizardContext.Configuration;
            BindingConfiguration = wizardContext.BindingConfiguration;

            // Each assignment replaces the field and also gives a local alias. Lookups from a
            // previous Refresh are discarded.
            var allScopesDict = allScopeItems = new Dictionary<int, CheckableTreeItem>();
            var allTerminalsDict = allTerminalItems = new Dictionary<DeviceId, CheckableTreeItem>();
            var selScopesDict = selectedScopeItems = new Dictionary<int, CheckableTreeItem>();
            var selTerminalsDict = selectedTerminalItems = new Dictionary<DeviceId, CheckableTreeItem>();
            var checkTerminalsDict = wrongTerminalItems = new Dictionary<DeviceId, CheckableTreeItem>();

            CheckableTreeItem allRoot = null;
            foreach (var item in wizardContext.AllItems ?? new CheckableTreeItem[] { })
            {
                if (item == null) { continue;  }
                // A parentless item is taken as the tree's root. If there are several, the last
                // one wins.
                if (item.Parents.Count == 0) { allRoot = item; }
                var parentInfo = item.Data as ScopeDto;
                if (parentInfo != null) { allScopesDict[parentInfo.ScopeId] = item; }
            }
            foreach (var item in wizardContext.AllTerminals ?? new CheckableTreeItem[] { })
            {
                if (item == null) { continue; }
                var parentInfo = item.Data as TerminalPreviewDto;
                if (parentInfo != null) { allTerminalsDict[parentInfo.DeviceId] = item; }
            }
            CheckableTreeItem selectedRoot = null;
            foreach (var item in wizardContext.SelectedItems ?? new CheckableTreeItem[] { })
            {
                if (item == null) { continue; }
                if (item.Parents.Count == 0) { selectedRoot = item; }
                var parentInfo = item.Data as ScopeDto;
                if (parentInfo != null)
                {
                    selScopesDict[parentInfo.ScopeId] = item;
                }
                var terminalInfo = item.Data as TerminalPreviewDto;
                if (terminalInfo != null)
                {
                    selTerminalsDict[terminalInfo.DeviceId] = item;
                }
            }
            // SelectedTerminals entries overwrite SelectedItems entries that have the same
            // DeviceId.
            foreach (var item in wizardContext.SelectedTerminals ?? new CheckableTreeItem[] { })
            {
                if (item == null) { continue; }
                var terminalInfo = item.Data as TerminalPreviewDto;
                if (terminalInfo != null)
                {
                    selTerminalsDict[terminalInfo.DeviceId] = item;
                }
            }

            // With a root found, the tree shows only that root. Otherwise it shows the context's
            // flat list, or nothing if the list is null.
            AllItems = new ObservableCollection<CheckableTreeItem>(allRoot == null ? wizardContext.AllItems ?? new CheckableTreeItem[]{} : new[] { allRoot });
            ResultsItems = new ObservableCollection<CheckableTreeItem>(selectedRoot == null ? wizardContext.SelectedItems ?? new CheckableTreeItem[] { } : new[] { selectedRoot });

            if (wizardContext.WrongTerminals != null && wizardContext.WrongTerminals.Length > 0)
            {
                // The header carries null Data. UpdateCounters recognises it by that null Data and
                // its text prefix.
                var root = new CheckableTreeItem(Resources.WizardBasic_wrongTerminalsHeader, null, false)
                { IsEnabled = true, IsChecked = false };
                foreach (var terminal in wizardContext.WrongTerminals)
                {
                    var t = new CheckableTreeItem(string.Format(Infrastructure.Client.ScoutUIConstants.ItemSeparator, terminal.SerialId ?? string.Empty, DeviceTypeModel.Instance.GetDeviceTypeTitle(terminal.DeviceType)),
                        terminal, false)
                    { IsChecked = false, IsEnabled = true };
                    root.Items.Add(t);
                    // Wrong terminals have a DeviceId as Data rather than a TerminalPreviewDto.
                    // That is why CountTerminals accepts both types, and why MoveCheckedTerminals
                    // never moves them.
                    checkTerminalsDict[terminal] = t;
                }
                root.IsEnabled = true;
                ResultsItems.Add(root);
                wrongTerminalsRoot = root;
            }

            foreach (var item in AllItems) { item.IsEnabled = true; }
            foreach (var item in ResultsItems) { item.IsEnabled = true; }

            UpdateCounters();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateCounters()
        {
            // Each tree gets its own visited set, so a scope appearing in both trees is labelled
            // in both.
            var countingSet1 = new HashSet<int>();
            var countingSet2 = new HashSet<int>();

            UpdateCounters(AllItems, countingSet1);
            UpdateCounters(ResultsItems, countingSet2);
        }

        /// <summary>
        /// Recursively relabels scope nodes as name plus terminal count, and relabels the
        /// wrong-terminals header the same way. Children are visited at most once per ScopeId, so a
        /// scope reached twice is not walked again. Only scope nodes are descended into.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateCounters(ObservableCollection<CheckableTreeItem> items, HashSet<int> countingSet)
        {
            foreach (var item in items)
            {
                if (item.Data is ScopeDto)
                {
                    var info = item.Data as ScopeDto;
                    var totalChildren = CountTerminals(item);
                    item.DisplayText = string.Format(Infrastructure.Client.ScoutUIConstants.ItemSeparator, info.Name, totalChildren);

                    if (!countingSet.Contains(info.ScopeId))
                    {
                        countingSet.Add(info.ScopeId);
                        UpdateCounters(item.Items, countingSet);
                    }
                }
                else if (item.Data == null && item.DisplayText.StartsWith(Resources.WizardBasic_wrongTerminalsHeader))
                {
                    var children = CountTerminals(item);
                    item.DisplayText = string.Format(Infrastructure.Client.ScoutUIConstants.ItemSeparator, Resources.WizardBasic_wrongTerminalsHeader, children);
                }
            }
        }

        /// <summary>
        /// Counts direct children only, so terminals in sub-scopes are not included. Example: a
        /// scope with 2 sub-scopes and 3 terminals yields 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        int CountTerminals(CheckableTreeItem item)
        {
            var count = 0;
            foreach (var subItem in item.Items)
            {
                if (subItem.Data is TerminalPreviewDto || subItem.Data is DeviceId) { count += 1; }
            }
            return count;
        }

        /// <summary>
        /// Rebuilding on init means the page always starts from the context's current trees,
        /// dropping any earlier moves that were not applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public sealed override void OnInit()
        {
            Refresh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Validate()
        {
            return IsValid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ApplyPageChanges()
        {
            // The keys of non-null entries in the selected dictionary become the applied set. The
            // NumberOf… counts read that set.
            var selectedTerminals = new List<DeviceId>(selectedTerminalItems.Count);
            foreach (var pair in selectedTerminalItems)
            {
                if (pair.Value != null) { selectedTerminals.Add(pair.Key); }
            }

            wizardContext.AddedTerminals = selectedTerminals.ToArray();
            return base.ApplyPageChanges();
        }

        /// <summary>
        /// Cancel discards nothing, because moves only reach the context through ApplyPageChanges.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Cancel() { }
    }
}
