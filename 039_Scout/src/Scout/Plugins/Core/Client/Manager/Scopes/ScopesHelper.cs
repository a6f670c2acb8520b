/*
 * Turns flat arrays of scope and position DTOs into parent/child view-model trees for the manager
 * client, and filters such trees by a search text. Each builder first keys view models by id in a
 * dictionary, then makes a second pass that attaches each item to the entry named by its ParentId
 * or, when that entry is missing, lists it as a root. It returns the roots together with either a
 * flattened list or the id map. The Build...Lookup methods produce the id map and root list whose
 * shapes the Filter... methods take. Each filter wraps the nodes in new filterable view models,
 * walks the tree with explicit stacks and fills FilteredChildren so matches, their ancestors and
 * the matches' subtrees can be shown.
 */
namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;

    using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
    using Scout.Plugins.Core.Positions;
    using Scout.Plugins.Core.Scopes;
    using Scout.Plugins.Core.Client.Manager.Properties;

    #endregion


    /// <summary>
    /// Holds no mutable state of its own besides AvailableAccessRoles; builders create new view
    /// models from their arguments and filters create new wrappers on each call.
    /// </summary>
    public static class ScopesHelper
    {
        #region Constants and static fields

        /// <summary>
        /// Four roles, Reader, Member, Editor and Owner in that order, with names and descriptions
        /// read from Resources once, when the static field is initialized. This one collection
        /// instance is handed to every SharedScopeViewModel built by BuildSharedScopesTree and
        /// BuildSharedScopesLookup.
        /// </summary>
        private static readonly ObservableCollection<RoleViewModel> AvailableAccessRoles = new ObservableCollection<RoleViewModel>
        {
             new RoleViewModel { Role = PositionRole.Reader, Name = Resources.ReaderName, Description = Resources.ReaderDescription },
             new RoleViewModel { Role = PositionRole.Member, Name = Resources.MemberName, Description = Resources.MemberDescription },
             new RoleViewModel { Role = PositionRole.Editor, Name = Resources.EditorName, Description = Resources.EditorDescription },
             new RoleViewModel { Role = PositionRole.Owner, Name = Resources.OwnerName, Description = Resources.OwnerDescription }
        };

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a tree/recursive presentation of scopes where the root is a company.
        /// </summary>
        /// <param name="availableScopes">The list of scopes we want to tree-fy.</param>
        /// <returns>The root of the tree.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TreeBuildResult<CompanyItemViewModel> BuildCompaniesTree(ScopeDtoCollection availableScopes, PositionDtoCollection availablePositions, System.Func<CompanyItemViewModel, bool> canHaveChildrenPredicte)
        {
            // A null collection becomes an empty array because the array overload calls Select on
            // both arrays and would throw on null; empty input gives an empty tree and an empty
            // flat list.
            var availableScopesArray = availableScopes != null ? availableScopes.Scopes : new ScopeDto[0];
            var availablePositionsArray = availablePositions != null ? availablePositions.Positions : new PositionDto[0];
            return BuildCompaniesTree(availableScopesArray, availablePositionsArray, canHaveChildrenPredicte);
        }


        /// <summary>
        /// Creates a tree/recursive presentation of scopes where the root is a company.
        /// </summary>
        /// <param name="availableScopes">The list of scopes we want to tree-fy.</param>
        /// <returns>The root of the tree.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TreeBuildResult<CompanyItemViewModel> BuildCompaniesTree(ScopeDto[] availableScopes, PositionDto[] availablePositions, System.Func<CompanyItemViewModel, bool> canHaveChildrenPredicte)
        {
            // Roots in the order they are met, followed at the end by the parentless items the
            // predicate rejected.
            var treePresentation = new List<CompanyItemViewModel>();
            // Scopes come first and positions after them, so both kinds share one list and one Id
            // key space in the lookup below; when a scope and a position have the same Id, the one
            // met later replaces the other there.
            var flatPresentation = availableScopes.Select(scope => new CompanyItemViewModel(scope)).ToList();
            flatPresentation.AddRange(availablePositions.Select(position => new CompanyItemViewModel(position)));

            var availableScopesById = new Dictionary<int, CompanyItemViewModel>();
            
            // First pass: only items the predicate accepts (all items when the predicate is null)
            // can receive children, and each of them gets a new, empty Children collection. The
            // predicate is called again in the second pass for parentless items.
            foreach (var scope in flatPresentation)
            {
                bool addScope = canHaveChildrenPredicte != null ? canHaveChildrenPredicte(scope) : true;
                // An item whose ParentId equals its own Id is kept out of the lookup, so the
                // second pass does not attach it to itself.
                if (addScope && (scope.ParentId != scope.Id))
                {
                    availableScopesById[scope.Id] = scope;
                    scope.Children = new ObservableCollection<CompanyItemViewModel>();
                }
            }

            var scopesNotToSeeInTree = new Dictionary<int, CompanyItemViewModel>();
            // Second pass: every item, accepted by the predicate or not, is attached to a
            // registered parent when one exists, otherwise it becomes a root. For example, scope
            // 10 with no parent and scope 11 with ParentId 10, both accepted, give one root 10
            // whose Children hold 11.
            foreach (var scope in flatPresentation)
            {
                var parentId = scope.ParentId;
                // The parent must have been registered in the first pass; a ParentId that is null,
                // unknown, or names an item the predicate rejected leaves parent null.
                var parent = parentId.HasValue && availableScopesById.ContainsKey(parentId.Value) ? availableScopesById[parentId.Value] : null;
                if (parent == null)
                {
                    // Parentless items the predicate rejects are not dropped: they are collected
                    // by Id and appended after all accepted roots, and two rejected items with the
                    // same Id keep only the later one.
                    if (canHaveChildrenPredicte != null ? canHaveChildrenPredicte(scope) : true)
                    {
                        treePresentation.Add(scope);
                    }
                    else
                    {
                        scopesNotToSeeInTree[scope.Id] = scope;
                    }
                }
                else
                {
                    // Parent is set before the item enters Children, so the child already points
                    // at its parent when the collection raises its change notification.
                    scope.Parent = parent;
                    parent.Children.Add(scope);
                }
            }

            //add the scopes that wasn't assignable (role) to the tree
            foreach (var orphanScope in scopesNotToSeeInTree)
            {
                treePresentation.Add(orphanScope.Value);
            }

            // FlatPresentation holds every item built from the input, scopes then positions, in
            // input order.
            return new TreeBuildResult<CompanyItemViewModel> { TreePresentation = treePresentation, FlatPresentation = flatPresentation };
        }


        /// <summary>
        /// A null collection becomes an empty array, which the array overload answers with null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TreeBuildResult<CheckOnlySharedScopeViewModel> BuildCheckOnlyScopeTree(ScopeDtoCollection availableScopes,
            int[] assignedScopesIds)
        {
            return BuildCheckOnlyScopeTree(availableScopes != null ? availableScopes.Scopes : new ScopeDto[0],
                assignedScopesIds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TreeBuildResult<CheckOnlySharedScopeViewModel> BuildCheckOnlyScopeTree(ScopeDto[] availableScopes,
            int[] assignedScopesIds)
        {
            // Returns null, not an empty result, when there are no scopes or assignedScopesIds is
            // null; an empty assignedScopesIds array is accepted and leaves every scope but id 1
            // unchecked.
            if (availableScopes == null || availableScopes.Length == 0 || assignedScopesIds == null)
            {
                return null;
            }

            // Duplicate assigned ids collapse here, and each scope then needs one set lookup.
            var unique = new HashSet<int>();
            foreach (var id in assignedScopesIds)
            {
                unique.Add(id);
            }

            var flatList = new Dictionary<int, CheckOnlySharedScopeViewModel>();

            // Null entries are skipped; a repeated ScopeId keeps only the last view model.
            foreach (var scope in availableScopes)
            {
                if (scope != null)
                {
                    // Scope id 1 is checked whether or not it is assigned and is never editable;
                    // other scopes are editable only when their Role compares at or above
                    // PositionRole.Editor. For example, assigned ids [4, 4] with scope 4 of role
                    // Editor give IsChecked and IsEditable both true, while scope 1 of role Owner
                    // gives IsChecked true and IsEditable false.
                    var isChecked = unique.Contains(scope.ScopeId) || scope.ScopeId == 1;
                    var isEditable = scope.ScopeId != 1 && scope.Role >= PositionRole.Editor;
                    var svm = new CheckOnlySharedScopeViewModel(scope)
                    {
                        IsChecked = isChecked,
                        IsEditable = isEditable
                    };
                    flatList[scope.ScopeId] = svm;
                }
            }

            var scopes = new List<CheckOnlySharedScopeViewModel>();
            // Links each view model to the one named by its ParentId; when that parent is absent
            // from the input the item becomes a root, so a partial set of scopes still forms a
            // forest instead of losing items.
            foreach (var s in flatList)
            {
                var envSvm = s.Value;
                var parent = envSvm.ParentId != null && flatList.ContainsKey(envSvm.ParentId.Value) ? flatList[envSvm.ParentId.Value] : null;
                if (parent == null)
                {
                    scopes.Add(envSvm);
                }
                else
                {
                    parent.Children.Add(envSvm);
                }
            }

            // Flattened in post-order from the roots, so each scope comes after all of its
            // descendants.
            var flatScopesCollection = FlattenScopesCollection(scopes);

            return new TreeBuildResult<CheckOnlySharedScopeViewModel>
            {
                FlatPresentation = flatScopesCollection,
                TreePresentation = scopes
            };
        }

        /// <summary>
        /// Same null handling as the collection overload of BuildCheckOnlyScopeTree: a null
        /// collection ends in a null result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ScopeCollections.TreeLookup<int, CheckOnlySharedScopeViewModel> BuildCheckOnlyScopeLookup(
            ScopeDtoCollection availableScopes,
            int[] assignedScopesIds)
        {
            var availableScopesArray = availableScopes != null ? availableScopes.Scopes : new ScopeDto[0];
            return BuildCheckOnlyScopeLookup(availableScopesArray, assignedScopesIds);
        }

        /// <summary>
        /// Builds the same check states and parent links as BuildCheckOnlyScopeTree but returns the
        /// id map and the root list instead of a flattened list; these have the shapes
        /// FilterCheckOnlyScopes takes as flatList and tree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ScopeCollections.TreeLookup<int, CheckOnlySharedScopeViewModel> BuildCheckOnlyScopeLookup(
            ScopeDto[] availableScopes,
            int[] assignedScopesIds)
        {
            if (availableScopes == null || availableScopes.Length == 0 || assignedScopesIds == null)
            {
                return null;
            }

            var unique = new HashSet<int>();
            foreach (var id in assignedScopesIds)
            {
                unique.Add(id);
            }

            var flatList = new Dictionary<int, CheckOnlySharedScopeViewModel>();

            foreach (var scope in availableScopes)
            {
                if (scope != null)
                {
                    var isChecked = unique.Contains(scope.ScopeId) || scope.ScopeId == 1;
                    var isEditable = scope.ScopeId != 1 && scope.Role >= PositionRole.Editor;
                    var svm = new CheckOnlySharedScopeViewModel(scope)
                    {
                        IsChecked = isChecked,
                        IsEditable = isEditable
                    };
                    flatList[scope.ScopeId] = svm;
                }
            }

            var scopes = new List<CheckOnlySharedScopeViewModel>();
            foreach (var s in flatList)
            {
                var envSvm = s.Value;
                var parent = envSvm.ParentId != null && flatList.ContainsKey(envSvm.ParentId.Value) ? flatList[envSvm.ParentId.Value] : null;
                if (parent == null)
                {
                    scopes.Add(envSvm);
                }
                else
                {
                    parent.Children.Add(envSvm);
                }
            }

            // The map keeps every non-null scope by ScopeId, nested ones included, while the item
            // list keeps only the roots.
            var ret = new ScopeCollections.TreeLookup<int, CheckOnlySharedScopeViewModel>();
            ret.SetLookupMap(flatList);
            ret.SetItemList(scopes);
            return ret;
        }

        /// <summary>
        /// Filtering of a given tree-structure of SharedScopes
        /// If there is a filter, all the nodes that have the filter in its Name or/and Description, will be seen.
        /// Even its parents (going up through the tree)
        /// If there is a filter, the node and its ancestors will also get the Children matching the filter appended to the 
        /// FilteredChildren collection so they may be seen.
        /// </summary>
        /// <param name="tree">A tree to be filtered.</param>
        /// <param name="filterName">Filter value</param
        /// <param name="cancelToken"></param>
        /// <returns>
        /// The filtered root nodes of the tree.
        /// </returns>
        internal static IReadOnlyCollection<Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterableCheckOnlySharedScopeViewModel> FilterCheckOnlyScopes(
            IReadOnlyDictionary<int, CheckOnlySharedScopeViewModel> flatList,
            IReadOnlyCollection<CheckOnlySharedScopeViewModel> tree,
            string filterName,
            CancellationToken cancelToken)
        {
            // Nothing to filter gives an empty array, never null.
            if (flatList == null || flatList.Count == 0 || tree == null || tree.Count == 0)
            {
                return new Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterableCheckOnlySharedScopeViewModel[0];
            }

            // Each call wraps each view model in a new filterable wrapper under the same key, and
            // all FilteredChildren links made below go between these wrappers; looking a child up
            // by Id is how an entry from Children is turned into its wrapper.
            var filterableFlatList =
                new Dictionary<int, Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterableCheckOnlySharedScopeViewModel>(flatList.Count);
            foreach (var node in flatList)
            {
                if (node.Value != null)
                {
                    filterableFlatList[node.Key] =
                        new Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterableCheckOnlySharedScopeViewModel(node.Value);
                }
            }

            // processed records ids whose upward link is already made or that were listed as
            // roots, so a later match under the same ancestor neither adds that ancestor to its
            // parent again nor climbs past it.
            var processed = new HashSet<int>();
            var rootNodes =
                new List<Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterableCheckOnlySharedScopeViewModel>(tree.Count);

            // With no filter text every root that has a wrapper is returned and its whole subtree
            // is linked through FilteredChildren, so the result shows the full tree.
            if (string.IsNullOrEmpty(filterName))
            {
                //add all root nodes.
                foreach (var treeNode in tree)
                {
                    if (filterableFlatList.TryGetValue(treeNode.Id, out var fsn))
                    {
                        rootNodes.Add(fsn);

                        // A cancellation inside this walk only ends that walk; the loop still adds
                        // the remaining roots, whose walks then return at once.
                        EnsureChildrenSubtreeOnBT(filterableFlatList, processed, fsn, cancelToken);
                    }
                }

                return rootNodes;
            }

            // Depth-first search seeded with all roots; only non-matching nodes push their
            // children, so the search stops descending at the first match on each branch and that
            // match's subtree is added whole instead.
            var stack =
                new Stack<Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterableCheckOnlySharedScopeViewModel>();
            foreach (var treeNode in tree)
            {
                if (filterableFlatList.TryGetValue(treeNode.Id, out var fsn))
                {
                    stack.Push(fsn);
                }
            }

            while (stack.Count > 0)
            {
                // Cancellation returns the roots found so far; the FilteredChildren links made up
                // to that point stay on the wrappers.
                if (cancelToken.IsCancellationRequested)
                {
                    return rootNodes;
                }

                var filterableTreeViewModel = stack.Pop();

                //for now, don't filter the root. It will cause a lot of confusion for the other ppls
                if (filterableTreeViewModel.Id == 1)
                {
                    rootNodes.Add(filterableTreeViewModel);
                    processed.Add(filterableTreeViewModel.Id);

                    foreach (var child in filterableTreeViewModel.Children)
                    {
                        if (filterableFlatList.TryGetValue(child.Id, out var fsn))
                        {
                            stack.Push(fsn);
                        }
                    }
                }
                else if (filterableTreeViewModel.Name.IndexOf(filterName, StringComparison.OrdinalIgnoreCase) != -1 ||
                         (filterableTreeViewModel.Description != null && filterableTreeViewModel.Description.IndexOf(filterName, StringComparison.OrdinalIgnoreCase) != -1))
                {
                    //when we find a match, we add this match to its parent's FilteredChildren collection. 
                    //BUT we also add this to FilteredChildren collection.s of ALL this ancestors (parent, grandparent and so on..)
                    //this will ensure the UI will have the data to show the Children of all this matches and its ancestors.

                    var parent = filterableTreeViewModel.ParentId == null || !filterableFlatList.ContainsKey(filterableTreeViewModel.ParentId.Value)
                        ? null
                        : filterableFlatList[filterableTreeViewModel.ParentId.Value];

                    // A match without a parent in the map is shown as a root. A match with a
                    // parent joins that parent's FilteredChildren, then the loop climbs ancestors,
                    // linking each unprocessed one to its own parent or to the roots, and stops at
                    // the first processed one. For example, with 1 → 5 → 7 and text matching only
                    // 7: 1 is shown and processed, 5 fails and pushes 7, 7 matches, so 5 gets 7, 1
                    // gets 5, and processed becomes {1, 5}.
                    if (parent != null)
                    {
                        if (cancelToken.IsCancellationRequested)
                        {
                            return rootNodes;
                        }

                        // The match itself is always added here. Continuing the example, a
                        // matching sibling 8 under 5 adds 8 to 5, then the climb finds 5 and 1
                        // already processed and stops without linking 5 again.
                        parent.FilteredChildren.Add(filterableTreeViewModel);
                        var filterPush = new Stack<Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterableCheckOnlySharedScopeViewModel>();
                        filterPush.Push(parent);
                        while (filterPush.Count > 0)
                        {
                            var currFsn = filterPush.Pop();
                            parent = currFsn.ParentId == null || !filterableFlatList.ContainsKey(currFsn.ParentId.Value) ? null : filterableFlatList[currFsn.ParentId.Value];
                            if (parent != null)
                            {
                                if (cancelToken.IsCancellationRequested)
                                {
                                    return rootNodes;
                                }

                                // Skips an ancestor an earlier match already linked, so it does
                                // not appear twice in its parent's FilteredChildren.
                                if (!processed.Contains(currFsn.Id))
                                {
                                    parent.FilteredChildren.Add(currFsn);
                                }

                                // A processed ancestor already has its chain linked up to a root,
                                // so the climb ends there.
                                if (!processed.Contains(parent.Id))
                                {
                                    filterPush.Push(parent);
                                }
                            }
                            else if (!processed.Contains(currFsn.Id))
                            {
                                // The topmost unprocessed ancestor has no parent in the map, so it
                                // becomes a visible root.
                                rootNodes.Add(currFsn);
                            }

                            processed.Add(currFsn.Id);
                        }
                    }
                    else
                    {
                        // this scope is a root here. It must be visible.
                        rootNodes.Add(filterableTreeViewModel);
                    }

                    // The match and, through EnsureChildrenSubtreeOnBT, every descendant end up in
                    // processed; the descendants are never pushed on the search stack, so they are
                    // shown under the match without being tested against the text.
                    processed.Add(filterableTreeViewModel.Id);

                    if (cancelToken.IsCancellationRequested)
                    {
                        return rootNodes;
                    }

                    //for the matches, let's add all its Children nodes, so the UI can get of them
                    EnsureChildrenSubtreeOnBT(filterableFlatList, processed, filterableTreeViewModel, cancelToken);
                }
                else
                {
                    // A non-matching node stays hidden unless a match below it links it in; its
                    // children are searched next.
                    foreach (var child in filterableTreeViewModel.Children)
                    {
                        if (filterableFlatList.TryGetValue(child.Id, out var fsn))
                        {
                            stack.Push(fsn);
                        }
                    }
                }
            }

            // Roots come in the order they were reached: node 1 when popped, a parentless match,
            // or the top of a match's ancestor chain.
            return rootNodes;
        }

        /// <summary>
        /// Iterative depth-first walk from treeNode that marks every node processed and appends
        /// each child that has a wrapper to the node's FilteredChildren, so the whole subtree under
        /// treeNode becomes visible. Each child is mapped by Id to its wrapper in flatList, and
        /// that wrapper is the object pushed and linked.
        /// </summary>
        private static void EnsureChildrenSubtreeOnBT(IReadOnlyDictionary<int, Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterableCheckOnlySharedScopeViewModel> flatList, HashSet<int> processed,
        Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterableCheckOnlySharedScopeViewModel treeNode, CancellationToken cancelToken)
        {
            var toBeProcessed = new Stack<Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterableCheckOnlySharedScopeViewModel>();
            toBeProcessed.Push(treeNode);

            while (toBeProcessed.Count > 0)
            {
                var tv = toBeProcessed.Pop();
                if (cancelToken.IsCancellationRequested)
                {
                    return;
                }

                // The popped item is looked up again by Id so the wrapper in flatList is the one
                // marked and extended; an id missing from the map is skipped with its subtree.
                if (flatList.TryGetValue(tv.Id, out var fsn))
                {
                    processed.Add(fsn.Id);

                    foreach (var child in fsn.Children)
                    {
                        // In theory, the child of a node A is never added to the FilteredChildren of A. This should avoid to being processed twice.
                        // This FilterableCheckOnlySharedScopeViewModel was stored in the Children collection, so there is no need to search for its exact reference.
                        // That's why we don't mix Children and FilteredChildren.
                        if (cancelToken.IsCancellationRequested)
                        {
                            return;
                        }

                        if (flatList.TryGetValue(child.Id, out var node))
                        {
                            toBeProcessed.Push(node);
                            fsn.FilteredChildren.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filtering of a given tree-structure of SharedScopes
        /// If there is a filter, all the nodes that have the filter in its Name or/and Description, will be seen.
        /// Even its parents (going up through the tree)
        /// If there is a filter, the node and its ancestors will also get the Children matching the filter appended to the 
        /// FilteredChildren collection so they may be seen.
        /// </summary>
        /// <param name="tree">A tree to be filtered.</param>
        /// <param name="filterName">Filter value</param
        /// <param name="cancelToken"></param>
        /// <returns>
        /// The filtered root nodes of the tree.
        /// </returns>
        internal static IReadOnlyCollection<SharedScopeTreeItemViewModel> FilterSharedScopes(
            IReadOnlyDictionary<int, SharedScopeViewModel> flatList,
            IReadOnlyCollection<SharedScopeViewModel> tree,
            string filterName,
            CancellationToken cancelToken)
        {
            // Runs the same search as FilterCheckOnlyScopes over SharedScopeTreeItemViewModel
            // wrappers of SharedScopeViewModel; an empty or null map or tree gives an empty array.
            if (flatList == null || flatList.Count == 0 || tree == null || tree.Count == 0)
            {
                return new SharedScopeTreeItemViewModel[0];
            }

            // One new wrapper per non-null view model on each call, under the map's key; every
            // FilteredChildren link below is between these wrappers.
            var filterableFlatList =
                new Dictionary<int, SharedScopeTreeItemViewModel>(flatList.Count);
            foreach (var node in flatList)
            {
                if (node.Value != null)
                {
                    filterableFlatList[node.Key] =
                        new SharedScopeTreeItemViewModel(node.Value);
                }
            }

            var processed = new HashSet<int>();
            var rootNodes =
                new List<SharedScopeTreeItemViewModel>(tree.Count);

            // Empty text: every root with a wrapper is returned and EnsureChildrenSubtree links
            // its full subtree.
            if (string.IsNullOrEmpty(filterName))
            {
                //add all root nodes.
                foreach (var treeNode in tree)
                {
                    if (filterableFlatList.TryGetValue(treeNode.Id, out var fsn))
                    {
                        rootNodes.Add(fsn);

                        EnsureChildrenSubtree(filterableFlatList, processed, fsn, cancelToken);
                    }
                }

                return rootNodes;
            }

            // Depth-first over the roots; a match stops the descent and takes its whole subtree, a
            // non-match pushes its children.
            var stack =
                new Stack<SharedScopeTreeItemViewModel>();
            foreach (var treeNode in tree)
            {
                if (filterableFlatList.TryGetValue(treeNode.Id, out var fsn))
                {
                    stack.Push(fsn);
                }
            }

            while (stack.Count > 0)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    return rootNodes;
                }

                var filterableTreeViewModel = stack.Pop();

                //for now, don't filter the root. It will cause a lot of confusion for the other ppls
                if (filterableTreeViewModel.Id == 1)
                {
                    rootNodes.Add(filterableTreeViewModel);
                    processed.Add(filterableTreeViewModel.Id);

                    foreach (var child in filterableTreeViewModel.Children)
                    {
                        if (filterableFlatList.TryGetValue(child.Id, out var fsn))
                        {
                            stack.Push(fsn);
                        }
                    }
                }
                else if (filterableTreeViewModel.Name.IndexOf(filterName, StringComparison.OrdinalIgnoreCase) != -1 ||
                         (filterableTreeViewModel.Description != null && filterableTreeViewModel.Description.IndexOf(filterName, StringComparison.OrdinalIgnoreCase) != -1))
                {
                    //when we find a match, we add this match to its parent's FilteredChildren collection. 
                    //BUT we also add this to FilteredChildren collection.s of ALL this ancestors (parent, grandparent and so on..)
                    //this will ensure the UI will have the data to show the Children of all this matches and its ancestors.

                    var parent = filterableTreeViewModel.ParentId == null ||
                                 !filterableFlatList.ContainsKey(filterableTreeViewModel.ParentId.Value)
                        ? null
                        : filterableFlatList[filterableTreeViewModel.ParentId.Value];

                    // Same climb as in FilterCheckOnlyScopes: link the match to its parent, then
                    // link each unprocessed ancestor to its own parent, or list it as a root,
                    // stopping at the first processed ancestor.
                    if (parent != null)
                    {
                        if (cancelToken.IsCancellationRequested)
                        {
                            return rootNodes;
                        }

                        parent.FilteredChildren.Add(filterableTreeViewModel);
                        var filterPush = new Stack<SharedScopeTreeItemViewModel>();
                        filterPush.Push(parent);
                        while (filterPush.Count > 0)
                        {
                            var currFsn = filterPush.Pop();
                            // The int cast is reached only after the null test has passed, so it
                            // never converts a null ParentId.
                            parent = currFsn.ParentId == null || !filterableFlatList.ContainsKey((int)currFsn.ParentId)
                                ? null
                                : filterableFlatList[(int)currFsn.ParentId];
                            if (parent != null)
                            {
                                if (cancelToken.IsCancellationRequested)
                                {
                                    return rootNodes;
                                }

                                if (!processed.Contains(currFsn.Id))
                                {
                                    parent.FilteredChildren.Add(currFsn);
                                }

                                if (!processed.Contains(parent.Id))
                                {
                                    filterPush.Push(parent);
                                }
                            }
                            else if (!processed.Contains(currFsn.Id))
                            {
                                rootNodes.Add(currFsn);
                            }

                            processed.Add(currFsn.Id);
                        }
                    }
                    else
                    {
                        // this scope is a root here. It must be visible.
                        rootNodes.Add(filterableTreeViewModel);
                    }

                    // The match joins processed here and its descendants join it in
                    // EnsureChildrenSubtree, so later climbs stop at them.
                    processed.Add(filterableTreeViewModel.Id);

                    if (cancelToken.IsCancellationRequested)
                    {
                        return rootNodes;
                    }

                    //for the matches, let's add all its Children nodes, so the UI can get of them
                    EnsureChildrenSubtree(filterableFlatList, processed, filterableTreeViewModel, cancelToken);
                }
                else
                {
                    // A non-matching node's children are searched next; the node shows only if a
                    // match below links it.
                    foreach (var child in filterableTreeViewModel.Children)
                    {
                        if (filterableFlatList.TryGetValue(child.Id, out var fsn))
                        {
                            stack.Push(fsn);
                        }
                    }
                }
            }

            return rootNodes;
        }

        /// <summary>
        /// Same walk as EnsureChildrenSubtreeOnBT for SharedScopeTreeItemViewModel wrappers: every
        /// reachable descendant is marked processed and appended to its parent's FilteredChildren.
        /// </summary>
        private static void EnsureChildrenSubtree(IReadOnlyDictionary<int, SharedScopeTreeItemViewModel> flatList, HashSet<int> processed,
    SharedScopeTreeItemViewModel treeNode, CancellationToken cancelToken)
        {
            var toBeProcessed = new Stack<SharedScopeTreeItemViewModel>();
            toBeProcessed.Push(treeNode);

            while (toBeProcessed.Count > 0)
            {
                var tv = toBeProcessed.Pop();
                if (cancelToken.IsCancellationRequested)
                {
                    return;
                }

                if (flatList.TryGetValue(tv.Id, out var fsn))
                {
                    processed.Add(fsn.Id);

                    foreach (var child in fsn.Children)
                    {
                        // In theory, the child of a node A is never added to the FilteredChildren of A. This should avoid to being processed twice.
                        // This SharedScopeTreeItemViewModel was stored in the Children collection, so there is no need to search for its exact reference.
                        // That's why we don't mix Children and FilteredChildren.
                        if (cancelToken.IsCancellationRequested)
                        {
                            return;
                        }

                        if (flatList.TryGetValue(child.Id, out var node))
                        {
                            toBeProcessed.Push(node);
                            fsn.FilteredChildren.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filtering of a given tree-structure of PositionTreeItems
        /// If there is a filter, all the nodes that have the filter in its Name or/and Description, will be seen.
        /// Even its parents (going up through the tree)
        /// If there is a filter, the node and its ancestors will also get the Children matching the filter appended to the 
        /// FilteredChildren collection so they may be seen.
        /// </summary>
        /// <param name="flatList"></param>
        /// <param name="zoomFlatList"></param>
        /// <param name="tree">A tree to be filtered.</param>
        /// <param name="filterName">Filter value</param
        /// <param name="cancelToken"></param>
        /// <returns>
        /// The filtered root nodes of the tree.
        /// </returns>
        internal static IReadOnlyCollection<Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel> FilterPositionsTree(
            IReadOnlyDictionary<int, PositionsTreeItemViewModel> flatList,
            IReadOnlyDictionary<int, PositionsTreeItemViewModel> zoomFlatList,
            IReadOnlyCollection<PositionsTreeItemViewModel> tree,
            string filterName,
            CancellationToken cancelToken)
        {
            // All three inputs must be non-empty, so a tree with scopes but an empty zoomFlatList
            // also gives an empty array.
            if (flatList == null || flatList.Count == 0
                || zoomFlatList == null || zoomFlatList.Count == 0
                || tree == null || tree.Count == 0)
            {
                return new Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel[0];
            }

            // Scope items are wrapped under their keys in filterableFlatList.
            var filterableFlatList =
                new Dictionary<int, Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel>(flatList.Count);
            foreach (var node in flatList)
            {
                if (node.Value != null)
                {
                    filterableFlatList[node.Key] =
                        new Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel(node.Value);
                }
            }

            // we need this flatlist when handling with the zooimg/shrinking states
            var zoomFilterableFlatList =
                new Dictionary<int, Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel>(zoomFlatList.Count);
            // Items from zoomFlatList get their own wrappers in a separate map. Throughout this
            // method an item with IsPosition set is resolved in this map and any other item in
            // filterableFlatList, so a position and a scope with the same Id never collide.
            foreach (var node in zoomFlatList)
            {
                if (node.Value != null)
                {
                    zoomFilterableFlatList[node.Key] =
                        new Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel(node.Value);
                }
            }

            // In this method and EnsureChildrenSubtreeOnPT, processed only ever receives scope
            // ids.
            var processed = new HashSet<int>();
            var rootNodes =
                new List<Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel>(tree.Count);

            // Empty text returns every root that resolves in the map for its kind, with its full
            // subtree linked through FilteredChildren.
            if (string.IsNullOrEmpty(filterName))
            {
                //add all root nodes.
                foreach (var treeNode in tree)
                {
                    Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel fsn = null;
                    // Three-step resolution: a scope missing from filterableFlatList is skipped (a
                    // position short-circuits this test and does no lookup there), a position
                    // missing from zoomFilterableFlatList is skipped, and the null test drops
                    // anything left unresolved. A scope with Id 3 resolves to
                    // filterableFlatList[3], a position with Id 3 to zoomFilterableFlatList[3].
                    if (!(treeNode.IsPosition || filterableFlatList.TryGetValue(treeNode.Id, out fsn)))
                    {
                        continue;
                    }
                    if (treeNode.IsPosition && !zoomFilterableFlatList.TryGetValue(treeNode.Id, out fsn))
                    {
                        continue;
                    }
                    if (fsn == null)
                        continue;

                    {
                        rootNodes.Add(fsn);

                        EnsureChildrenSubtreeOnPT(filterableFlatList, zoomFilterableFlatList, processed, fsn, cancelToken);
                    }
                }

                return rootNodes;
            }

            var stack =
                new Stack<Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel>();
            // Seeds the search stack with the roots, resolved the same way as above.
            foreach (var treeNode in tree)
            {
                Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel fsn = null;
                if (!(treeNode.IsPosition || filterableFlatList.TryGetValue(treeNode.Id, out fsn)))
                {
                    continue;
                }
                if (treeNode.IsPosition && !zoomFilterableFlatList.TryGetValue(treeNode.Id, out fsn))
                {
                    continue;
                }
                if (fsn == null)
                    continue;

                stack.Push(fsn);
            }

            while (stack.Count > 0)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    return rootNodes;
                }

                var filterableTreeViewModel = stack.Pop();

                //for now, don't filter the root. It will cause a lot of confusion for the other ppls
                if (!filterableTreeViewModel.IsPosition && filterableTreeViewModel.Id == 1)
                {
                    rootNodes.Add(filterableTreeViewModel);
                    processed.Add(filterableTreeViewModel.Id);

                    foreach (var child in filterableTreeViewModel.Children)
                    {
                        // Children of node 1 are resolved in the map for their kind before being
                        // searched.
                        Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel fsn = null;
                        if (!(child.IsPosition || filterableFlatList.TryGetValue(child.Id, out fsn)))
                        {
                            continue;
                        }
                        if (child.IsPosition && !zoomFilterableFlatList.TryGetValue(child.Id, out fsn))
                        {
                            continue;
                        }
                        if (fsn == null)
                            continue;

                        stack.Push(fsn);
                    }
                }
                else if (filterableTreeViewModel.Name.IndexOf(filterName, StringComparison.OrdinalIgnoreCase) != -1 ||
                         (filterableTreeViewModel.Description != null && filterableTreeViewModel.Description.IndexOf(filterName, StringComparison.OrdinalIgnoreCase) != -1))
                {
                    //when we find a match, we add this match to its parent's FilteredChildren collection. 
                    //BUT we also add this to FilteredChildren collection.s of ALL this ancestors (parent, grandparent and so on..)
                    //this will ensure the UI will have the data to show the Children of all this matches and its ancestors.

                    var parent = filterableTreeViewModel.ParentId == null ||
                                 !filterableFlatList.ContainsKey(filterableTreeViewModel.ParentId.Value)
                        ? null
                        : filterableFlatList[filterableTreeViewModel.ParentId.Value];

                    // Parents, and the ancestors climbed below, are looked up in
                    // filterableFlatList only, so a matching position is attached under the scope
                    // its ParentId names and the climb runs over scopes alone.
                    if (parent != null)
                    {
                        if (cancelToken.IsCancellationRequested)
                        {
                            return rootNodes;
                        }

                        // The match, scope or position, joins its parent's FilteredChildren;
                        // unprocessed ancestor scopes are then linked upward until a processed one
                        // or a root is reached.
                        parent.FilteredChildren.Add(filterableTreeViewModel);
                        var filterPush =
                            new Stack<Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel>();
                        filterPush.Push(parent);
                        while (filterPush.Count > 0)
                        {
                            var currFsn = filterPush.Pop();
                            parent = currFsn.ParentId == null || !filterableFlatList.ContainsKey(currFsn.ParentId.Value)
                                ? null
                                : filterableFlatList[currFsn.ParentId.Value];
                            if (parent != null)
                            {
                                if (cancelToken.IsCancellationRequested)
                                {
                                    return rootNodes;
                                }

                                if (!processed.Contains(currFsn.Id))
                                {
                                    parent.FilteredChildren.Add(currFsn);
                                }

                                if (!processed.Contains(parent.Id))
                                {
                                    filterPush.Push(parent);
                                }
                            }
                            else if (!processed.Contains(currFsn.Id))
                            {
                                rootNodes.Add(currFsn);
                            }

                            processed.Add(currFsn.Id);
                        }
                    }
                    else
                    {
                        // this item is a root here. It must be visible.
                        rootNodes.Add(filterableTreeViewModel);
                    }

                    // processed holds scope ids only; a position may share an id with a scope,
                    // so positions are kept out of it.
                    if (!filterableTreeViewModel.IsPosition)
                    {
                        processed.Add(filterableTreeViewModel.Id);
                    }

                    if (cancelToken.IsCancellationRequested)
                    {
                        return rootNodes;
                    }

                    //for the matches, let's add all its Children nodes, so the UI can get of them
                    EnsureChildrenSubtreeOnPT(filterableFlatList, zoomFilterableFlatList, processed, filterableTreeViewModel, cancelToken);
                }
                else
                {
                    // A non-matching item's children are resolved in the map for their kind and
                    // searched next.
                    foreach (var child in filterableTreeViewModel.Children)
                    {
                        Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel fsn = null;
                        if (!(child.IsPosition || filterableFlatList.TryGetValue(child.Id, out fsn)))
                        {
                            continue;
                        }
                        if (child.IsPosition && !zoomFilterableFlatList.TryGetValue(child.Id, out fsn))
                        {
                            continue;
                        }
                        if (fsn == null)
                            continue;

                        stack.Push(fsn);
                    }
                }
            }

            return rootNodes;
        }


        /// <summary>
        /// Walks the subtree under treeNode like EnsureChildrenSubtreeOnBT, but each popped item
        /// and each child is resolved in flatList when it is a scope and in zoomFlatList when it is
        /// a position. Only scope ids enter processed, so a position never marks a scope that has
        /// the same number.
        /// </summary>
        private static void EnsureChildrenSubtreeOnPT(
            IReadOnlyDictionary<int, Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel> flatList,
            IReadOnlyDictionary<int, Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel> zoomFlatList,
            HashSet<int> processed,
        Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel treeNode, CancellationToken cancelToken)
        {
            var toBeProcessed = new Stack<Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel>();
            toBeProcessed.Push(treeNode);

            while (toBeProcessed.Count > 0)
            {
                var tv = toBeProcessed.Pop();
                if (cancelToken.IsCancellationRequested)
                {
                    return;
                }
                Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel fsn = null;
                // For a scope the first test does the lookup and the second passes at once; for a
                // position the first test passes at once and the second does the lookup.
                if (tv.IsPosition || flatList.TryGetValue(tv.Id, out fsn))
                {
                    if (!tv.IsPosition || zoomFlatList.TryGetValue(tv.Id, out fsn))
                    {
                        if (fsn == null)
                            continue;

                        // Scope ids only, matching the rule FilterPositionsTree keeps for
                        // processed.
                        if (!fsn.IsPosition)
                        {
                            processed.Add(fsn.Id);
                        }

                        foreach (var child in fsn.Children)
                        {
                            // In theory, the child of a node A is never added to the FilteredChildren of A. This should avoid to being processed twice.
                            // This FilterablePositionsTreeItemViewModel was stored in the Children collection, so there is no need to search for its exact reference.
                            // That's why we don't mix Children and FilteredChildren.
                            if (cancelToken.IsCancellationRequested)
                            {
                                return;
                            }

                            Scout.Plugins.Core.Client.Manager.Scopes.Rights.FilterablePositionsTreeItemViewModel node = null;
                            // Each child is resolved by the same two tests, and only a resolved
                            // wrapper is pushed and linked.
                            if (child.IsPosition || flatList.TryGetValue(child.Id, out node))
                            {
                                if (!child.IsPosition || zoomFlatList.TryGetValue(child.Id, out node))
                                {
                                    if (node == null)
                                        continue;

                                    toBeProcessed.Push(node);
                                    fsn.FilteredChildren.Add(node);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursive post-order flattening: each node's descendants are added before the node, and
        /// null entries are skipped. For roots [R] where R has Children [A, B] and A has Children
        /// [A1], the result is [A1, A, B, R]. Recursion goes as deep as the tree.
        /// </summary>
        private static List<CheckOnlySharedScopeViewModel> FlattenScopesCollection(List<CheckOnlySharedScopeViewModel> scopes)
        {
            if (scopes == null)
            {
                return null;
            }
            var flattenScopesList = new List<CheckOnlySharedScopeViewModel>();

            foreach (var svm in scopes)
            {
                if (svm != null)
                {
                    // A null Children list gives null from the recursive call and adds nothing.
                    var flattenScopesFromChildren = FlattenScopesCollection(svm.Children);
                    if (flattenScopesFromChildren != null)
                    {
                        flattenScopesList.AddRange(flattenScopesFromChildren);
                    }
                    flattenScopesList.Add(svm);
                }
            }
            return flattenScopesList;
        }

        /// <summary>
        /// Same post-order flattening for the positions tree, so position leaves appear before the
        /// scope that holds them; a null list gives null.
        /// </summary>
        private static List<PositionsTreeItemViewModel> FlattenListCollection(List<PositionsTreeItemViewModel> apiecCollection)
        {
            if (apiecCollection == null)
            {
                return null;
            }
            var flattenScopesList = new List<PositionsTreeItemViewModel>();

            foreach (var pson in apiecCollection)
            {
                if (pson != null)
                {
                    var flattenScopesFromChildren = FlattenListCollection(pson.Children);
                    if (flattenScopesFromChildren != null)
                    {
                        flattenScopesList.AddRange(flattenScopesFromChildren);
                    }
                    flattenScopesList.Add(pson);
                }
            }
            return flattenScopesList;
        }

        /// <summary>
        /// Creates the positions—scopes tree. Converts the array of Position Dtos and Scopes into the structure of PositionsTreeItemViewModels
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TreeBuildResult<PositionsTreeItemViewModel> BuildPositionsCheckableTree(
            ScopeDto[] availableScopes,
            PositionDto[] availablePositions,
            PositionDto[] assignedPositions,
            int companyId = 1)
        {
            // Returns null when there are no scopes, no positions, or no assignedPositions array;
            // an empty assignedPositions array leaves every position unchecked.
            if (availableScopes == null || availableScopes.Length == 0 || availablePositions == null || availablePositions.Length == 0 || assignedPositions == null)
            {
                return null;
            }

            // Ids of assigned positions, null entries skipped, used below to set IsChecked.
            var assignedPosIds = new HashSet<int>();

            foreach (var pos in assignedPositions)
            {
                if (pos != null)
                {
                    assignedPosIds.Add(pos.PositionId);
                }
            }

            // scopesDictionary and flatList are filled with the same keys in the same loop, so any
            // key found in scopesDictionary can be read from flatList without a further check.
            var scopesDictionary = new Dictionary<int, ScopeDto>();
            var flatList = new Dictionary<int, PositionsTreeItemViewModel>();

            foreach (var scope in availableScopes)
            {
                if (scope != null)
                {
                    scopesDictionary[scope.ScopeId] = scope;
                    // Scope items are built with false as the first argument; positions are built
                    // further down with true.
                    var place = new PositionsTreeItemViewModel(
                        false,
                        scope.ScopeId,
                        scope.ParentId,
                        scope.Name,
                        scope.Description);
                    flatList[scope.ScopeId] = place;
                }
            }

            //this is the tree view
            var scopes = new List<PositionsTreeItemViewModel>();

            // Links scopes only, so in each scope's Children its child scopes come before the
            // positions appended by the next loop.
            foreach (var s in flatList)
            {
                var envSvm = s.Value;
                var parent = envSvm.ParentId != null && flatList.ContainsKey(envSvm.ParentId.Value) ? flatList[envSvm.ParentId.Value] : null;
                if (parent == null)
                {
                    scopes.Add(envSvm);
                }
                else
                {
                    parent.Children.Add(envSvm);
                }
            }

            // A position is attached only when its OwnerId names a known scope, and that scope
            // becomes its parent; positions of unknown owners appear in neither the tree nor the
            // flat list. IsEditable comes from the owning scope's Role and IsChecked from
            // assignedPositions, so a position owned by an Editor scope and listed as assigned is
            // both editable and checked.
            foreach (var position in availablePositions)
            {
                if (position != null && scopesDictionary.ContainsKey(position.OwnerId))
                {
                    var scope = scopesDictionary[position.OwnerId];

                    var placeViewModel = flatList[scope.ScopeId];

                    var model = new PositionsTreeItemViewModel(
                        true,
                        position.PositionId,
                        position.OwnerId,
                        position.Name,
                        position.Description)
                    {
                        IsEditable = scope.Role >= PositionRole.Editor,
                        IsChecked = assignedPosIds.Contains(position.PositionId)
                    };

                    placeViewModel.Children.Add(model);
                }
            }

            // remove place/scope branches that are empty from the flat list
            var itemsToRemove = new List<int>();
            // Collects the keys of root scopes, those with no parent in flatList, before any
            // removal, because DeeperRemovalEmptyBranches removes entries from flatList and a
            // Dictionary cannot be changed while it is being enumerated.
            foreach (var svm in flatList)
            {
                if (svm.Value.ParentId.HasValue && flatList.ContainsKey(svm.Value.ParentId.Value))
                {
                    continue;
                }

                itemsToRemove.Add(svm.Key);
            }

            foreach (var item in itemsToRemove)
            {
                // Each root starts a bottom-up prune of scope branches that contain no position.
                DeeperRemovalEmptyBranches(flatList, item);
            }

            // Flattened from the root list after pruning, in post-order.
            var flatScopesCollection = FlattenListCollection(scopes);

            return new TreeBuildResult<PositionsTreeItemViewModel>
            {
                FlatPresentation = flatScopesCollection,
                TreePresentation = scopes
            };
        }

        /// <summary>
        /// Recursively prunes the branch under itemId: child scopes are visited first, then the
        /// node is removed from flatList, and from its parent's Children, if nothing is left under
        /// it. For root 1 with child scope 2 (no positions) and child scope 3 (holding position P),
        /// scope 3 keeps P and stays, scope 2 is removed, and root 1 keeps only scope 3.
        /// </summary>
        private static void DeeperRemovalEmptyBranches(Dictionary<int, PositionsTreeItemViewModel> flatList, int itemId)
        {
            var svm = flatList[itemId];

            //go deeper first, then remove the empty branches on the way back
            var childrenCount = svm.Children.Count;
            // Walking Children from the end lets a child remove itself from this list without
            // shifting the indexes still to be visited.
            for (var i = childrenCount - 1; i >= 0; i--)
            {
                var child = svm.Children[i];
                // Positions are leaves and are never removed; they only keep their scope
                // non-empty.
                if (child.IsPosition)
                {
                    continue;
                }

                DeeperRemovalEmptyBranches(flatList, child.Id);
            }

            // Counted after the children were pruned, so a scope whose only children were empty
            // scopes is removed as well.
            if (svm.Children.Count == 0)
            {
                flatList.Remove(itemId);
                // A root has no parent entry in flatList, so for a root only its map entry is
                // removed.
                if (svm.ParentId.HasValue && flatList.ContainsKey(svm.ParentId.Value))
                {
                    flatList[svm.ParentId.Value].Children.Remove(svm);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TreeBuildResult<SharedScopeViewModel> BuildSharedScopesTree(ScopeDto[] availableScopes, ScopeDto[] assignedScopes, bool isReadOnly)
        {
            // Returns null when either array is null or no scope is available; an empty
            // assignedScopes array is accepted.
            if (assignedScopes == null || availableScopes == null || availableScopes.Length == 0)
            {
                return null;
            }

            // Assigned scopes keyed by ScopeId, the last duplicate winning; this map, the shared
            // role list and isReadOnly are passed to every SharedScopeViewModel.
            var assignedScopesById = new Dictionary<int, ScopeDto>();

            foreach (var scope in assignedScopes)
            {
                if (scope != null)
                {
                    assignedScopesById[scope.ScopeId] = scope;
                }
            }

            var flatList = new Dictionary<int, SharedScopeViewModel>();

            foreach (var scope in availableScopes)
            {
                if (scope != null)
                {
                    var svm = new SharedScopeViewModel(scope, null, AvailableAccessRoles, assignedScopesById, isReadOnly);
                    flatList[scope.ScopeId] = svm;
                }
            }

            // All Parent references are set in a pass of their own, before any Children collection
            // is filled; a view model whose ScopeParentId is unknown has its Parent left unchanged
            // here.
            foreach (var svm in flatList.Values)
            {
                if (svm.ScopeParentId != null && flatList.ContainsKey(svm.ScopeParentId.Value))
                {
                    svm.Parent = flatList[svm.ScopeParentId.Value];
                }
            }

            var scopes = new List<SharedScopeViewModel>();
            // Roots are scopes whose ScopeParentId is null or not among the available scopes;
            // every other scope is appended to its parent's Children.
            foreach (var s in flatList)
            {
                var envSvm = s.Value;
                var parent = envSvm.ScopeParentId != null && flatList.ContainsKey(envSvm.ScopeParentId.Value) ? flatList[envSvm.ScopeParentId.Value] : null;
                if (parent == null)
                {
                    scopes.Add(envSvm);
                }
                else
                {
                    parent.Children.Add(envSvm);
                }
            }

            // Post-order flattening through the IEnumerable overload, so each scope follows its
            // descendants.
            var flatScopesCollection = FlattenScopesCollection(scopes);

            return new TreeBuildResult<SharedScopeViewModel>
            {
                FlatPresentation = flatScopesCollection,
                TreePresentation = scopes
            };
        }

        /// <summary>
        /// Creates a tree/recursive presentation (without filtering) of the visible/available scopes.
        /// </summary>
        /// <param name="availableScopes">Scopes that the user can see.</param>
        /// <param name="assignedScopes">Scopes that are already assigned.</param>
        /// <returns>The lookup of all scopes by id together with the root nodes of the tree.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ScopeCollections.TreeLookup<int, SharedScopeViewModel> BuildSharedScopesLookup(ScopeDto[] availableScopes, ScopeDto[] assignedScopes, bool isReadOnly)
        {
            // Same build as BuildSharedScopesTree; the map and root list returned have the shapes
            // FilterSharedScopes takes as flatList and tree.
            if (assignedScopes == null || availableScopes == null || availableScopes.Length == 0)
            {
                return null;
            }

            var assignedScopesById = new Dictionary<int, ScopeDto>();

            foreach (var scope in assignedScopes)
            {
                if (scope != null)
                {
                    assignedScopesById[scope.ScopeId] = scope;
                }
            }

            var flatList = new Dictionary<int, SharedScopeViewModel>();

            foreach (var scope in availableScopes)
            {
                if (scope != null)
                {
                    var svm = new SharedScopeViewModel(scope, null, AvailableAccessRoles, assignedScopesById, isReadOnly);
                    flatList[scope.ScopeId] = svm;
                }
            }

            foreach (var svm in flatList.Values)
            {
                if (svm.ScopeParentId != null && flatList.ContainsKey(svm.ScopeParentId.Value))
                {
                    svm.Parent = flatList[svm.ScopeParentId.Value];
                }
            }

            var scopes = new List<SharedScopeViewModel>();
            foreach (var s in flatList)
            {
                var envSvm = s.Value;
                var parent = envSvm.ScopeParentId != null && flatList.ContainsKey(envSvm.ScopeParentId.Value) ? flatList[envSvm.ScopeParentId.Value] : null;
                if (parent == null)
                {
                    scopes.Add(envSvm);
                }
                else
                {
                    parent.Children.Add(envSvm);
                }
            }
            // The lookup map holds every scope by ScopeId; the item list holds only the roots.
            var ret = new ScopeCollections.TreeLookup<int, SharedScopeViewModel>();
            ret.SetLookupMap(flatList);
            ret.SetItemList(scopes);
            return ret;
        }

        /// <summary>
        /// Flattens the given tree into a list where every node follows its descendants.
        /// </summary>
        /// <param name="viewModelsCollection"> The root nodes of the tree. </param>
        /// <returns>
        ///  The flattened list, or null when no collection is given.
        /// </returns>
        private static List<SharedScopeViewModel> FlattenScopesCollection(IEnumerable<SharedScopeViewModel> viewModelsCollection)
        {
            if (viewModelsCollection == null)
            {
                return null;
            }
            var flattenScopesList = new List<SharedScopeViewModel>();

            foreach (var svm in viewModelsCollection)
            {
                if (svm != null)
                {
                    // Recursion goes as deep as the tree; a null Children collection gives null
                    // and adds nothing.
                    var flattenScopesFromChildren = FlattenScopesCollection(svm.Children);
                    if (flattenScopesFromChildren != null)
                    {
                        flattenScopesList.AddRange(flattenScopesFromChildren);
                    }
                    flattenScopesList.Add(svm);
                }
            }
            return flattenScopesList;
        }

        #endregion
    }
}
