/*
 * Lets the user tick scopes in a tree, narrow the tree with search text, and on apply turns the
 * ticks into a scope assignment stored on the shared UnitScopeState. OnInit loads the scopes into
 * three views: a flat list used for bulk edits and apply, a root list shown as the tree, and an id
 * lookup that the filter uses. Each search runs on a pool thread as an immutable SearchState
 * snapshot, which is swapped under m_locker. Swapping in a new snapshot cancels the token of the
 * one before it, so an older search gives way to a newer one. A checkbox change on any loaded item
 * re-raises IsValid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Scout.Infrastructure;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;

using ScopeCollections;
using UnitScopes;

namespace ScopeCheckWizard
{
    internal sealed class ScopeCheckPageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Id lookup passed to the filter with the root list. It starts as an empty dictionary, so
        /// before OnInit it is m_scopesTree being null that stops SetSearchText.
        /// </summary>
        private IReadOnlyDictionary<Int32, CheckOnlySharedScopeViewModel> m_scopesDictionary;
        /// <summary>
        /// Every scope from the lookup map, not only the roots, so bulk check, HasCheckedScopes and
        /// ApplyPageChanges reach nested items too; null until OnInit, or when no scopes were
        /// given.
        /// </summary>
        private List<CheckOnlySharedScopeViewModel> m_scopes;
        private List<CheckOnlySharedScopeViewModel> m_scopesTree;

        private readonly UnitScopeState m_viewModel;
        /// <summary>
        /// Guards the read-compare-replace of State in SetSearchText.
        /// </summary>
        private readonly Object m_locker = new Object();

        public DelegateCommand CheckAllScopesCommand { get; private set; }
        public DelegateCommand UncheckAllScopesCommand { get; private set; }

        public List<CheckOnlySharedScopeViewModel> Scopes
        {
            get => m_scopesTree;
            set
            {
                m_scopesTree = value;

                RaisePropertyChanged(nameof(IsValid));
            }
        }

        public ScopeCheckPageViewModel(UnitScopeState m_viewModel)
        {
            this.m_viewModel = m_viewModel;

            this.m_scopesDictionary = new Dictionary<Int32, CheckOnlySharedScopeViewModel>();
            // Starts with no results, empty text and IsSearching false, so State is never null
            // when first read.
            _state = new SearchState(new FilterableCheckOnlySharedScopeViewModel[0], String.Empty, new CancellationTokenSource(), false);

            this.CheckAllScopesCommand = new DelegateCommand(CheckAllAction);
            this.UncheckAllScopesCommand = new DelegateCommand(UncheckAllAction);
        }

        #region Methods
        /// <summary>
        /// Only editable scopes change; the others keep their state. The filter is rerun with
        /// rebuild set, because the same text would otherwise be skipped, and this raises
        /// FilteredTree again so the view refreshes.
        /// </summary>
        private void CheckAllAction()
        {
            if (this.m_scopes != null)
            {
                foreach (var scope in this.m_scopes)
                {
                    if (scope.IsEditable)
                    {
                        scope.IsChecked = true;
                    }
                }
            }

            SetSearchTextAsync(State.Text, true);
        }

        /// <summary>
        /// Mirror of CheckAllAction that clears editable scopes instead of ticking them.
        /// </summary>
        private void UncheckAllAction()
        {
            if (this.m_scopes != null)
            {
                foreach (var scope in this.m_scopes)
                {
                    if (scope.IsEditable)
                    {
                        scope.IsChecked = false;
                    }
                }
            }

            SetSearchTextAsync(State.Text, true);
        }
        #endregion

        #region Overrides
        public override void OnInit()
        {
            SetupList(this.m_viewModel.Scopes);
        }

        /// <summary>
        /// Counts any checked scope, editable or not; a null or empty list gives false.
        /// </summary>
        public Boolean HasCheckedScopes() // need this because CanApplyPageChanges is protected and I cannot use RaisePropertyChanged from external source
        {
            if (m_scopes != null && m_scopes.Count > 0)
            {
                return m_scopes.Any(s => s.IsChecked);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false while no scopes are loaded. Example: A checked and editable, B unchecked
        /// and editable, C checked but not editable gives checked ids [A] and unchecked ids [B]; C
        /// is left out of both.
        /// </summary>
        public override Boolean ApplyPageChanges()
        {
            if (m_scopes == null)
            {
                return false;
            }

            m_viewModel.ScopesAssignment =
                    new ObjectScopesAssignment
                    (
                        0,
                        m_scopes.Where(s => s.IsChecked && s.IsEditable).Select(s => s.Id).ToArray(),
                        m_scopes.Where(s => !s.IsChecked && s.IsEditable).Select(s => s.Id).ToArray()
                    );

            return true;
        }

        public override void Cancel()
        {
        }
        #endregion

        #region Tree
        /// <summary>
        /// The handler is detached from the previous items first, so checks on an old list stop
        /// raising IsValid here. Null input clears both lists but leaves m_scopesDictionary as it
        /// was.
        /// </summary>
        private void SetupList(TreeLookup<Int32, CheckOnlySharedScopeViewModel> scopes)
        {
            if (m_scopes != null)
            {
                foreach (var scope in m_scopes)
                {
                    scope.PropertyChanged -= Scope_PropertyChanged;
                }
            }
            if (scopes == null)
            {
                m_scopes = null;
                this.Scopes = null;

                return;
            }

            m_scopesDictionary = scopes.GetLookupMap();
            m_scopes = new List<CheckOnlySharedScopeViewModel>(scopes.GetLookupMap().Select(x => x.Value));
            this.Scopes = new List<CheckOnlySharedScopeViewModel>(scopes.GetItemList());

            foreach (var scope in m_scopes)
            {
                scope.PropertyChanged += Scope_PropertyChanged;
            }

            // Filters the new tree with the current text. This runs even if the text is unchanged,
            // because isFirstSearch stays false until a search completes.
            SetSearchTextAsync(State.Text);
        }

        private void Scope_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CheckOnlySharedScopeViewModel.IsChecked))
            {
                RaisePropertyChanged(nameof(IsValid));
            }
        }

        #region Tree search
        public String SearchText
        {
            set
            {
                SetSearchTextAsync(value);
            }
        }

        /// <summary>
        /// Runs on the thread pool and callers don't await it. OperationCanceledException is
        /// expected when a newer search cancels this one; other errors go to ExceptionPolicy.
        /// </summary>
        private Task SetSearchTextAsync(String value, Boolean rebuild = false)
        {
            return Task.Run(() =>
            {
                try
                {
                    SetSearchText(value, rebuild);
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

        public Boolean IsSearching => State.IsSearching;
        /// <summary>
        /// While a search runs this still returns the earlier results, since the new snapshot
        /// carries them over.
        /// </summary>
        public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> FilteredTree => State.GetFilteredItems();

        private SearchState State
        {
            get
            {
                return _state;
            }

            set
            {
                if (value == null)
                {
                    return;
                }

                // Reassigning the same snapshot raises no notifications.
                var old = _state;
                if (object.ReferenceEquals(value, old))
                {
                    return;
                }

                _state = value; // !!! now concurrent calls will know that new search have been started
                if (old != null)
                {
                    old.GetCancellationSource().Cancel();
                }
                _state = value; // next state is needed because Cancel() will throw exception before this line executed

                RaisePropertyChanged();
                RaisePropertyChanged(nameof(FilteredTree));
            }
        }
        /// <summary>
        /// Stays false until one search has finished; until then an unchanged text is filtered
        /// again rather than skipped.
        /// </summary>
        private volatile Boolean isFirstSearch = false;
        private void SetSearchText(String value, Boolean rebuild = false)
        {
            if (m_scopesDictionary == null || m_scopesTree == null)
            {
                return;
            }

            var containsText = !String.IsNullOrEmpty(value);

            SearchState modifiedState;

            lock (m_locker)
            {
                var stateLocal = State;
                // Example: once "abc" has finished filtering, setting "abc" again returns here;
                // passing rebuild forces a new run.
                if (isFirstSearch && rebuild == false && String.CompareOrdinal(value, stateLocal.Text) == 0)
                {
                    return;
                }

                // Keeps the old results visible during filtering; IsSearching is true only for
                // non-empty text.
                modifiedState = new SearchState(stateLocal.GetFilteredItems(), value, new CancellationTokenSource(), containsText);
                State = modifiedState;
            }

            var stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            // Runs outside the lock so a newer request can replace State and cancel this token
            // meanwhile.
            var result = ScopesHelper.FilterCheckOnlyScopes(m_scopesDictionary, m_scopesTree, modifiedState.Text, modifiedState.GetCancellationSource().Token);

            stopwatch.Stop();

            lock (m_locker)
            {
                // A newer search has replaced State, so this result is dropped and the newer one
                // wins.
                if (!object.ReferenceEquals(State, modifiedState))
                {
                    return;
                }

                // Final snapshot with the results and IsSearching false; it keeps the same
                // cancellation source.
                State = new SearchState(result, modifiedState.Text, modifiedState.GetCancellationSource(), false);
                isFirstSearch = true;
            }
        }

        /// <summary>
        /// Volatile because it is read without the lock from both UI and pool threads.
        /// </summary>
        private volatile SearchState _state;

        /// <summary>
        /// Immutable snapshot of one search; it is replaced whole and never changed in place.
        /// </summary>
        private class SearchState
        {
            private readonly IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> filteredItems;
            private readonly CancellationTokenSource cancellationSource;

            public SearchState(IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> searchResult, String text, CancellationTokenSource cancellationTokenSource, Boolean isSearching)
            {
                this.filteredItems = searchResult;
                this.Text = text;
                this.cancellationSource = cancellationTokenSource;
                this.IsSearching = isSearching;
            }

            public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> GetFilteredItems()
            {
                return filteredItems;
            }

            public String Text { get; }

            public CancellationTokenSource GetCancellationSource()
            {
                return cancellationSource;
            }

            public Boolean IsSearching { get; }
        }
        #endregion
        #endregion
    }
}
