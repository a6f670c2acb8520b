/*
 * Backs a wizard page that lists shared scopes, lets the user check one, and filters the list by
 * search text on a background thread. OnInit calls AcceptModel with the builder's scopes.
 * AcceptModel hooks change handlers to each scope and starts the first filtering pass. Each search
 * replaces an immutable SearchState under a lock and cancels the previous search's token. Only the
 * search whose state is still current when it finishes publishes its results. ApplyPageChanges
 * sends the first checked scope's Id to the builder's ModifyScopeMenu, and IsValid tracks whether
 * any scope is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using AssignWizards;
using ScopeCollections;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;

namespace ScopeSearchWizard
{
    /// <summary>
    /// Scopy page je gui control pro vyber scope.
    /// </summary>
    internal sealed class SharedScopeSelectionPage : WizardPageViewModelBase
    {
        /// <summary>
        /// Set to true once the first filtering pass has published results. Until then,
        /// UpdateInternal refilters even when the text is unchanged. It is volatile because
        /// background tasks write it.
        /// </summary>
        private volatile bool _initializedWithoutListening;

        /// <summary>
        /// Vsechny scopes.
        /// </summary>
        private IReadOnlyDictionary<int, CheckOnlySharedScopeViewModel> _allScopes;

        /// <summary>
        /// Seznam zaskrtavacich scopes.
        /// </summary>
        private List<CheckOnlySharedScopeViewModel> _checkableScopes;

        /// <summary>
        /// Builder scopes.
        /// </summary>
        private readonly AssignContext _builder;

        /// <summary>
        /// Scopes.
        /// </summary>
        private List<CheckOnlySharedScopeViewModel> _scopes;

        /// <summary>
        /// Vysledek vyleadingho vyhldávání podle řetězce.
        /// </summary>
        private volatile SearchState _state;

        /// <summary>
        /// Synchronizace.
        /// </summary>
        private readonly object _stateLockObject;

        /// <summary>
        /// Vybrane scopes.
        /// </summary>
        public List<CheckOnlySharedScopeViewModel> Scopes
        {
            get { return _scopes; }
            set
            {
                _scopes = value;
                if (_scopes != null)
                {
                    foreach (var scope in _scopes)
                    {
                        // Scopes whose Scope.CompanyId equals 1 are forced unchecked and made not
                        // editable.
                        if (IsMelroliaOrMeldabex(scope))
                        {
                            scope.IsChecked = false;
                            scope.IsEditable = false;
                        }
                    }
                }
                RaisePropertyChanged(nameof(Scopes));
            }
        }

        /// <summary>
        /// Filtrovaci text pro zobrazeni podle filtru.
        /// </summary>
        public string SearchText
        {
            set
            {
                // Starts background filtering and returns at once; results arrive through the
                // FilteredTree change notification.
                UpdateSearchBox(value);
            }
        }

        public bool IsSearching
        {
            // True while a search with non-empty text is running.
            get { return _state.IsSearching; ;
            }
        }

        /// <summary>
        /// Filtrovany strim.
        /// </summary>
        public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> FilteredTree
        {
            // During a new search this still shows the previous results, because UpdateInternal
            // copies them into the new state.
            get { return _state.GetResults(); }
        }

        /// <summary>
        /// Stav filtrovani.
        /// </summary>
        private SearchState State
        {
            get { return _state; }
            set
            {
                // Null is ignored. Otherwise the outgoing state's token is cancelled before the
                // swap, so a search still running for it can stop.
                if (value == null)
                    return;

                var oldState = _state;

                if (oldState != null)
                    oldState.GetCancellation().Cancel(false);

                _state = value;

                RaisePropertyChanged(nameof(State));
                RaisePropertyChanged(nameof(FilteredTree));
            }
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public SharedScopeSelectionPage(AssignContext builder)
        {
            _builder = builder;
            _allScopes = new Dictionary<int, CheckOnlySharedScopeViewModel>();
            // The initial state has no results and empty text, so the first pass from AcceptModel
            // filters with empty text.
            _state = new SearchState(
                    new FilterableCheckOnlySharedScopeViewModel[0],
                    string.Empty,
                    new System.Threading.CancellationTokenSource(),
                    isSearching: false);

            _stateLockObject = new object();
        }

        /// <summary>
        /// Inicializace.
        /// </summary>
        public sealed override void OnInit()
        {
            // The page stays invalid until a scope's IsChecked changes to true and
            // OnPropertyChanged recomputes it.
            IsValid = false;
            AcceptModel(_builder.Scopes);
        }

        /// <summary>
        /// Má scope check
        /// </summary>
        /// <returns></returns>
        public bool HasCheckedScope()
        {
            // Returns false when the scopes are not loaded or the list is empty.
            if (_checkableScopes != null && _checkableScopes.Count > 0)
                return _checkableScopes.Any(s => s.IsChecked);

            return false;
        }

        /// <summary>
        /// Provede schvaleni zmen provedenych na teto strance.
        /// </summary>
        public override bool ApplyPageChanges()
        {
            // Returns false only when no scopes were loaded.
            if (_checkableScopes == null)
                return false;

            // With nothing checked, the builder is left unchanged and true is still returned.
            // CheckOnly normally keeps at most one editable scope checked, so the first match is
            // the selection.
            var selected = _checkableScopes.FirstOrDefault(s => s.IsChecked);

            // check, just in case.
            if (selected != null)
            {
                _builder.ModifyScopeMenu(selected.Id);
            }
            return true;
        }

        /// <summary>
        /// Zruseni zmen na teto strance.
        /// </summary>
        public override void Cancel()
        {
        }

        /// <summary>
        /// Model akceptuje scopes.
        /// </summary>
        /// <param name="scopeList"></param>
        private void AcceptModel(TreeLookup<int, CheckOnlySharedScopeViewModel> scopeList)
        {
            // Odregistrace
            if (_checkableScopes != null)
            {
                // Detaches OnPropertyChanged from the previous list before the lists are replaced.
                foreach (var item in _checkableScopes)
                {
                    if (item != null)
                        item.PropertyChanged -= OnPropertyChanged;
                }
            }

            if (scopeList == null)
            {
                // With a null model both lists are cleared, and UpdateInternal then returns early
                // because _scopes is null.
                _checkableScopes = null;
                Scopes = null;
            }
            else
            {
                _allScopes = scopeList.GetLookupMap();
                _checkableScopes = new List<CheckOnlySharedScopeViewModel>(_allScopes.Count);
                foreach (var scope in scopeList.GetLookupMap())
                {
                    _checkableScopes.Add(scope.Value);
                    // CheckOnly enforces the single-check rule on every scope in the map.
                    scope.Value.PropertyChanged += CheckOnly;
                }

                _checkableScopes = new List<CheckOnlySharedScopeViewModel>(scopeList.GetLookupMap().Select(x => x.Value));

                // Going through the Scopes setter applies the CompanyId rule and raises the change
                // notification.
                this.Scopes = new List<CheckOnlySharedScopeViewModel>(scopeList.GetItemList());

                foreach (var item in this._checkableScopes)
                {
                    if (item == null)
                        continue;

                    // Keeps IsValid in step with each check change.
                    item.PropertyChanged += OnPropertyChanged;
                }
            }
            
            // Filtrovani.
            UpdateSearchBox(_state.Text, true);
        }

        /// <summary>
        /// Aktualizuje scope v zavislosti na zmene filtrovaciho pole.
        /// </summary>
        /// <param name="text"></param>
        private async Task UpdateSearchBox(string text, bool rebuild = false)
        {
            // Filtering runs on a pool thread. OperationCanceledException is expected when a newer
            // search cancels this one, and other exceptions go to ExceptionPolicy.
            await Task.Run(() =>
            {
                try
                {
                    UpdateInternal(text, rebuild);
                }
                catch (OperationCanceledException)
                {
                    // eat it
                }
                catch (Exception e)
                {
                    ExceptionPolicy.Instance.HandleException(e);
                }
            });
        }

        /// <summary>
        /// Aktualizuje scopes.
        /// </summary>
        /// <param name="q"></param>
        private void UpdateInternal(string q, bool rebuild = false)
        {
            // Non-empty text marks the new state as searching.
            bool isValid = !string.IsNullOrEmpty(q);

            if (_allScopes == null || _scopes == null)
                return;

            SearchState newState;
            lock (_stateLockObject)
            {
                var state = State;
                // Skips the work when the same text was already filtered. For example, typing "ab"
                // and then setting "ab" again returns here once the first pass has completed.
                if (_initializedWithoutListening
                    && !rebuild
                    && string.CompareOrdinal(q, state.Text) == 0)
                {
                    return;
                }

                // Carries the old results forward so FilteredTree is not emptied while filtering.
                newState = new SearchState(
                    state.GetResults(),
                    q,
                    new System.Threading.CancellationTokenSource(),
                    isSearching: isValid);

                State = newState;

                try
                {
                    // Cancels the replaced search; any exception from cancelling is swallowed so
                    // the new search still proceeds.
                    state.GetCancellation().Cancel();
                }
                catch
                {
                }
            }

            var swatch = new System.Diagnostics.Stopwatch();
            swatch.Start();
            // Runs outside the lock so later keystrokes can replace State and cancel this search
            // through its token.
            var result = ScopesHelper.FilterCheckOnlyScopes(
                _allScopes,
                _scopes,
                newState.Text,
                newState.GetCancellation().Token);

            swatch.Stop();

            lock (_stateLockObject)
            {
                var state = State;

                // Discards stale results. If "a" then "ab" is typed and the "a" search finishes
                // after "ab" started, State belongs to "ab" and "a" returns here.
                if (!ReferenceEquals(state, newState))
                    return;

                // Publishes the results, keeping the same text and token, and clears IsSearching.
                State = new SearchState(
                    result,
                    state.Text,
                    state.GetCancellation(),
                    isSearching: false);

                _initializedWithoutListening = true;

                RaisePropertyChanged(nameof(FilteredTree));
            }
        }

        /// <summary>
        /// Dialog Scope CheckOnly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckOnly(object sender, PropertyChangedEventArgs e)
        {
            // Check pouze jedna scope na dialog.
            if (e.PropertyName == nameof(CheckOnlySharedScopeViewModel.IsChecked))
            {
                // Radio-style behaviour: when a scope becomes checked, every other checked and
                // editable scope is unchecked. Those unchecks re-enter this handler but stop at
                // the IsChecked test. Checked scopes that are not editable are left as they are.
                var scopeSender = sender as CheckOnlySharedScopeViewModel;
                if (scopeSender == null) return;
                if (!scopeSender.IsChecked) return;
                foreach (var scope in _checkableScopes)
                {
                    if (scope.IsChecked 
                        && scope.IsEditable
                        && scope.Id != scopeSender.Id)
                    {
                        scope.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Odnacena ma scopeModel interni cislo id.
        /// </summary>
        /// <param name="scopeModel"></param>
        /// <returns></returns>
        private bool IsMelroliaOrMeldabex(CheckOnlySharedScopeViewModel scopeModel)
        {
            // A null model or a model without a Scope never matches.
            if (scopeModel == null || scopeModel.Scope == null)
                return false;

            return scopeModel.Scope.CompanyId == 1;
        }

        /// <summary>
        /// Reakce na vnitrni update scopes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsChecked changes affect validity.
            if (e.PropertyName == nameof(CheckOnlySharedScopeViewModel.IsChecked))
            {
                IsValid = HasCheckedScope();
                RaisePropertyChanged(nameof(IsValid));
            }
        }

        /// <summary>
        /// State. 
        /// </summary>
        private class SearchState
        {
            /// <summary>
            /// Stav stromu.
            /// </summary>
            private IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> _results;

            /// <summary>
            /// Token pro asynchronni zruseni vyhledavani.
            /// </summary>
            private System.Threading.CancellationTokenSource _cancellation;

            /// <summary>
            /// Konstruktor.
            /// </summary>
            public SearchState(IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> tree, string text, System.Threading.CancellationTokenSource cancellation, bool isSearching)
            {
                _results = tree;
                Text = text;
                _cancellation = cancellation;
                IsSearching = isSearching;
            }

            /// <summary>
            /// Jestli vyhledava.
            /// </summary>
            public bool IsSearching { get; private set; }

            /// <summary>
            /// Token pro asynchronni zruseni vyhledavani.
            /// </summary>
            public System.Threading.CancellationTokenSource GetCancellation()
            {
                return _cancellation;
            }

            /// <summary>
            /// Filtrovaci text.
            /// </summary>
            public string Text { get; private set; }

            /// <summary>
            /// Stav stromu.
            /// </summary>
            public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> GetResults()
            {
                return _results;
            }
        }
    }
}
