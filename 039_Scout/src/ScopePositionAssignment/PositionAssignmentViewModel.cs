/*
 * Backs a checkable tree of scopes and positions for assigning positions to an account, with text
 * filtering done on background tasks. The constructor resolves the assigned position ids against
 * the supplied positions and then starts a background build. The first build creates the full tree
 * once and indexes it by id, and each later SearchText change only refilters it. Each search is
 * held in a SearchState whose cancellation source is cancelled when a newer state replaces it, and
 * only the state a build started with may publish that build's result. GetAssignmentChanges and
 * GetCheckedAssignment read the checked flags from the flat tree.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure;

namespace ScopePositionAssignment
{
	internal sealed class PositionAssignmentViewModel : ViewModelBase
	{
		#region public

		/// <summary>
		/// Ids in assignedPositionsIds with no matching non-null position are dropped, and if two
		/// positions share an id the later one wins. IsBusy stays true until the empty-text build
		/// started at the end finishes. Only then does initialBuildCallback run, on the
		/// continuation's thread, and any exception it throws is swallowed.
		/// </summary>
		public PositionAssignmentViewModel(ScopeDto[] scopes, PositionDto[] positions, int[] assignedPositionsIds, int currentPositionId, bool isEditable, Action initialBuildCallback)
		{
			IsBusy = true;

			_isEditable = isEditable;
			_currentPositionId = currentPositionId;
			_scopes = scopes;
			_positions = positions;

			_assignedPositions = new PositionDto[0];
			if (positions != null && assignedPositionsIds != null)
			{
				var positionsLookup = new Dictionary<Int32, PositionDto>();
				foreach (var position in positions)
				{ 
					if(position == null)
						continue;

					positionsLookup[position.PositionId] = position;
				}
				var assignedPositions = new List<PositionDto>(assignedPositionsIds.Length);
				foreach (var assignedPositionsId in assignedPositionsIds)
				{
					PositionDto assignedPosition;
					if (positionsLookup.TryGetValue(assignedPositionsId, out assignedPosition))
					{
						assignedPositions.Add(assignedPosition);
					}
				}
				_assignedPositions = assignedPositions.ToArray();
			}
			
			// Empty placeholders keep the public methods usable before the background build fills
			// these in.
			_flatTreePresentation = new PositionsTreeItemViewModel[0];
			_idToPositionsFlatTreeItemMap = new Dictionary<Int32, PositionsTreeItemViewModel>(0);
			_idToPositionsFlatTreeItemMapForPositionTreeItems = new Dictionary<Int32, PositionsTreeItemViewModel>(0);
			_treeTreePresentation = new PositionsTreeItemViewModel[0];
			_state = new SearchState(new FilterablePositionsTreeItemViewModel[0], null, new CancellationTokenSource(), false);

			BuildPositionsTree(String.Empty).ContinueWith(result =>
			{
				try
				{
					IsBusy = false;
					if (initialBuildCallback != null)
					{
						initialBuildCallback();
					}
				}
				catch {}
			});
		}

		/// <summary>
		/// Has no effect until the initial build has set the flat list, so callers should use it
		/// from initialBuildCallback or later. Only items with IsPosition set are matched.
		/// </summary>
		public void CheckPosition(Int32 positionId)
		{
			foreach (var item in _flatTreePresentation ?? new PositionsTreeItemViewModel[0])
			{
				if (item.IsPosition && item.Id == positionId)
					item.IsChecked = true;
			}
		}

		/// <summary>
		/// Diffs the checked ids against the ids assigned at construction. Example: assigned {1, 2}
		/// and checked {2, 3} give AssignedPositionsIds [3] and UnassignedPositionsIds [1]. Checked
		/// items are filtered on IsChecked alone, without the IsPosition test that CheckPosition
		/// uses.
		/// </summary>
		public AccountPositionsAssignment GetAssignmentChanges()
		{
			var checkedItems = (_flatTreePresentation ?? new PositionsTreeItemViewModel[0]).Where(treeItem => treeItem.IsChecked).Select(checkedTreeItem => checkedTreeItem.Id).ToArray();
			var assignedItems = (_assignedPositions ?? new PositionDto[0]).Select(position => position.PositionId).ToArray();

			var accountPositionsAssignment = new AccountPositionsAssignment
			{
				AssignedPositionsIds = checkedItems.Where(ns => !assignedItems.Contains(ns)).ToArray(),
				UnassignedPositionsIds = assignedItems.Where(os => !checkedItems.Contains(os)).ToArray()
			};

			return accountPositionsAssignment;
		}

		/// <summary>
		/// Returns every checked id as assigned and none as unassigned, ignoring what was assigned
		/// at construction.
		/// </summary>
		public AccountPositionsAssignment GetCheckedAssignment()
		{
			var checkedItems = (_flatTreePresentation ?? new PositionsTreeItemViewModel[0]).Where(treeItem => treeItem.IsChecked).Select(checkedTreeItem => checkedTreeItem.Id).ToArray();

			var accountPositionsAssignment = new AccountPositionsAssignment
			{
				AssignedPositionsIds = checkedItems.ToArray(),
				UnassignedPositionsIds = new Int32[0]
			};

			return accountPositionsAssignment;  
		}

		#endregion

		#region ViewModelBase overriden

		public override bool IsBusy
		{
			get { return base.IsBusy; }
			// BusyChanged fires on every set, even when the value is unchanged, and on whatever
			// thread does the set. The constructor's own set happens before any handler can
			// subscribe.
			set { base.IsBusy = value; OnBusyChanged(value); }
		}

		#endregion

		#region events

		public event EventHandler FilterableTreeChanged;

		public event EventHandler<Boolean> BusyChanged;

		private void OnBusyChanged(Boolean value)
		{
			EventHandler<Boolean> handler = BusyChanged;
			if (handler != null) handler(this, value);
		}

		#endregion

		#region bindable props

		public string SearchText
		{
			// Write-only: each set starts a background refilter and does not wait for it. Results
			// appear later through State.
			set { BuildPositionsTree(value); }
		}

		/// <summary>
		/// Every exception is caught inside the task, so the returned task completes without
		/// faulting and the constructor's continuation always runs.
		/// </summary>
		private Task BuildPositionsTree(String value)
		{
			return Task.Run(() =>
			{
				try
				{
					__BuildPositionsTree(value);
				}
				catch (OperationCanceledException)
				{
					// expected 
				}
				catch (Exception ex)
				{
					ExceptionPolicy.Instance.HandleException(ex);
				}
			});
		}

		public Boolean IsSearching { get { return _state.IsSearching; } }

		public IReadOnlyCollection<FilterablePositionsTreeItemViewModel> FilteredTree { get { return _state.GetItems(); } }

		/// <summary>
		/// Volatile because IsSearching and FilteredTree read it without the lock while worker
		/// threads replace it.
		/// </summary>
		private volatile SearchState _state;

		private SearchState State
		{
			get { return _state; }
			// Called only inside the build lock, so FilterableTreeChanged and PropertyChanged
			// handlers run on the worker thread while it holds that lock. Cancelling the outgoing
			// source stops a filter still running for the replaced search.
			set
			{
				if (value == null)
					return;

				var oldState = _state;

				if (oldState != null)
				{
					oldState.GetCancellationSource().Cancel(false);
				}

				_state = value;

				var handler = FilterableTreeChanged;
				if (handler != null) handler(this, EventArgs.Empty);

				RaisePropertyChanged("FilteredTree");
				RaisePropertyChanged("SearchText");
				RaisePropertyChanged("IsSearching");
			}
		}
		#endregion

		#region private fields

		private readonly bool _isEditable;
		private readonly int _currentPositionId;
		private readonly ScopeDto[] _scopes;
		private readonly PositionDto[] _positions;
		private readonly PositionDto[] _assignedPositions;

		private volatile Boolean _initialBuildFinished;
		private IReadOnlyCollection<PositionsTreeItemViewModel> _flatTreePresentation;
		private IReadOnlyDictionary<Int32, PositionsTreeItemViewModel> _idToPositionsFlatTreeItemMap;
		private IReadOnlyDictionary<Int32, PositionsTreeItemViewModel> _idToPositionsFlatTreeItemMapForPositionTreeItems;
		private IReadOnlyCollection<PositionsTreeItemViewModel> _treeTreePresentation;

		//thread-safe synchronization object 
		private readonly object _positionsTreeBuildSyncRoot = new object();

		#endregion
	
		#region private methods

		private void __BuildPositionsTree(String searchText)
		{
			//quick exit for empty scope
			if (_scopes == null || _scopes.Length == 0 || _positions == null)
				return;

			var isNewSearchText = !String.IsNullOrEmpty(searchText);
			SearchState newState;

			lock (_positionsTreeBuildSyncRoot)
			{
				var localState = State;

				// Same text as the current state means nothing to do. The initial state has no
				// text, so the constructor's empty-text call builds the tree.
				if (String.CompareOrdinal(searchText, localState.Text) == 0)
					return;

				// The new state keeps the old items, so the view shows the previous result until
				// this filter finishes.
				newState = new SearchState(localState.GetItems(), searchText, new CancellationTokenSource(), isNewSearchText);

				State = newState;

				try
				{
					localState.GetCancellationSource().Cancel();
				}
				catch {}
			}

			//already expensive, but is called once
			lock (_positionsTreeBuildSyncRoot)
			if (!_initialBuildFinished)
			{
				// Set first and under the lock, so only one worker ever builds the full tree. A
				// concurrent worker waits on the lock and then skips this block.
				_initialBuildFinished = true;

				var fullyBuildedPositionsTree = ScopesHelper.BuildPositionsCheckableTree(_scopes, _positions, _assignedPositions, _currentPositionId);
				if (fullyBuildedPositionsTree != null)
				{
					// Monitor locks are reentrant, so this inner lock on the same object does not
					// block the thread that already holds it.
					lock (_positionsTreeBuildSyncRoot)
					{
						if (!_isEditable)
						{
							foreach (var item in fullyBuildedPositionsTree.FlatPresentation)
							{
								item.IsEditable = false; //make all items readonly
							}
						}

						// Position items go into one map and all other items into the other, each
						// keyed by Id. A later duplicate Id in the same map overwrites the earlier
						// item.
						var idToPositionsFlatTreeItemMap = new Dictionary<Int32, PositionsTreeItemViewModel>();
						var idToPositionsFlatTreeItemMapForPositionTreeItems = new Dictionary<Int32, PositionsTreeItemViewModel>();
						foreach (var item in fullyBuildedPositionsTree.FlatPresentation)
						{
							if (item.IsPosition)
							{
								idToPositionsFlatTreeItemMapForPositionTreeItems[item.Id] = item;
								continue;
							}
							idToPositionsFlatTreeItemMap[item.Id] = item;
						}

						_flatTreePresentation = fullyBuildedPositionsTree.FlatPresentation;
						_idToPositionsFlatTreeItemMap = idToPositionsFlatTreeItemMap;
						_idToPositionsFlatTreeItemMapForPositionTreeItems = idToPositionsFlatTreeItemMapForPositionTreeItems;
						_treeTreePresentation = fullyBuildedPositionsTree.TreePresentation;
					}
				}
			}

			var xx = new Stopwatch();
			xx.Start();
			// Runs outside the lock, so a newer search can replace the state and cancel this token
			// meanwhile. An OperationCanceledException raised here is treated as expected by
			// BuildPositionsTree.
			var filteredTree = ScopesHelper.FilterPositionsTree(_idToPositionsFlatTreeItemMap, _idToPositionsFlatTreeItemMapForPositionTreeItems, _treeTreePresentation, newState.Text, newState.GetCancellationSource().Token);
			xx.Stop();

			lock (_positionsTreeBuildSyncRoot)
			{
				var localState = State;
				// A newer search has replaced newState, so this result is stale and is dropped.
				if (!ReferenceEquals(localState, newState))
					return;

				// Keeps the same text, so setting this text again is skipped by the ordinal
				// comparison above. IsSearching is cleared because the filter has finished.
				State = new SearchState(filteredTree, localState.Text, localState.GetCancellationSource(), false);
			}
		}

		#endregion

		/// <summary>
		/// Snapshot of one search: the items to show, the text, the source that cancels its filter,
		/// and whether that filter is still running. Its values are set only in the constructor.
		/// </summary>
		private class SearchState
		{
			public SearchState(IReadOnlyCollection<FilterablePositionsTreeItemViewModel> tree, String text, CancellationTokenSource cancellation, Boolean isSearching)
			{
				_items = tree;
				Text = text;
				_cancellation = cancellation;
				IsSearching = isSearching;
			}

			private IReadOnlyCollection<FilterablePositionsTreeItemViewModel> _items;
			private CancellationTokenSource _cancellation;

			public IReadOnlyCollection<FilterablePositionsTreeItemViewModel> GetItems() { return _items; }
			public String Text { get; private set; }
			public CancellationTokenSource GetCancellationSource() { return _cancellation; }
			public Boolean IsSearching { get; private set; }
		}
	}
}
