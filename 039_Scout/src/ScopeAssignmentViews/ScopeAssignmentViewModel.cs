namespace ScopeAssignmentViews
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.Client.Manager.Scopes;
    using Scout.Plugins.Core.Scopes;
    using ScopeCollections;

    /// <summary>
    /// Represents a list of scopes with management capabilities.
    /// </summary>
    internal sealed class ScopeAssignmentViewModel : ViewModelBase
    {
        #region Field Declarations and Event Definitions

        /// <summary>
        /// The cloned scopes.
        /// </summary>
        private readonly ScopeDto[] items;

        /// <summary>
        /// The potential roles that are related to scopes.
        /// </summary>
        private readonly ScopeDto[] roles;

        /// <summary>
        /// The shared scopes by their id.
        /// </summary>
        private IReadOnlyDictionary<int, SharedScopeViewModel> sharedScopes;

        /// <summary>
        /// Sorted SharedScope (alphanumerical)
        /// </summary>
        private IReadOnlyCollection<SharedScopeViewModel> sharedScopesList;

        /// <summary>
        /// Indicates whether the shared scopes have been built.
        /// </summary>
        private volatile bool hasBuilt;

        /// <summary>
        /// Indicates whether the shared scopes are sorted by assigned roles.
        /// </summary>
        private readonly bool sortShared;

        /// <summary>
        /// The current search state.
        /// </summary>
        private volatile SearchState state;

        /// <summary>
        /// The lock for the search state and the shared scopes.
        /// </summary>
        private readonly object syncLock = new object();

        /// <summary>
        /// Occurs when the state has changed.
        /// </summary>
        public event EventHandler StateChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeAssignmentViewModel"/> class.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        /// <param name="roles">
        /// The roles.
        /// </param>
        /// <param name="sortShared">
        /// Sort shared scopes by assigned roles, so that the shared scopes are in the same order as the scopemanagement.
        /// </param>
        /// <param name="initialBuildCallback">
        /// The action that is invoked after the initial build.
        /// </param>
        public ScopeAssignmentViewModel(ScopeDto[] items, ScopeDto[] roles, bool sortShared, System.Action initialBuildCallback)
            : base()
        {
            this.IsBusy = true;
            this.sortShared = sortShared;
            
            // A null item array becomes empty, and in that case ApplyFilter returns at once and
            // the shared scopes stay empty.
            items = items ?? new ScopeDto[0];

            // Clone all items to avoid modify the original items.
            items = items
                .Where(s => s != null)
                .Select(s => s.Clone())
                .ToArray();

            this.items = items;
            this.roles = roles ?? new ScopeDto[0];

            this.sharedScopes = new Dictionary<int, SharedScopeViewModel>(0);
            this.sharedScopesList = new SharedScopeViewModel[0];
            
            this.state = new SearchState(new SharedScopeTreeItemViewModel[0], null, new CancellationTokenSource(), false);
            // IsBusy is cleared only after the first filter task ends, including when it is
            // cancelled or fails, because those cases are handled inside the task.
            this.OnSearchTextChanged(string.Empty)
                .ContinueWith(
                result =>
                {
                    try
                    {
                        // IsBusy is set from a thread-pool thread, so IsBusyChanged handlers run
                        // off the UI thread.
                        this.IsBusy = false;
                        
                        if (initialBuildCallback != null)
                        {
                            initialBuildCallback();
                        }
                    }
                    catch
                    {
                        // Suppressed.
                    }
                });
        }

        #endregion

        #region Properties/Indexer

        /// <summary>
        /// Gets the position assignment contained in the list.
        /// </summary>
        /// <returns>
        /// The position assignment.
        /// </returns>
        public PositionScopesAssignment GetResult()
        {
            if (this.roles == null || this.sharedScopes == null)
            {
                return null;
            }

            PositionScopesAssignment result = new PositionScopesAssignment();

            // Shared scopes whose IsShared flag is cleared are treated as unassigned.
            int[] unassignedsharedScopes = this.sharedScopes.Where(s => s.Value != null && !s.Value.IsShared).Select(s => s.Value.Id).ToArray();
            // Only ids that also appear among the position's current roles are reported, so a
            // scope that was never assigned and is still unshared is not reported as removed. For
            // example, with roles on scopes 3 and 5 and unshared scopes 5 and 7, the result is
            // only 5.
            int[] unassignedroles = this.roles.Where(s => s != null).Select(s => s.ScopeId).ToArray().Intersect(unassignedsharedScopes).ToArray();

            // Only shared scopes whose selected role differs from every existing role for that
            // scope are kept, so unchanged assignments are left out of the result.
            var items =
                (from v in this.sharedScopes where v.Value != null && v.Value.IsShared select v)
                .ToArray()
                .Where(this.IsNewRoleAssignment)
                .ToArray();

            result.UnassignedScopeIds = unassignedroles;

            result.ScopeRoleAssignments = items
                .Where(s => s.Value != null && s.Value.SelectedRole != null)
                .Select(s => new ScopeRoleAssignment(s.Value.Id, s.Value.SelectedRole.Role))
                .ToArray();

            return result;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control is busy.
        /// </summary>
        /// <value>
        /// A value indicating whether the control is busy.
        /// </value>
        public override bool IsBusy
        {
            get
            {
                return base.IsBusy;
            }
            set
            {
                // The base property is updated before the event is raised, so handlers that read
                // IsBusy see the new value.
                base.IsBusy = value;
                this.OnBusyChanged(value);
            }
        }
        #endregion

        #region Events/Delegates

        #region Events

        #region Event: BusyChanged

        /// <summary>
        /// Occurs when the busy flag was changed.
        /// </summary>
        public event EventHandler<bool> IsBusyChanged;

        /// <summary>
        /// Notifies that the busy flag was changed.
        /// </summary>
        /// <param name="newValue">
        /// The new value.
        /// </param>
        private void OnBusyChanged(bool newValue)
        {
            EventHandler<bool> handler = this.IsBusyChanged;

            if (handler != null)
            {
                handler(this, newValue);
            }
        }

        #endregion

        #endregion

        #endregion

        #region Properties/Indexer

        /// <summary>
        /// Sets the search text for the shown content.
        /// </summary>
        public string SearchText
        {
            set
            {
                this.OnSearchTextChanged(value);
            }
        }

        /// <summary>
        /// Starts filtering the tree in the background.
        /// </summary>
        /// <param name="value">
        /// The search text.
        /// </param>
        /// <returns>
        /// The running filter task.
        /// </returns>
        private Task OnSearchTextChanged(string value)
        {
            // Cancellation is the expected outcome when a newer search replaces this one, so it is
            // ignored. Other errors go to the shared exception policy rather than faulting the
            // task.
            return Task.Run(() =>
            {
                try
                {
                    this.ApplyFilter(value);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception exception)
                {
                    Scout.Infrastructure.ExceptionPolicy.Instance.HandleException(exception);
                }
            });
        }

        /// <summary>
        /// Gets a value indicating whether a search is running.
        /// </summary>
        public bool IsSearching
        {
            get
            {
                return this.State.IsSearching;
            }
        }

        /// <summary>
        /// Gets the filtered tree.
        /// </summary>
        public IReadOnlyCollection<SharedScopeTreeItemViewModel> FilteredTree
        {
            get
            {
                // This reads the volatile field directly, so callers get the tree of whichever
                // state was published last, even while a filter is running.
                return this.state.GetTree();
            }
        }

        /// <summary>
        /// Gets or sets the current state.
        /// </summary>
        private SearchState State
        {
            get
            {
                return this.state;
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                {
                    SearchState oldState = this.state;
                    if (oldState != null)
                    {
                        // Replacing the state always cancels the source of the previous state, so
                        // the pass that owns the old state stops at its next token check.
                        oldState.GetCancellationSource().Cancel(false);
                    }
                }

                this.state = value;

                #region Events

                // StateChanged and PropertyChanged are raised on the thread that assigns the
                // state, which is usually the background filter thread.
                this.StateChanged?.Invoke(this, EventArgs.Empty);

                #endregion

                #region Raise PropertyChanged

                this.RaisePropertyChanged("Text");
                this.RaisePropertyChanged("FilteredTree");
                this.RaisePropertyChanged("IsSearching");

                #endregion
            }
        }

        #endregion

        #region Methods/Indexer

        /// <summary>
        /// Filter the tree based on the provided text.
        /// </summary>
        /// <param name="text">
        /// The text.
        /// </param>
        private void ApplyFilter(string text)
        {
            #region Pre-conditions

            // Skip the filtering if there are no items.
            if (this.items == null || this.items.Length == 0 || this.roles == null)
            {
                return;
            }

            #endregion
            bool isFilterApplied = !String.IsNullOrEmpty(text);

            SearchState state;
                        
            lock (this.syncLock)
            { 
                SearchState oldState = this.State;

                // An identical text starts no new pass. The constructor seeds the state with no
                // text, so the initial call with an empty string builds the tree.
                if (string.CompareOrdinal(text, oldState.Text) == 0)
                {
                    return;
                }

                // The new state keeps the previous tree so the view still shows the last result
                // while the search runs, and it is marked as searching only when the text is
                // non-empty.
                state = new SearchState(oldState.GetTree(), text, new CancellationTokenSource(), isFilterApplied);
                this.State = state;

                #region Cancel

                try
                {
                    // The State setter has already cancelled this source; a second Cancel is a
                    // no-op, and any exception from it is ignored so the new search still starts.
                    oldState.GetCancellationSource().Cancel();
                }
                catch
                {
                    // Suppressed.
                }
                #endregion
            }

            #region Prepare the filtered tree

            // The lookup is built once under the lock and the flag is set after it is stored,
            // so a concurrent pass waits for the build instead of filtering empty collections.
            lock (this.syncLock)
            if (!hasBuilt)
            {
                TreeLookup<int, SharedScopeViewModel> scopesLookup = ScopesHelper.BuildSharedScopesLookup(this.items, this.roles, sortShared);

                if (scopesLookup != null)
                {
                    lock (this.syncLock)
                    {
                        // The dictionary and the sorted list are replaced together under the lock,
                        // so GetResult and a filter pass both see a matching pair.
                        this.sharedScopes = scopesLookup.GetLookupMap();
                        this.sharedScopesList = scopesLookup.GetItemList();
                    }
                }

                hasBuilt = true;
            }

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // The filter runs outside the lock so a newer search text can be accepted and can
            // cancel this pass through the token.
            var filteredTree = ScopesHelper.FilterSharedScopes(sharedScopes, sharedScopesList, state.Text, state.GetCancellationSource().Token);

            stopwatch.Stop();
            
            #endregion

            #region Apply the filtered tree

            lock (this.syncLock)
            {
                SearchState lastState = this.State;

                // Each filter pass compares its own SearchState by reference against the current
                // one, so a pass that was overtaken by a newer search text discards its result
                // instead of replacing the newer tree.
                if (lastState != state)
                {
                    // There is a newer background task running, so skip this one.
                    return;
                }

                // The final state keeps the text and cancellation source of the pass that produced
                // it but clears IsSearching. Assigning it goes through the State setter, which
                // cancels that same source; this is harmless because the filter has already
                // finished.
                this.State = new SearchState(filteredTree, lastState.Text, lastState.GetCancellationSource(), false);
            }

            #endregion
        }

        /// <summary>
        /// Filter function for shared scopes whose selected role is not yet assigned.
        /// </summary>
        /// <param name="entry">
        /// The shared scope entry.
        /// </param>
        /// <returns>
        /// <c>true</c> if the selected role differs from the assigned roles.
        /// </returns>
        private bool IsNewRoleAssignment(KeyValuePair<int, SharedScopeViewModel> entry)
        {
            KeyValuePair<int, SharedScopeViewModel> ns = entry;
            if (ns.Value != null && ns.Value.SelectedRole != null)
            {
                // A role matches only when both the scope id and the numeric role value equal the
                // selection. A different role on the same scope therefore counts as a new
                // assignment.
                return !this.roles
                    .Where(r => r != null)
                    .Any(s => s.ScopeId == ns.Value.Id && (int)s.Role == ns.Value.SelectedRole.RoleId);
            }
            // A scope with no selected role never counts as a new assignment.
            return false;
        }
        #endregion

        #region Nested type: SearchState

        /// <summary>
        /// Represents the current state of this object.
        /// </summary>
        private class SearchState
        {
            #region Field Declarations/Property Declarations/Indexer

            /// <summary>
            /// The text.
            /// </summary>
            private string text;

            /// <summary>
            /// The cancellation token source for a possible concurrent filter operation.
            /// </summary>
            private CancellationTokenSource cancellationSource;

            /// <summary>
            /// The indexed tree.
            /// </summary>
            private IReadOnlyCollection<SharedScopeTreeItemViewModel> tree;

            /// <summary>
            /// Is filtered or not
            /// </summary>
            private bool isSearching;
            #endregion

            #region Constructors/Destructors

            /// <summary>
            /// Initializes a new instance of the <see cref="SearchState"/> class.
            /// </summary>
            /// <param name="indexedTree">
            /// The indexed tree.
            /// </param>
            /// <param name="text">
            /// The text.
            /// </param>
            /// <param name="cts">
            /// The cancellation token source.
            /// </param>
            /// <param name="isSearching">
            /// Indicates whether a search is running.
            /// </param>
            public SearchState(IReadOnlyCollection<SharedScopeTreeItemViewModel> indexedTree, string text, CancellationTokenSource cts, bool isSearching)
            {
                this.SetTree(indexedTree);
                this.Text = text;
                this.SetCancellationSource(cts);
                this.IsSearching = isSearching;
            }

            #endregion

            /// <summary>
            /// Gets the indexed tree.
            /// </summary>
            public IReadOnlyCollection<SharedScopeTreeItemViewModel> GetTree()
            {
                return this.tree;
            }

            /// <summary>
            /// Sets the indexed tree.
            /// </summary>
            private void SetTree(IReadOnlyCollection<SharedScopeTreeItemViewModel> value)
            {
                this.tree = value;
            }

            /// <summary>
            /// Gets the text.
            /// </summary>
            public string Text
            {
                get
                {
                    return this.text;
                }
            
                private set
                {
                    this.text = value;
                }
            }

            /// <summary>
            /// Gets the cancellation token source for a possible concurrent filter operation.
            /// </summary>
            public CancellationTokenSource GetCancellationSource()
            {
                return this.cancellationSource;
            }

            /// <summary>
            /// Sets the cancellation token source for a possible concurrent filter operation.
            /// </summary>
            private void SetCancellationSource(CancellationTokenSource value)
            {
                this.cancellationSource = value;
            }

            /// <summary>
            /// Gets the state if searching or not
            /// </summary>
            public bool IsSearching
            {
                get
                {
                    return this.isSearching;
                }

                private set
                {
                    this.isSearching = value;
                }
            }
        }
        #endregion
    }
}
