/*
 * Drives a wizard page where the user checks which scopes to assign to the selected units.
 * Navigating to the page with no edits yet starts a background load that requests the already
 * assigned scopes. It waits on a CountdownEvent, first for the response and then for each scope's
 * IsChecked change, and records the checked set as the initial state. ApplyPageChanges turns the
 * difference between that initial set and the current checks into an ObjectScopesAssignment.
 * Filtering runs on the thread pool through immutable SearchState snapshots swapped under
 * stateLock, so only the newest search publishes its results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Scopes;
using ScopeCollections;
using ScopesWizardState;


namespace ScopesPages
{
	internal sealed class ScopesPageViewModel : WizardPageViewModelBase
	{
		/// <summary>
		/// Stays false until a filter result has been published, so the first search is not skipped
		/// because its text equals the initial empty text.
		/// </summary>
		private volatile bool filterApplied;

		private IReadOnlyDictionary<int, CheckOnlySharedScopeViewModel> scopesMap;
		/// <summary>
		/// Counts down first the assigned-scope response and then the IsChecked changes made while
		/// loading; once it is set, later check changes count as user edits.
		/// </summary>
		private CountdownEvent countdown;
		private readonly object stateLock;
		private readonly CancellationTokenSource cancellationSource;
		private readonly ScopesAssignmentState assignmentState;

		public List<CheckOnlySharedScopeViewModel> Scopes
		{
			get
			{
				return scopes;
			}

			set
			{
				scopes = value;

				if (scopes != null)
				{
					foreach (var scope in scopes)
					{
						scope.IsChecked = true;
						scope.IsEditable = false;
					}
				}

				RaisePropertyChanged("Scopes");
			}
		}

		/// <summary>
		/// Filled by OnAssignedScopesReceived and read in LoadAssignedScopes to set each scope's
		/// initial check state.
		/// </summary>
		private HashSet<int> assignedScopeIds;

		private List<CheckOnlySharedScopeViewModel> allScopes;

		/// <summary>
		/// Scopes checked when loading finished; ApplyPageChanges uses it to tell which unchecked
		/// scopes must be reported as removed.
		/// </summary>
		private List<CheckOnlySharedScopeViewModel> initialScopes;

		public DelegateCommand CheckAllScopesCommand
		{
			get;
			private set;
		}

		public DelegateCommand UncheckAllScopesCommand
		{
			get;
			private set;
		}

		public bool IsScopesExpanded
		{
			get
			{
				return isScopesExpanded;
			}

			set
			{
				isScopesExpanded = value;
				RaisePropertyChanged("IsScopesExpanded");
			}
		}

		public ScopesPageViewModel(ScopesAssignmentState assignmentState)
		{
			stateLock = new object();

			this.assignmentState = assignmentState;

			IsChanged = false;

			cancellationSource = new CancellationTokenSource();
			scopesMap = new Dictionary<int, CheckOnlySharedScopeViewModel>();
			// Starts with empty results and empty text, so ApplyFilter always has a current state
			// to compare against and cancel.
			state = new SearchState(new FilterableCheckOnlySharedScopeViewModel[0], string.Empty, new CancellationTokenSource(), false);

			// Only editable scopes change. The rebuild flag forces a new filter pass because the
			// search text has not changed.
			CheckAllScopesCommand = new DelegateCommand(() =>
			{
				var scopesList = allScopes;
				if (scopesList != null)
				{
					foreach (var scope in scopesList)
					{
						if (scope.IsEditable)
						{
							scope.IsChecked = true;
						}
					}
				}
				StartSearch(state.Text, true);
			});

			UncheckAllScopesCommand = new DelegateCommand(() =>
			{
				var scopesList = allScopes;
				if (scopesList != null)
				{
					foreach (var scope in scopesList)
					{
						if (scope.IsEditable)
						{
							scope.IsChecked = false;
						}
					}
				}
				StartSearch(state.Text, true);
			});
		}

		public override void OnInit()
		{
			LoadScopes(assignmentState.Scopes);

			IsScopesExpanded = true;
		}

		/// <summary>
		/// Check if any scope is checked
		/// </summary>
		/// <returns>True if any scope is checked</returns>
		public bool HasCheckedScopes()
		{
			if (allScopes != null && allScopes.Count > 0)
			{
				return allScopes.Any(s => s.IsChecked);
			}

			return false;
		}

		/// <summary>
		/// Returns false, and writes nothing to the assignment state, when scopes were never loaded
		/// or the user made no edit after loading.
		/// </summary>
		public override bool ApplyPageChanges()
		{
			if (allScopes == null || !IsChanged)
			{
				return false;
			}

			var initialScopesDictionary = new HashSet<int>();

			foreach (var scope in initialScopes ?? new List<CheckOnlySharedScopeViewModel>())
			{
				if (scope != null)
					initialScopesDictionary.Add(scope.Id);
			}

			// Initial checks {1,2} and current checks {2,3} give the assigned ids [2,3] and the
			// removed ids [1]; a scope that is unchecked and was never checked is left out.
			assignmentState.SetAssignment(new ObjectScopesAssignment(0, allScopes.Where(s => s.IsChecked).Select(s => s.Id).ToArray(), allScopes.Where(s => !s.IsChecked).Where(s => initialScopesDictionary.Contains(s.Id)).Select(s => s.Id).ToArray()));

			return true;
		}

		public override void OnNavigated()
		{
			base.OnNavigated();
			// Reloads only while there are no edits, so coming back to the page keeps the user's
			// checks.
			if (!IsChanged)
			{
				assignedScopeIds = new HashSet<int>();
				StartLoadingAssignedScopes();
			}
		}

		public override void Cancel()
		{
			countdown = null;
		}

		private void StartLoadingAssignedScopes()
		{
			IsBusy = true;
			IsValid = false;

			Task.Factory.StartNew(LoadAssignedScopes, cancellationSource.Token);
		}

		/// <summary>
		/// Signals the first countdown so LoadAssignedScopes stops waiting for the response.
		/// </summary>
		private void OnAssignedScopesReceived(AssignedScopesResponse response)
		{
			foreach (int scopeId in response.AssignedScopes)
			{
				assignedScopeIds.Add(scopeId);
			}

			var currentCountdown = countdown;
			if (currentCountdown != null)
			{
				currentCountdown.Signal();
			}
		}

		public void LoadScopes(TreeLookup<int, CheckOnlySharedScopeViewModel> scopesLookup)
		{
			if (scopesLookup == null)
			{
				allScopes = null;
				Scopes = null;
			}
			else
			{
				scopesMap = scopesLookup.GetLookupMap();
				// allScopes holds every scope from the lookup map, while Scopes holds only the
				// item list, whose setter forces those items to be checked and read-only.
				allScopes = new List<CheckOnlySharedScopeViewModel>(scopesLookup.GetLookupMap().Select(x => x.Value));
				Scopes = new List<CheckOnlySharedScopeViewModel>(scopesLookup.GetItemList());

				foreach (var scope in allScopes)
				{
					scope.PropertyChanged += Scopes_PropertyChanged;
				}

				StartSearch(state.Text, false);
			}
		}

		private void Scopes_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A check change raises ScopesTotalStateText. Before loading finishes, it only counts
			// down; after loading, it marks the page as changed and valid.
			if (e.PropertyName == "IsChecked")
			{
				RaisePropertyChanged("ScopesTotalStateText");

				if (countdown != null)
				{
					if (countdown.IsSet)
					{
						IsChanged = true;
						IsValid = true;
					}
					else
					{
						countdown.Signal();
					}
				}
			}
		}

		public string SearchText
		{
			set
			{
				StartSearch(value, false);
			}
		}

		/// <summary>
		/// Runs the filter on the thread pool. A cancelled search ends silently, and any other
		/// exception goes to ExceptionPolicy.
		/// </summary>
		private Task StartSearch(string value, bool rebuild = false)
		{
			var text = value;
			var rebuildTree = rebuild;
			return Task.Run(() =>
			{
				try
				{
					ApplyFilter(text, rebuildTree);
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
			get
			{
				return state.IsSearching;
			}
		}

		public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> FilteredTree
		{
			get
			{
				return state.GetResults();
			}
		}

		private SearchState State
		{
			get
			{
				return state;
			}

			set
			{
				// A null value is ignored. Otherwise the previous state's token is cancelled,
				// which stops a filter pass still running for it.
				if (value == null)
				{
					return;
				}

				var previousState = state;
				if (previousState != null)
				{
					previousState.GetCancellation().Cancel(false);
				}

				state = value;

				RaisePropertyChanged("State");
				RaisePropertyChanged("FilteredTree");
			}
		}

		private void ApplyFilter(string text, bool rebuild = false)
		{
			if (scopesMap == null || scopes == null)
			{
				return;
			}

			var isSearching = !string.IsNullOrEmpty(text);
			SearchState newState;
			lock (stateLock)
			{
				var currentState = State;
				// Skips repeated identical text unless a rebuild is requested. The new state keeps
				// the old results, so FilteredTree still has content while the search runs.
				if (filterApplied && !rebuild && string.CompareOrdinal(text, currentState.Text) == 0)
				{
					return;
				}
				newState = new SearchState(currentState.GetResults(), text, new CancellationTokenSource(), isSearching);
				State = newState;
				try
				{
					currentState.GetCancellation().Cancel();
				}
				catch
				{
				}
			}

			var stopwatch = new Stopwatch();
			stopwatch.Start();
			// Runs outside the lock so that newer searches can replace the state and cancel this
			// pass.
			var filtered = ScopesHelper.FilterCheckOnlyScopes(scopesMap, scopes, newState.Text, newState.GetCancellation().Token);
			stopwatch.Stop();

			lock (stateLock)
			{
				var latestState = State;
				// A newer search has replaced this state, so these results are stale and are
				// dropped.
				if (!ReferenceEquals(latestState, newState))
				{
					return;
				}
				// Keeps the same cancellation source and clears IsSearching.
				State = new SearchState(filtered, latestState.Text, latestState.GetCancellation(), false);
				filterApplied = true;
			}
		}

		private void LoadAssignedScopes()
		{
			try
			{
				countdown = new CountdownEvent(1);
				TerminalsModel.Instance.RequestAssignedScopes(assignmentState.GetSelectedUnitIds().ToArray(), OnAssignedScopesReceived);
				// Waits at most 5000 ms for the response. After that it goes on with whatever ids
				// have arrived.
				countdown.Wait(5000);

				// Each scope's IsChecked assignment below is expected to signal once through
				// Scopes_PropertyChanged.
				countdown = new CountdownEvent(allScopes.Count);

				foreach (var scope in allScopes)
				{
					scope.IsChecked = assignedScopeIds.Contains(scope.Id);
				}

				countdown.Wait(5000);
			}
			catch (ScoutException ex)
			{
				LogManager.ExceptionLog.ErrorException(ex);
			}
			catch (Exception ex)
			{
				LogManager.ExceptionLog.ErrorException(ex);
			}
			finally
			{
				IsBusy = false;
				// Runs even after an exception, so the page leaves the busy state and still gets
				// an initial snapshot and a rebuilt tree.
				initialScopes = new List<CheckOnlySharedScopeViewModel>();
				foreach (var scope in allScopes)
				{
					if (scope.IsChecked)
						initialScopes.Add(scope);
				}
				StartSearch(state.Text, true);
			}

		}

		private volatile SearchState state;
		private bool isScopesExpanded;
		private List<CheckOnlySharedScopeViewModel> scopes;

		/// <summary>
		/// Holds one search's text, results, cancellation source and searching flag. Its setters
		/// are private, so a state never changes after it is built, and ApplyFilter replaces whole
		/// states instead of editing one.
		/// </summary>
		private class SearchState
		{
			private IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> results;
			private string text;
			private CancellationTokenSource cancellation;
			private bool isSearching;

			public SearchState(IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> results, string text, CancellationTokenSource cancellation, bool isSearching)
			{
				SetResults(results);
				Text = text;
				SetCancellation(cancellation);
				IsSearching = isSearching;
			}

			public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> GetResults()
			{
				return results;
			}

			private void SetResults(IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> value)
			{
				results = value;
			}

			public string Text
			{
				get
				{
					return text;
				}

				private set
				{
					text = value;
				}
			}

			public CancellationTokenSource GetCancellation()
			{
				return cancellation;
			}

			private void SetCancellation(CancellationTokenSource value)
			{
				cancellation = value;
			}

			public bool IsSearching
			{
				get
				{
					return isSearching;
				}

				private set
				{
					isSearching = value;
				}
			}
		}
	}
}
