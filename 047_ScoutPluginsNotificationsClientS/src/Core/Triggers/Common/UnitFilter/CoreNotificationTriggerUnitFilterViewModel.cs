/*
 * Backs the unit filter page, where the user picks either individual units or unit groups. The two
 * mode flags decide which tree is active. Switching to a mode whose tree is still unloaded asks
 * UnitsModel.Instance for data, and the callback builds the tree, pre-checks ids from the saved
 * condition and re-runs validation. Each tree is kept twice: as the bound root collection and as a
 * flat list of every item, which GetUnitsCondition scans for checked entries. Validation counts
 * the selected-item arrays the view pushes in, while the returned condition comes from the
 * IsChecked state in the flat lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Plugins.Notifications.Client.Studio.Properties;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter
{
	/// <summary>
	/// Page view model for choosing units or unit groups; None mode is shown as groups mode, and
	/// trees load lazily on first use.
	/// </summary>
	public class CoreNotificationTriggerUnitFilterViewModel : ViewModelBase, INotificationTriggerViewPage
	{
		/// <summary>
		/// GetUnitsCondition leaves this scope id out of a groups condition even when its item is
		/// checked.
		/// </summary>
		private const int RootScopeId = 1;
		private bool _modeIsUnits;
		private bool _modeIsGroups;
		private ObservableCollection<CheckableTreeItem> _unitItems;
		/// <summary>
		/// Flat list holding one item per distinct unit id, filled by BuildUnitsTree.
		/// GetUnitsCondition reads checked state from here rather than walking the grouped tree.
		/// </summary>
		private List<CheckableTreeItem> _units;
		private ObservableCollection<CheckableTreeItem> _groupItems;
		/// <summary>
		/// Flat list of every scope item, plus the synthetic root when one is made, filled by
		/// BuildUnitGroupsTree and scanned by GetUnitsCondition.
		/// </summary>
		private List<CheckableTreeItem> _groups;
		private CheckableTreeItem[] _selectedUnitItems;
		private CheckableTreeItem[] _selectedGroupItems;
		private readonly CoreNotificationTriggerUnitFilterCondition _initialCondition;
		/// <summary>
		/// When true, Validate marks the page invalid until the active mode has at least one
		/// selected item.
		/// </summary>
		private readonly bool _requiredAtLeastOneSelected;


		/// <summary>
		/// These explicit interface members forward to the same-named members inherited from the
		/// base class, so the hosting page receives the base class's validation, busy and change
		/// notifications.
		/// </summary>
		string INotificationTriggerViewPage.ValidationText => ValidationText;
		event EventHandler INotificationTriggerViewPage.IsValidChanged
		{
			add { IsValidChanged += value; }
			remove { IsValidChanged -= value; }
		}
		event EventHandler INotificationTriggerViewPage.ValidationTextChanged
		{
			add { ValidationTextChanged += value; }
			remove { ValidationTextChanged -= value; }
		}
		event EventHandler INotificationTriggerViewPage.IsBusyChanged
		{
			add { IsBusyChanged += value; }
			remove { IsBusyChanged -= value; }
		}
		event EventHandler INotificationTriggerViewPage.Changed
		{
			add { Changed += value; }
			remove { Changed -= value; }
		}

		public string SearchUnitEmptyText => Resources.CommonTrigger_UnitFilter_FilterUnitEmptyText;
		public string SearchGroupEmptyText => Resources.CommonTrigger_UnitFilter_FilterGroupEmptyText;

		public bool ModeIsUnits
		{
			get { return _modeIsUnits; }
			set
			{
				if (_modeIsUnits == value)
				{
					return;
				}

				_modeIsUnits = value;
				RaisePropertyChanged(nameof(ModeIsUnits));

				// The first switch into units mode starts the asynchronous tree load. Later
				// switches reuse the tree that is already built, along with its check state.
				if (value && UnitItems == null)
				{
					LoadUnits();
				}

				// Called without counts, so Validate falls back to the stored selection array of
				// whichever mode is now active.
				Validate();
			}
		}
		public bool ModeIsGroups
		{
			get { return _modeIsGroups; }
			set
			{
				if (_modeIsGroups == value)
				{
					return;
				}

				_modeIsGroups = value;
				RaisePropertyChanged(nameof(ModeIsGroups));

				if (value && GroupItems == null)
				{
					LoadGroups();
				}

				Validate();
			}
		}

		public ObservableCollection<CheckableTreeItem> UnitItems
		{
			get { return _unitItems; }
			set
			{
				_unitItems = value;
				RaisePropertyChanged(nameof(UnitItems));
			}
		}
		public ObservableCollection<CheckableTreeItem> GroupItems
		{
			get { return _groupItems; }
			set
			{
				_groupItems = value;
				RaisePropertyChanged(nameof(GroupItems));
			}
		}

		public CheckableTreeItem[] SelectedUnitItems
		{
			get { return _selectedUnitItems; }
			set
			{
				_selectedUnitItems = value;
				RaisePropertyChanged(nameof(SelectedUnitItems));

				// A null array is passed on as a count of zero.
				Validate(selectedUnitCount: value?.Length ?? 0);
			}
		}
		public CheckableTreeItem[] SelectedGroupItems
		{
			get { return _selectedGroupItems; }
			set
			{
				_selectedGroupItems = value;
				RaisePropertyChanged(nameof(SelectedGroupItems));

				Validate(selectedGroupCount: value?.Length ?? 0);
			}
		}

		public CoreNotificationTriggerUnitFilterViewModel(CoreNotificationTriggerUnitFilterCondition initialCondition, bool requiredAtLeastOneSelected)
		{
			_initialCondition = initialCondition;
			_requiredAtLeastOneSelected = requiredAtLeastOneSelected;

			// A null condition counts as None, and None opens in groups mode, so a fresh rule starts
			// on the group tree.
			var mode = (int?)initialCondition?.Mode ?? (int)CoreNotificationTriggerUnitFilterConditionMode.None;
			if (mode == (int)CoreNotificationTriggerUnitFilterConditionMode.None)
			{
				_modeIsGroups = true;
			}
			// The three checks are independent. A mode value matching none of them leaves both
			// flags false, so no tree loads until a mode is switched on.
			if (mode == (int)CoreNotificationTriggerUnitFilterConditionMode.Units)
			{
				_modeIsUnits = true;
			}
			if (mode == (int)CoreNotificationTriggerUnitFilterConditionMode.Groups)
			{
				_modeIsGroups = true;
			}
		}

		public CoreNotificationTriggerUnitFilterCondition GetUnitsCondition()
		{
			// With no active mode the result is None with an empty id list.
			var conditionMode = CoreNotificationTriggerUnitFilterConditionMode.None;
			List<CheckableTreeItem> items = null;
			if (ModeIsUnits)
			{
				conditionMode = CoreNotificationTriggerUnitFilterConditionMode.Units;
				items = _units;
			}
			// Groups is checked after units, so if both flags are set the groups mode and list win
			// here, as they do in Validate.
			if (ModeIsGroups)
			{
				conditionMode = CoreNotificationTriggerUnitFilterConditionMode.Groups;
				items = _groups;
			}

			// A tree that was never loaded leaves its list null, so the condition keeps the mode
			// but carries no ids.
			if (items == null || items.Count == 0)
			{
				return new CoreNotificationTriggerUnitFilterCondition(conditionMode, new ReadOnlyList<int>());
			}

			var ids = new List<int>(items.Count);
			foreach (var item in items)
			{
				// Only items whose IsChecked is true are counted; null entries are skipped as
				// well.
				if (item?.IsChecked != true)
				{
					continue;
				}

				if (ModeIsUnits)
				{
					if (!(item.Data is UnitViewModel unit))
					{
						continue;
					}

					ids.Add(unit.UnitId);
				}
				if (ModeIsGroups)
				{
					// The synthetic root has null Data and fails the type test, and the
					// RootScopeId scope is excluded, so checking either adds nothing. For example,
					// checked scopes 1, 5 and 7 give ids 5 and 7.
					if (item.Data is ScopeUnitsCountViewModel group && group.ScopeId != RootScopeId)
					{
						ids.Add(group.ScopeId);
					}
				}
			}

			return new CoreNotificationTriggerUnitFilterCondition(conditionMode, new ReadOnlyList<int>(ids));
		}
		/// <summary>
		/// If the active tree is not loaded yet, this starts the load and returns with IsValid
		/// false, leaving the callback and Validate to settle validity. Otherwise it sets IsValid
		/// true directly, without recounting the selection.
		/// </summary>
		public void Init()
		{
			IsValid = false;

			if (ModeIsUnits && UnitItems == null)
			{
				LoadUnits();
				return;
			}
			if (ModeIsGroups && GroupItems == null)
			{
				LoadGroups();
				return;
			}

			IsValid = true;
		}

		private void LoadUnits()
		{
			IsValid = false;
			IsBusy = true;
			// If UnitsModel.Instance is null, no request is made and the callback never runs. The
			// callback clears IsBusy and sets IsValid before Validate may turn it false again.
			UnitsModel.Instance?.GetUnitGroups(units =>
			{
				IsBusy = false;
				IsValid = true;

				var initialCondition = _initialCondition;
				var initialConditionIds = initialCondition?.Ids ?? new ReadOnlyList<int>();

				var selectedUnitIds = new List<int>(initialConditionIds.Count);
				// Saved ids pre-check units only when the saved mode was Units, and non-positive
				// ids are dropped. For example, saved ids 3, -1 and 9 leave 3 and 9.
				if (initialCondition?.Mode == CoreNotificationTriggerUnitFilterConditionMode.Units)
				{
					foreach (var id in initialConditionIds)
					{
						if (id > 0)
						{
							selectedUnitIds.Add(id);
						}
					}
				}

				UnitItems = new ObservableCollection<CheckableTreeItem>(BuildUnitsTree(units, selectedUnitIds, out _units));
				// Validation uses the number of saved ids kept, not the number that matched a unit
				// in the tree.
				Validate(selectedUnitCount: selectedUnitIds.Count);
			});
		}
		private void LoadGroups()
		{
			IsValid = false;
			IsBusy = true;
			UnitsModel.Instance?.RequestAvailableScopesAndUnitsCount(groups =>
			{
				IsBusy = false;
				IsValid = true;

				var initialCondition = _initialCondition;
				var initialConditionIds = initialCondition?.Ids ?? new ReadOnlyList<int>();

				var selectedGroupIds = new List<int>(initialConditionIds.Count);
				// Saved ids only pre-check groups when the saved mode was Groups; non-positive
				// ids are dropped.
				if (initialCondition?.Mode == CoreNotificationTriggerUnitFilterConditionMode.Groups)
				{
					foreach (var id in initialConditionIds)
					{
						if (id > 0)
						{
							selectedGroupIds.Add(id);
						}
					}
				}

				GroupItems = new ObservableCollection<CheckableTreeItem>(BuildUnitGroupsTree(groups, selectedGroupIds, out _groups));
				// As in LoadUnits, validation counts the kept saved ids rather than the items
				// actually pre-checked.
				Validate(selectedGroupCount: selectedGroupIds.Count);
			});
		}
		/// <summary>
		/// Explicit counts override the stored selection arrays. A count left null is filled from
		/// the array of the active mode, and a missing array counts as zero. Groups is evaluated
		/// after units, so when both flags are set the group count decides.
		/// </summary>
		private void Validate(int? selectedUnitCount = null, int? selectedGroupCount = null)
		{
			if (selectedUnitCount == null && ModeIsUnits)
			{
				selectedUnitCount = _selectedUnitItems?.Length;
			}
			if (selectedGroupCount == null && ModeIsGroups)
			{
				selectedGroupCount = _selectedGroupItems?.Length;
			}

			var selectedCount = 0;
			if (ModeIsUnits)
			{
				selectedCount = selectedUnitCount ?? 0;
			}
			if (ModeIsGroups)
			{
				selectedCount = selectedGroupCount ?? 0;
			}

			// For example, with a selection required, units mode and no selected units,
			// selectedCount is 0, so the page turns invalid and shows the no-units text. In groups
			// mode it shows the no-groups text instead.
			if (_requiredAtLeastOneSelected && (selectedCount <= 0))
			{
				IsValid = false;
				ValidationText = ModeIsUnits ? Resources.CommonTrigger_UnitFilter_NoUnitsErrorText : Resources.CommonTrigger_UnitFilter_NoGroupsErrorText;
				return;
			}

			IsValid = true;
			ValidationText = string.Empty;
		}

		/// <summary>
		/// Builds one root item per unit group that has units, with unit items as its children. A
		/// unit id seen in several groups gets a single item added to each of those groups, so
		/// checking it once shows in every group and the flat list holds it only once.
		/// </summary>
		private static CheckableTreeItem[] BuildUnitsTree(UnitGroupViewModel[] unitGroups, List<int> selection, out List<CheckableTreeItem> units)
		{
			// The out list is assigned before the empty-input returns, so after a load _units is
			// an empty list, not null.
			units = new List<CheckableTreeItem>(10000);
			var items = new Dictionary<int, CheckableTreeItem>();

			if (unitGroups == null)
			{
				return new CheckableTreeItem[0];
			}
			if (unitGroups.Length == 0)
			{
				return new CheckableTreeItem[0];
			}

			var groupsTree = new List<CheckableTreeItem>(unitGroups.Length);
			foreach (var unitGroup in unitGroups)
			{
				if (unitGroup?.Units == null || unitGroup.Units.Count == 0)
				{
					continue;
				}

				var groupItem = new CheckableTreeItem(unitGroup.Name, unitGroup, false)
				{
					IsChecked = false,
					IsExpanded = false
				};
				foreach (var unit in unitGroup.Units)
				{
					if (!items.TryGetValue(unit.UnitId, out var unitItem))
					{
						unitItem = new CheckableTreeItem(unit.Name, unit, false)
						{
							IsChecked = false
						};

						items.Add(unit.UnitId, unitItem);
						units.Add(unitItem);
					}

					groupItem.Items?.Add(unitItem);
				}

				groupsTree.Add(groupItem);
			}

			// Selection ids that match no unit are ignored. Only unit items are checked here,
			// never group items.
			foreach (var id in selection ?? new List<int>())
			{
				if (!items.TryGetValue(id, out var unitItem) || unitItem == null)
				{
					continue;
				}

				unitItem.IsChecked = true;
			}

			return groupsTree.ToArray();
		}
		/// <summary>
		/// Builds a scope tree with every scope that lacks a parent as a root; the flat list also
		/// contains a synthetic root when no scope lacks a parent.
		/// </summary>
		private static CheckableTreeItem[] BuildUnitGroupsTree(IReadOnlyList<ScopeUnitsCountViewModel> unitGroups, List<int> selected, out List<CheckableTreeItem> groups)
		{
			// Assigned first so the out list is not null even when the input is null.
			groups = new List<CheckableTreeItem>();
			if (unitGroups == null)
			{
				return new CheckableTreeItem[0];
			}

			groups = new List<CheckableTreeItem>(unitGroups.Count);
			var selection = selected;
			var items = new Dictionary<int, CheckableTreeItem>();
			CheckableTreeItem root = null;
			var roots = new List<CheckableTreeItem>();
			foreach (var scope in unitGroups)
			{
				if (scope == null)
				{
					continue;
				}

				var groupItem = new CheckableTreeItem(scope.Title, scope, false, false) { IsChecked = false };
				// Every scope without a parent is a root. The last one also takes the orphans.
				if (!scope.ParentId.HasValue)
				{
					root = groupItem;
					roots.Add(groupItem);
				}

				// A repeated ScopeId replaces the earlier dictionary entry, but both items stay in
				// the flat list.
				items[scope.ScopeId] = groupItem;
				groups.Add(groupItem);
			}

			if (root == null)
			{
				// The synthetic root has no Data, so GetUnitsCondition never reports it as a group
				// id.
				root = new CheckableTreeItem(Scout.Plugins.Core.Client.Properties.Resources.Units_GroupAllName, null, false);
				groups.Add(root);
				roots.Add(root);
			}

			// This second pass runs after every item exists, so a child listed before its parent
			// still attaches, and a parent id missing from the input sends the scope to root. For
			// example, scopes 1 (no parent), 5 (parent 1) and 7 (parent 99) put both 5 and 7 under
			// 1.
			foreach (var scope in unitGroups)
			{
				if (scope == null || !scope.ParentId.HasValue)
				{
					continue;
				}

				if (!items.TryGetValue(scope.ScopeId, out var groupItem))
				{
					continue;
				}

				if (items.TryGetValue(scope.ParentId.Value, out var parentItem))
				{
					parentItem.Items?.Add(groupItem);
				}
				else
				{
					root.Items?.Add(groupItem);
				}
			}

			// Each saved scope is expanded along with every item reached by following Parents[0]
			// upward, until an item with no parents is met.
			foreach (var scopeId in selection ?? new List<int>())
			{
				if (!items.TryGetValue(scopeId, out var groupItem) || groupItem == null)
				{
					continue;
				}

				groupItem.IsExpanded = true;
				if (groupItem.Parents?.Count > 0)
				{
					var parent = groupItem.Parents[0];
					while (parent != null)
					{
						parent.IsExpanded = true;
						parent = parent.Parents?.Count > 0 ? parent.Parents[0] : null;
					}
				}
			}

			//ensure that root items are always expanded
			roots.ForEach(item => item.IsExpanded = true);

			// Checking is a separate pass over the same ids, run after all expansion is done.
			foreach (var scopeId in selected ?? new List<int>())
			{
				if (!items.TryGetValue(scopeId, out var groupItem) || groupItem == null)
				{
					continue;
				}

				groupItem.IsChecked = true;
			}

			// Only the roots are returned for binding, and every other scope is reached through
			// their children. The flat out list holds all of them.
			return roots.ToArray();
		}
	}
}
