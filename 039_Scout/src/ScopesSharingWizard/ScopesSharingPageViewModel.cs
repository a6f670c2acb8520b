/*
 * Backs a wizard page where the user ticks which scopes to share, filters them by search text on
 * background threads, and writes the choice back to the shared wizard state. OnInit passes the
 * state's scopes to SetScopes. SetScopes keeps a flat list and an id map, subscribes to each
 * scope's changes and starts the first filter. Text changes and the check-all commands run Search
 * on the thread pool. Each run swaps in a new SearchState under syncRoot, which cancels the
 * previous run, and only a run whose state is still current publishes its tree. ApplyPageChanges
 * turns the check marks of editable scopes into arrays of ids.
 */
namespace ScopesSharingWizard
{
    using Scout.Plugins.Core.Client.Manager.Terminals.ScopesWizards;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    using ScopeCollections;
    using ScopesWizardState;

    using Scout.Infrastructure;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Wizards;
    using Scout.Plugins.Core.Client.Manager.Scopes;
    using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
    using Scout.Plugins.Core.Scopes;

    internal sealed class ScopesSharingPageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Wizard state shared with the other pages: the source of scopes in OnInit and the target
        /// of ApplyPageChanges.
        /// </summary>
        private readonly ScopesAssignmentState assignmentState;

        /// <summary>
        /// Id map passed to the filter. It starts empty and is replaced by SetScopes;
        /// SetScopes(null) leaves the previous map in place.
        /// </summary>
        private IReadOnlyDictionary<int, CheckOnlySharedScopeViewModel> scopesById;

        /// <summary>
        /// False until the first search publishes its result. While false, Search runs even when
        /// the text is unchanged, so the first search after SetScopes always builds a tree.
        /// </summary>
        private volatile bool hasSearched;

        /// <summary>
        /// Every scope from the lookup map, used by the check-all commands, HasCheckedScopes and
        /// ApplyPageChanges; null until SetScopes gets a non-null lookup.
        /// </summary>
        private List<CheckOnlySharedScopeViewModel> allScopes;

        private DelegateCommand checkAllScopesCommand;

        private DelegateCommand uncheckAllScopesCommand;

        /// <summary>
        /// Current search snapshot. It is replaced as a whole rather than mutated, so tree, text
        /// and flag are always read together from one object.
        /// </summary>
        private volatile SearchState searchState;

        /// <summary>
        /// Guards the read, compare and replace of searchState in Search, so two background runs
        /// cannot both treat themselves as current.
        /// </summary>
        private readonly object syncRoot;

        #region Public Properties

        public DelegateCommand CheckAllScopesCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.checkAllScopesCommand;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.checkAllScopesCommand = value;
            }
        }

        public DelegateCommand UncheckAllScopesCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.uncheckAllScopesCommand;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.uncheckAllScopesCommand = value;
            }
        }

        /// <summary>
        /// Item list handed to the filter alongside the id map; Search does nothing while it is
        /// null.
        /// </summary>
        private List<CheckOnlySharedScopeViewModel> scopes;

        public List<CheckOnlySharedScopeViewModel> Scopes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.scopes;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.scopes = value;
                this.RaisePropertyChanged(nameof(this.Scopes));
            }
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScopesSharingPageViewModel(ScopesAssignmentState parent)
        {
            this.syncRoot = new object();
            this.assignmentState = parent;
            this.scopesById = new Dictionary<int, CheckOnlySharedScopeViewModel>();

            // Empty starting state, so FilteredTree returns an empty collection rather than null
            // before the first search finishes.
            this.searchState = new SearchState(new FilterableCheckOnlySharedScopeViewModel[0], string.Empty, new CancellationTokenSource(), false);

            this.CheckAllScopesCommand = new DelegateCommand(this.CheckAllScopes);
            this.UncheckAllScopesCommand = new DelegateCommand(this.UncheckAllScopes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckAllScopes()
        {
            // Read once into a local, so the null check and the loop use the same list even if
            // SetScopes replaces the field.
            var scopes = this.allScopes;
            if (scopes != null)
            {
                foreach (var scope in scopes)
                {
                    // Non-editable scopes keep their mark; ApplyPageChanges leaves them out of
                    // both id arrays anyway.
                    if (scope.IsEditable)
                    {
                        scope.IsChecked = true;
                    }
                }
            }

            // rebuild is true because the text has not changed, and Search would otherwise skip a
            // run whose text equals the last search.
            this.StartSearch(this.searchState.Text, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UncheckAllScopes()
        {
            var scopes = this.allScopes;
            if (scopes != null)
            {
                foreach (var scope in scopes)
                {
                    if (scope.IsEditable)
                    {
                        scope.IsChecked = false;
                    }
                }
            }

            this.StartSearch(this.searchState.Text, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnInit()
        {
            this.SetScopes(this.assignmentState.Scopes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasCheckedScopes()
        {
            // False when no lookup has been set, when the list is empty, or when nothing is
            // ticked.
            return this.allScopes != null && this.allScopes.Count > 0 && this.allScopes.Any(s => s.IsChecked);
        }


        #region IWizardPage interface impl

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ApplyPageChanges()
        {
            // Returns false without touching the wizard state while allScopes is null, that is,
            // before SetScopes received scopes or after SetScopes(null).
            if (this.allScopes != null)
            {
                // Example: id 1 checked and editable, id 2 unchecked and editable, id 3 checked
                // but not editable gives shared [1] and non-shared [2]; id 3 is in neither.
                var sharedScopes = this.allScopes.Where(s => s.IsChecked && s.IsEditable).Select(s => s.Id).ToArray();
                var nonSharedScopes = this.allScopes.Where(s => !s.IsChecked && s.IsEditable).Select(s => s.Id).ToArray();

                this.assignmentState.SetAssignment(
                    new ObjectScopesAssignment(
                        0,
                        sharedScopes,
                        nonSharedScopes));
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Cancel() { }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetScopes(TreeLookup<int, CheckOnlySharedScopeViewModel> scopes)
        {
            // Only the lists are cleared; no search starts, so FilteredTree keeps its last tree.
            if (scopes == null)
            {
                allScopes = null;
                Scopes = null;
                return;
            }

            this.scopesById = scopes.GetLookupMap();

            // allScopes takes every value of the map, while Scopes takes GetItemList; the two
            // lists are built from different calls on the lookup.
            allScopes = new List<CheckOnlySharedScopeViewModel>(scopes.GetLookupMap().Select(x => x.Value));
            this.Scopes = new List<CheckOnlySharedScopeViewModel>(scopes.GetItemList());

            foreach (var scope in this.allScopes)
            {
                // Lets a check-mark change on any scope raise a notification on this page.
                scope.PropertyChanged += this.OnScopePropertyChanged;
            }

            this.StartSearch(this.searchState.Text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnScopePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Other property changes of a scope are ignored.
            if (args.PropertyName == nameof(CheckOnlySharedScopeViewModel.IsChecked))
            {
                this.RaisePropertyChanged(nameof(CheckOnlySharedScopeViewModel.Display));
            }
        }

        public string SearchText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Write-only; each assignment queues a background search with the new text.
                this.StartSearch(value);
            }
        }

        private Task StartSearch(string value, bool rebuild = false)
        {
            // The task completes normally even on failure: cancellation is swallowed, and other
            // exceptions go to ExceptionPolicy.
            return Task.Run(() =>
                {
                    try
                    {
                        this.Search(value, rebuild);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception ex)
                    {
                        ExceptionPolicy.Instance.HandleException(ex);
                    }
                });
        }

        public bool IsSearching
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // True only while a search with non-empty text is running; a search with empty
                // text reports false throughout.
                return this.searchState.IsSearching;
            }
        }

        public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> FilteredTree
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.searchState?.GetFilteredTree(); }
        }

        private SearchState State
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.searchState;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A null value or the same instance is ignored, so no cancel and no notification
                // happen.
                if (value == null) { return; }
                var oldValue = this.searchState;
                if (ReferenceEquals(value, oldValue)) { return; }

                this.searchState = value;

                if (oldValue != null)
                {
                    // Cancelling the old token lets a filter still running for the old state stop
                    // early.
                    oldValue.GetCancellationSource().Cancel(false);
                }

                this.searchState = value;

                this.RaisePropertyChanged(nameof(this.State)); // обязательно сделать до FilteredTree
                this.RaisePropertyChanged(nameof(this.FilteredTree));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Search(string value, bool rebuild = false)
        {
            // Nothing to filter until SetScopes has supplied both the map and the list.
            if (this.scopesById == null || this.scopes == null) { return; }

            // Example: "" gives false and "net" gives true; the value becomes the new state's
            // IsSearching flag.
            var isBasicSearch = !string.IsNullOrEmpty(value);

            SearchState search;

            lock (this.syncRoot)
            {
                var state = this.State;
                // Example: setting "net" twice gives one run, because the second call matches
                // state.Text and returns. The check-all commands pass rebuild to force a run.
                if (this.hasSearched && !rebuild)
                {
                    if (string.CompareOrdinal(value, state.Text) == 0)
                    {
                        return;
                    }
                }

                // Carries over the previous tree, so FilteredTree keeps showing the old results
                // while the new filter runs.
                search = new SearchState(
                    state.GetFilteredTree(),
                    value,
                    new CancellationTokenSource(),
                    isBasicSearch);

                this.State = search;
            }

            var sw = new Stopwatch();
            sw.Start();
            // Runs outside the lock so newer searches can start and cancel this one meanwhile; a
            // cancellation exception thrown here is absorbed in StartSearch.
            var filteredTree = ScopesHelper.FilterCheckOnlyScopes(
                this.scopesById,
                this.scopes,
                search.Text, search.GetCancellationSource().Token);
            sw.Stop();

            lock (this.syncRoot)
            {
                var state = this.State;
                // Example: typing "n" then "ne" quickly makes the "ne" state current, so the
                // result of "n" is dropped here even if it finishes last.
                if (!ReferenceEquals(state, search))
                {
                    return;
                }

                // Keeps the same text and token source but clears IsSearching, marking the search
                // finished.
                this.State = new SearchState(
                    filteredTree,
                    state.Text,
                    state.GetCancellationSource(),
                    false);

                this.hasSearched = true;
            }
        }

        /// <summary>
        /// Snapshot of one search: its tree, text, token source and running flag. All setters are
        /// private and called only from the constructor.
        /// </summary>
        private class SearchState
        {
            private IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> filteredTree;

            private CancellationTokenSource cancellationSource;

            #region ctors

            [MethodImpl(MethodImplOptions.NoInlining)]
            public SearchState(
                IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> filteredTree,
                string text,
                CancellationTokenSource tokenSource,
                bool isSeacring)
            {
                this.SetFilteredTree(filteredTree);
                this.Text = text;
                this.SetCancellationSource(tokenSource);
                this.IsSearching = isSeacring;
            }

            #endregion

            #region Props

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> GetFilteredTree()
            {
                return this.filteredTree;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SetFilteredTree(IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> value)
            {
                this.filteredTree = value;
            }

            public string Text { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CancellationTokenSource GetCancellationSource()
            {
                return this.cancellationSource;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SetCancellationSource(CancellationTokenSource value)
            {
                this.cancellationSource = value;
            }

            public bool IsSearching { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

            #endregion
        }

    }
}
