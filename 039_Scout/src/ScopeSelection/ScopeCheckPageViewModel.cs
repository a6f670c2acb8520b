/*
 * Shows, in a wizard page, which scopes the selected units are visible in, and lets the user
 * change that. On navigation a background task asks UnitsModel for the scopes already assigned to
 * the selected units and ticks those check boxes. A CountdownEvent tells the page's own ticks
 * apart from the user's, so only later changes set IsChanged and IsValid. Search text and the
 * check-all commands run OnRebuildTree on the thread pool, where a lock-guarded SearchState
 * snapshot with its own cancellation source lets a newer search cancel and supersede an older one.
 * ApplyPageChanges compares the final ticks with the snapshot taken after loading and writes an
 * ObjectScopesAssignment to the unit state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Scopes;
using ScopeCollections;
using StringTable;
using UnitScopes;

namespace ScopeSelection
{
    /// <summary>
    /// zobrazuje viditelnost jednotky ve scope
    /// </summary>
    internal sealed class ScopeCheckPageViewModel : WizardPageViewModelBase
    {
        // aktuální strom všech scopů pro checkování. Jsou v něm ty, které lze zobrazit - 
        // nemá smysl tady zobrazovat scopy, které uživatel nevidí.
        private IReadOnlyDictionary<int, CheckOnlySharedScopeViewModel> _scopesDictionary;
        private readonly UnitScopeState _unitNode;
        /// <summary>
        /// Counts down the IsChecked notifications expected while the page sets ticks itself. It is
        /// null after Cancel, which makes ScopePropertyChanged and SetScopesRights stop signalling.
        /// </summary>
        private CountdownEvent _signal;
        private readonly CancellationTokenSource _cancellationTokenSource;

        private HashSet<int> _unitScopes; // scopy, které mají aktuální jednotky
        private List<CheckOnlySharedScopeViewModel> _fullTree; // pro uchození aktuálního načteného stromu
        private List<CheckOnlySharedScopeViewModel> _checkedScopes; // jsou jejich přímo zaškrtnuté scopy

        private DelegateCommand _checkAllScopes;

        private DelegateCommand _uncheckAllScopes;

        private List<CheckOnlySharedScopeViewModel> _scopes;

        /// <summary>
        /// Starts with an empty lookup and an empty, non-searching SearchState, so State.Text and
        /// FilteredTree can be read before OnInit has loaded anything.
        /// </summary>
        public ScopeCheckPageViewModel(UnitScopeState unitNode)
        {
            IsChanged = false;
            this._cancellationTokenSource = new CancellationTokenSource();
            this._scopesDictionary = new Dictionary<int, CheckOnlySharedScopeViewModel>();
            this._state = new SearchState(new FilterableCheckOnlySharedScopeViewModel[0], String.Empty, new CancellationTokenSource(), false);
            this.CheckAllScopesCommand = new DelegateCommand(this.CheckAllScopes);
            this.UncheckAllScopesCommand = new DelegateCommand(this.UncheckAllScopes);
            this._unitNode = unitNode;
        }

        /// <summary>
        /// Ticks only scopes whose IsEditable is true; the Scopes setter makes the scopes from
        /// GetItemList non-editable, so they stay as they are. Passing rebuild true forces a new
        /// filter even though the search text has not changed.
        /// </summary>
        private void CheckAllScopes()
        {
            var fullTree = this._fullTree;
            if (fullTree != null)
                foreach (var scopeViewModel in fullTree.Where(s => s.IsEditable))
                    scopeViewModel.IsChecked = true;
            // vyvolat komfortni rekonstrukci stromu            
            this.OnRebuildInternal(this.State.Text, true);
        }

        private void UncheckAllScopes()
        {
            var fullTree = this._fullTree;
            if (fullTree != null)
                foreach (var scopeViewModel in fullTree.Where(s => s.IsEditable))
                    scopeViewModel.IsChecked = false;
            // vyvolat komfortni rekonstrukci stromu
            this.OnRebuildInternal(this.State.Text, true);
        }

        public override void OnInit()
        {
            this.BuildCheckBoxes(this._unitNode.Scopes);            
        }

        /// <summary>
        /// True if some scope is checked
        /// Zda je někde zaškrtnuto (ve stromu)
        /// </summary>
        public bool HasCheckedScopes()
        {
            // Any already yields false for an empty list, so the Count test only short-circuits
            // it.
            if (this._fullTree != null)
                return this._fullTree.Count > 0 && this._fullTree.Any(s => s.IsChecked);
            return false;
        }

        public override bool ApplyPageChanges()
        {
            var fullTree = this._fullTree;
            if (fullTree == null || !this.IsChanged)
                return false; 
            // The first array holds every ticked id; the second holds ids that were ticked when
            // loading finished (_checkedScopes) but are unticked now. Example: ticked at load
            // {1,2} and now {2,3} gives [2,3] and [1]. Intersect matches view models by their
            // Equals.
            this._unitNode.ScopesAssignment =
                new ObjectScopesAssignment(0,
                    fullTree.Where(s => s.IsChecked).Select(s => s.Id).ToArray(),
                    fullTree.Where(s => !s.IsChecked).Intersect(this._checkedScopes)
                        .Select(s => s.Id).ToArray());
            return true; 
        }

        public override void OnNavigated()
        {
            base.OnNavigated();

            // Reloads the unit's assignments only while the user has made no change, so coming
            // back to the page keeps the user's ticks.
            if (!IsChanged)
            {
                this._unitScopes = new HashSet<int>();
                this.OnInitCheckBoxes();
            }
        }

        public override void Cancel()
        {
            // With no signal, later IsChecked changes no longer mark the page changed, and a late
            // SetScopesRights reply does not signal.
            this._signal = null;
        }

        private void OnInitCheckBoxes()
        {
            // The page stays busy and invalid until the finally block of OnInitCheckBoxesInternal
            // clears IsBusy and a user tick sets IsValid.
            this.IsBusy = true;
            this.IsValid = false;
            Task.Factory.StartNew(this.OnInitCheckBoxesInternal, this._cancellationTokenSource.Token);
        }

        private void SetScopesRights(AssignedScopesResponse e)
        {
            // A null response returns without signalling, so the first Wait in
            // OnInitCheckBoxesInternal runs to its 5 second timeout.
            if (e?.AssignedScopes == null)
                return;
            foreach (var assignedScope in e.AssignedScopes)
                this._unitScopes?.Add(assignedScope);
            // One signal completes the first countdown, which is created with a count of 1.
            this._signal?.Signal();
        }

        /// <summary>
        /// Vybuduji viewModelu na checkboxy
        /// </summary>        
        private void BuildCheckBoxes(TreeLookup<int, CheckOnlySharedScopeViewModel> scopesDictionary)
        {
            if (scopesDictionary == null)
            {
                this._fullTree = null;
                this.Scopes = null;
                return;
            }
            
            // _scopesDictionary and _fullTree both come from the lookup map, so _fullTree holds
            // every scope while Scopes holds only the item list.
            this._scopesDictionary = scopesDictionary.GetLookupMap();
            this._fullTree = new List<CheckOnlySharedScopeViewModel>(scopesDictionary.GetLookupMap().Select(x => x.Value));
            this.Scopes = new List<CheckOnlySharedScopeViewModel>(scopesDictionary.GetItemList());

            // Handlers are attached after Scopes is set, so ScopePropertyChanged does not see the
            // ticks made by the Scopes setter.
            foreach (var scope in this._fullTree)
                scope.PropertyChanged += this.ScopePropertyChanged;
            // vyvolat rebuild UI
            this.OnRebuildInternal(this.State.Text);
        }

        private void ScopePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                this.RaisePropertyChanged("IsTreeNodeChecked");
                if (this._signal == null)
                    return;
                // While the countdown is still running, a change only decrements it; once it is
                // set, any further tick counts as a user edit. Example: three scopes give a count
                // of 3, the three loader ticks empty it, and the fourth change sets IsChanged.
                if (this._signal.IsSet)
                {
                    this.IsChanged = true;
                    this.IsValid = true;
                }
                else this._signal.Signal();
            }
        }

        public string SearchText
        {
            // Setter only; each assignment starts a rebuild whose Task is not awaited.
            set { this.OnRebuildInternal(value); }
        }

        private Task OnRebuildInternal(string value, bool rebuild = false)
        {
            // Cancellation happens when a newer search replaces this one, so it is dropped
            // silently; other failures go to the exception policy.
            return Task.Run(() =>
            {
                try
                {
                    this.OnRebuildTree(value, rebuild);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception exc)
                {
                    ExceptionPolicy.Instance.HandleException(exc);
                }
            });
        }

        public bool IsSearching => this._state.IsSearching;

        public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> FilteredTree => this._state.GetFilteredTree();

        /// <summary>
        /// The setter ignores null. Replacing a state cancels the old state's token source, then
        /// notifies bindings of State and FilteredTree.
        /// </summary>
        private SearchState State
        {
            get { return this._state; }
            set
            {
                if (value == null)
                    return;
                var old = this._state;
                if (old != null)
                    old.GetCancellation().Cancel(false);
                this._state = value;
                this.RaisePropertyChanged(nameof(this.State));
                this.RaisePropertyChanged(nameof(this.FilteredTree));
            }
        }

        /// <summary>
        /// Set after the first tree is published; until then, identical text does not skip a
        /// rebuild.
        /// </summary>
        private volatile bool _treeGenerated;
        private readonly object _dictionaryLock = new object();

        /// <summary>
        /// Rebuilds the filtered scope tree for the given search text.
        /// </summary>
        private void OnRebuildTree(string value, bool rebuild = false)
        {
            // The locals read the fields once, so the rest of the method works on one pair even if
            // BuildCheckBoxes replaces them.
            var scopeDictionaryLocal = this._scopesDictionary;
            var scopesViewModelsLocal = this.Scopes;
            if (scopeDictionaryLocal == null || scopesViewModelsLocal == null)
                return;

            var isSearchResult = !String.IsNullOrEmpty(value);

            SearchState state,
                next;


            lock (this._dictionaryLock)
            {
                state = this.State;
                // Example: SearchText "ab" arriving after "ab" was already built returns here;
                // CheckAllScopes and the loader pass rebuild true to get past it.
                if (this._treeGenerated && !rebuild && String.CompareOrdinal(value, state.Text) == 0)
                    return;
                // The new state keeps the previous filtered tree, so the view still shows the old
                // results while IsSearching reports a non-empty search.
                next = new SearchState(
                    state.GetFilteredTree(),
                    value,
                    new CancellationTokenSource(),
                    isSearchResult);
                this.State = next;

                try
                {
                    state.GetCancellation().Cancel();
                }
                catch
                {
                }
            }

            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // Filtering runs outside the lock with the new state's token, so a later call can
            // cancel it while it runs.
            var tree = ScopesHelper.FilterCheckOnlyScopes(
                scopeDictionaryLocal,
                scopesViewModelsLocal,
                next.Text,
                next.GetCancellation().Token);
            stopwatch.Stop();

            lock (this._dictionaryLock)
            {
                var current = this.State;
                // Another rebuild replaced the state during filtering; its result wins and this
                // tree is dropped.
                if (current != next)
                    return;

                // Published with IsSearching false, which ends the searching display for this
                // text.
                this.State = new SearchState(
                    tree,
                    current.Text,
                    current.GetCancellation(),
                    false);

                this._treeGenerated = true;
            }
        }

        /// <summary>
        /// Runs on a worker task in two waited phases, each bounded to 5 seconds.
        /// </summary>
        private void OnInitCheckBoxesInternal()
        {
            try
            {
                this._signal = new CountdownEvent(1);


                // Phase one: SetScopesRights fills _unitScopes from the reply and signals the
                // count-of-one event.
                UnitsModel.Instance.RequestAssignedScopes(
                    this._unitNode.SelectedUnitIds.ToArray(),                    
                    this.SetScopesRights);

                this._signal.Wait(5000);
                // Phase two expects one IsChecked notification per scope; a scope is ticked when
                // its id is among the assigned scopes the reply returned.
                this._signal = new CountdownEvent(this._fullTree.Count);
                foreach (var scope in this._fullTree)
                    scope.IsChecked = this._unitScopes.Contains(scope.Id);                

                this._signal.Wait(5000);
            }
            catch (ScoutException scouEx)
            {
                LogManager.ExceptionLog.ErrorException(scouEx);
            }
            catch (Exception exc)
            {
                LogManager.ExceptionLog.ErrorException(exc);
            }
            finally
            {
                this.IsBusy = false;
                // This snapshot of ticks after loading is the baseline that ApplyPageChanges
                // compares against to find removed scopes.
                this._checkedScopes = new List<CheckOnlySharedScopeViewModel>();                

                foreach (var scope in this._fullTree)
                {                    
                    if (scope.IsChecked)
                        this._checkedScopes.Add(scope);                                        
                }

                this.OnRebuildInternal(this.State.Text, true);
            }
        }

        /// <summary>
        /// An immutable snapshot of one search: its text, filtered tree, cancellation source and
        /// whether filtering is still in progress. OnRebuildTree swaps whole instances instead of
        /// changing one.
        /// </summary>
        private class SearchState
        {
            private IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> _filteredTree;
            private CancellationTokenSource _cancellation;

            public SearchState(
                IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> tree,
                string text,
                CancellationTokenSource searchCancellationTokenSource,
                bool isSearching)
            {
                this.SetFilteredTree(tree);
                this.Text = text;
                this.SetCancellation(searchCancellationTokenSource);
                this.IsSearching = isSearching;
            }

            public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> GetFilteredTree()
            {
                return this._filteredTree;
            }

            private void SetFilteredTree(IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> tree)
            {
                this._filteredTree = tree;
            }

            public string Text { get; private set; }

            public CancellationTokenSource GetCancellation()
            {
                return this._cancellation;
            }

            private void SetCancellation(CancellationTokenSource cancellation)
            {
                this._cancellation = cancellation;
            }

            public bool IsSearching { get; private set; }
        }

        /// <summary>
        /// The command to check all scopes.
        /// </summary>
        public DelegateCommand CheckAllScopesCommand
        {
            get { return this._checkAllScopes; }
            private set { this._checkAllScopes = value; }
        }

        /// <summary>
        /// The command to uncheck all scopes.
        /// </summary>
        public DelegateCommand UncheckAllScopesCommand
        {
            get { return this._uncheckAllScopes; }
            private set { this._uncheckAllScopes = value; }
        }

        public List<CheckOnlySharedScopeViewModel> Scopes
        {
            get { return this._scopes; }
            // Every scope in the list is forced ticked and non-editable, so check-all and
            // uncheck-all leave it alone. The change notification uses a property name taken from
            // the string table.
            set
            {
                this._scopes = value;
                if (this._scopes != null)
                {
                    foreach (var scope in this._scopes)
                    {
                        scope.IsChecked = true;
                        scope.IsEditable = false;
                    }
                }
                this.RaisePropertyChanged(StringLookup.GetResourceString(10756));
            }
        }

        /// <summary>
        /// Volatile, so IsSearching and FilteredTree can read it without taking _dictionaryLock.
        /// </summary>
        private volatile SearchState _state;
    }
}
