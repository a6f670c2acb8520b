/*
 * Turns unit, driver, employee-group and unit-scope view models into CheckableTreeItem trees for
 * report selection, and reads checked items, expanded groups, target ids and templates back out of
 * such trees. The Build methods first create group nodes and child nodes, indexing them by id in
 * local dictionaries, and only then apply the selection and expansion id arrays, so ids with no
 * matching node are silently ignored. The Get methods go the other way: GetReportTargets and
 * GetReportTargetsCount pick a reading rule from the target type, and their UnitsGroup case relies
 * on GetSelectedItemsWithCompaction or a similar tree walk. No state is kept between calls; every
 * method works only on its arguments.
 */
using Scout.Explorer.Modules.Reports.Targets;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Properties;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.Reports
{
	public static class ReportsCheckableTreeHelper
	{
		/// <summary>
		/// Builds one node per non-empty unit group, with a checkable node per unit under it. A
		/// unit listed in several groups gets a separate node in each group, and all of those nodes
		/// are kept in one list per UnitId. Null or empty input gives an empty array, and groups
		/// with null or empty Units are left out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CheckableTreeItem[] BuildUnitsTree(UnitGroupViewModel[] unitGroups, int[] selection)
		{
			var allUnits = new Dictionary<int, List<CheckableTreeItem>>();
			if (unitGroups == null)
				return new CheckableTreeItem[0];
			if (unitGroups.Length == 0)
				return new CheckableTreeItem[0];

			var groupItems = new List<CheckableTreeItem>(unitGroups.Length);
			foreach (var unitGroup in unitGroups)
			{
				if (unitGroup?.Units == null)
					continue;
				if (unitGroup.Units.Count == 0)
					continue;

				var groupItem = new CheckableTreeItem(unitGroup.Name, unitGroup, false) { };
				foreach (var unit in unitGroup.Units)
				{
					var item = new CheckableTreeItem(unit.Name, unit, true) { IsChecked = false };
					// The second and later nodes for the same UnitId are joined to the mediator of
					// the first node, so all copies of one unit share a single mediator.
					if (allUnits.TryGetValue(unit.UnitId, out var list))
					{
						item.Mediate(list[0].GetMediator());
						list.Add(item);
					}
					else
					{
						allUnits.Add(unit.UnitId, new List<CheckableTreeItem> { item });
					}

					groupItem.Items.Add(item);
				}

				groupItems.Add(groupItem);
			}

			// Checks every copy of each selected unit: with selection {7}, and unit 7 listed in
			// groups A and B, both the node under A and the node under B become checked.
			foreach (var id in selection ?? new int[0])
			{
				if (allUnits.TryGetValue(id, out var list))
				{
					list?.ForEach(x => x.IsChecked = true);
				}
			}

			return groupItems.ToArray();
		}

		/// <summary>
		/// A driver listed in several groups is one node instance added under each group, so
		/// checking it by id marks it everywhere at once. Only a null driverGroups returns early;
		/// an empty array simply yields an empty result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CheckableTreeItem[] BuildDriversTree(DriversGroupViewModel[] driverGroups, int[] selection)
		{
			if (driverGroups == null)
				return new CheckableTreeItem[0];

			var allDrivers = new Dictionary<int, CheckableTreeItem>();

			var groupItems = new List<CheckableTreeItem>(driverGroups.Length);
			foreach (var driverGroup in driverGroups)
			{
				if (driverGroup?.Drivers == null)
					continue;
				if (driverGroup.Drivers.Count == 0)
					continue;

				var groupItem = new CheckableTreeItem(driverGroup.Name, driverGroup, false) { };
				foreach (var driver in driverGroup.Drivers)
				{
					if (!allDrivers.TryGetValue(driver.Id, out var driverItem))
					{
						driverItem = new CheckableTreeItem(driver.Title, driver, false) { IsChecked = false };
						allDrivers.Add(driver.Id, driverItem);
					}

					groupItem.Items.Add(driverItem);
				}

				groupItems.Add(groupItem);
			}

			foreach (var id in selection ?? new int[0])
			{
				if (allDrivers.TryGetValue(id, out var driverItem) && driverItem != null)
				{
					driverItem.IsChecked = true;
				}
			}

			return groupItems.ToArray();
		}

		/// <summary>
		/// Same shape as BuildDriversTree but for units: each UnitId has one shared node placed
		/// under every group that lists it, and after checking the selected units it expands the
		/// group nodes whose Id appears in unitGroupIdsToExpand.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CheckableTreeItem[] BuildUnitsTreeWithExpanding(UnitGroupViewModel[] unitGroups, int[] selection, Guid[] unitGroupIdsToExpand)
		{
			var allUnits = new Dictionary<int, CheckableTreeItem>();
			var allUnitGroups = new Dictionary<Guid, CheckableTreeItem>();
			if (unitGroups == null)
				return new CheckableTreeItem[0];
			if (unitGroups.Length == 0)
				return new CheckableTreeItem[0];

			var groupItems = new List<CheckableTreeItem>(unitGroups.Length);
			foreach (var unitGroup in unitGroups)
			{
				if (unitGroup?.Units == null)
					continue;
				if (unitGroup.Units.Count == 0)
					continue;

				var groupItem = new CheckableTreeItem(unitGroup.Name, unitGroup, false) { };
				// Indexer assignment, so if two groups share an Id the later node replaces the
				// earlier one in the lookup and only the later one can be expanded.
				allUnitGroups[unitGroup.Id] = groupItem;
				foreach (var unit in unitGroup.Units)
				{
					if (!allUnits.TryGetValue(unit.UnitId, out var unitItem))
					{
						unitItem = new CheckableTreeItem(unit.Name, unit, false) { IsChecked = false };
						allUnits.Add(unit.UnitId, unitItem);
					}

					groupItem.Items.Add(unitItem);
				}

				groupItems.Add(groupItem);
			}

			foreach (var id in selection ?? new int[0])
			{
				if (allUnits.TryGetValue(id, out var unitItem) && unitItem != null)
				{
					unitItem.IsChecked = true;
				}
			}

			foreach (var unitGroupId in unitGroupIdsToExpand ?? new Guid[0])
			{
				if (allUnitGroups.TryGetValue(unitGroupId, out var groupItem) && groupItem != null)
				{
					groupItem.IsExpanded = true;
				}
			}

			return groupItems.ToArray();
		}

		/// <summary>
		/// Driver counterpart of BuildUnitsTreeWithExpanding; group ids are ints, the same kind
		/// GetExpandedDriverGroupIds returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CheckableTreeItem[] BuildDriversTreeWithExpanding(DriversGroupViewModel[] driverGroups, int[] selection, int[] driverGroupIdsToExpand)
		{
			if (driverGroups == null)
				return new CheckableTreeItem[0];

			var allDrivers = new Dictionary<int, CheckableTreeItem>();
			var allDriverGroups = new Dictionary<int, CheckableTreeItem>();

			var groupItems = new List<CheckableTreeItem>(driverGroups.Length);
			foreach (var driverGroup in driverGroups)
			{
				if (driverGroup?.Drivers == null)
					continue;
				if (driverGroup.Drivers.Count == 0)
					continue;

				var groupItem = new CheckableTreeItem(driverGroup.Name, driverGroup, false) { };
				allDriverGroups[driverGroup.Id] = groupItem;
				foreach (var driver in driverGroup.Drivers)
				{
					if (!allDrivers.TryGetValue(driver.Id, out var driverItem))
					{
						driverItem = new CheckableTreeItem(driver.Title, driver, false) { IsChecked = false };
						allDrivers.Add(driver.Id, driverItem);
					}

					groupItem.Items.Add(driverItem);
				}

				groupItems.Add(groupItem);
			}

			foreach (var id in selection ?? new int[0])
			{
				if (allDrivers.TryGetValue(id, out var driverItem) && driverItem != null)
				{
					driverItem.IsChecked = true;
				}
			}

			foreach (var driverGroupId in driverGroupIdsToExpand ?? new int[0])
			{
				if (allDriverGroups.TryGetValue(driverGroupId, out var groupItem) && groupItem != null)
				{
					groupItem.IsExpanded = true;
				}
			}

			return groupItems.ToArray();
		}

		/// <summary>
		/// Collects the Ids of expanded top-level unit group nodes, one per Id through the HashSet;
		/// child nodes are not visited, and nodes whose Data is not a UnitGroupViewModel are
		/// skipped. Null or empty input returns null rather than an empty array, which
		/// BuildUnitsTreeWithExpanding treats as nothing to expand.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Guid[] GetExpandedUnitGroupIds(CheckableTreeItem[] unitGroupItems)
		{
			if (unitGroupItems == null || unitGroupItems.Length == 0)
				return null;

			var ids = new HashSet<Guid>();

			foreach (var item in unitGroupItems)
			{
				var unitGroup = item?.Data as UnitGroupViewModel;
				if (unitGroup != null && item.IsExpanded)
					ids.Add(unitGroup.Id);
			}

			return ids.ToArray();
		}

		/// <summary>
		/// Driver counterpart of GetExpandedUnitGroupIds, with the same null result for null or
		/// empty input.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int[] GetExpandedDriverGroupIds(CheckableTreeItem[] driverGroupItems)
		{
			if (driverGroupItems == null || driverGroupItems.Length == 0)
				return null;

			var ids = new HashSet<int>();

			foreach (var item in driverGroupItems)
			{
				var driverGroup = item?.Data as DriversGroupViewModel;
				if (driverGroup != null && item.IsExpanded)
					ids.Add(driverGroup.Id);
			}

			return ids.ToArray();
		}

		/// <summary>
		/// Turns the selected tree items into a ReportTargetCollection of ids for the chosen target
		/// type, reading only the array that matches that type. A null type throws, and a null
		/// matching array returns null rather than an empty collection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReportTargetCollection GetReportTargets(ReportTargetViewModel selectedReportTargetType, CheckableTreeItem[] selectedUnits, CheckableTreeItem[] selectedDrivers, CheckableTreeItem[] selectedEmployeesGroups, CheckableTreeItem[] selectedUnitsGroup)
		{
			if (selectedReportTargetType == null)
				throw new ArgumentOutOfRangeException();

			var reportTarget = selectedReportTargetType.TargetInfo;
			var targetType = reportTarget.ReportTargetType;

			switch (targetType)
			{
				// Unknown is not a valid choice here and is rejected the same way as null.
				case ReportTargetType.Unknown:
					throw new ArgumentOutOfRangeException();
				case ReportTargetType.Unit:
				{
					if (selectedUnits == null)
						return null;

					// Items whose Data is not a UnitViewModel drop out through OfType, and
					// Distinct merges the several nodes one unit can have in BuildUnitsTree; unit
					// 7 checked in two groups yields {7}.
					var units = selectedUnits.Select(x => x.Data).OfType<UnitViewModel>().Select(x => x.UnitId).Distinct().ToArray();
					return new ReportTargetCollection(selectedReportTargetType.TargetInfo, units);
				}
				case ReportTargetType.Driver:
				{
					if (selectedDrivers == null)
						return null;

					var drivers = selectedDrivers.Select(x => x.Data).OfType<DriverViewModel>().Select(x => x.Id).Distinct().ToArray();
					return new ReportTargetCollection(selectedReportTargetType.TargetInfo, drivers);
				}
				case ReportTargetType.EmployeeGroup:
				{
					if (selectedEmployeesGroups == null)
						return null;

					// Employee group ids are taken without Distinct, so a group passed twice
					// appears twice.
					var drivers = selectedEmployeesGroups.Select(x => x.Data).OfType<DriversGroupViewModel>().Select(x => x.Id).ToArray();
					return new ReportTargetCollection(selectedReportTargetType.TargetInfo, drivers);
				}
				case ReportTargetType.UnitsGroup:
				{
					if (selectedUnitsGroup == null)
						return null;

					// With useHierarchy false only the passed items are examined: checked ones
					// whose first parent is also checked are dropped, and duplicates by Data are
					// removed, before their ScopeIds are read.
					selectedUnitsGroup = GetSelectedItemsWithCompaction(selectedUnitsGroup, false);
					var groups = selectedUnitsGroup.Select(x => x.Data).OfType<ScopeUnitsCountViewModel>().Select(x => x.ScopeId).ToArray();
					return new ReportTargetCollection(selectedReportTargetType.TargetInfo, groups);
				}
				default:
					// Other target types give an empty Unknown collection instead of throwing,
					// unlike the explicit Unknown case.
					return new ReportTargetCollection(new ReportTargetInfo(ReportTargetType.Unknown, ReportTargetCardinality.None), new int[0]);
			}
		}

		/// <summary>
		/// Counts targets as the chosen type implies: distinct ids for units and drivers, the raw
		/// array length for employee groups, and for unit groups every node reachable from the
		/// passed items. Null selectedTargets gives 0, but a null type still throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetReportTargetsCount(ReportTargetViewModel selectedReportTargetType, CheckableTreeItem[] selectedTargets)
		{
			if (selectedReportTargetType == null)
				throw new ArgumentOutOfRangeException();

			if (selectedTargets == null)
				return 0;

			var reportTarget = selectedReportTargetType.TargetInfo;
			var targetType = reportTarget.ReportTargetType;
			switch (targetType)
			{
				case ReportTargetType.Unknown:
					throw new ArgumentOutOfRangeException();
				case ReportTargetType.Unit:
					return selectedTargets.Select(x => x.Data).OfType<UnitViewModel>().Select(x => x.UnitId).Distinct().ToArray().Length;
				case ReportTargetType.Driver:
					return selectedTargets.Select(x => x.Data).OfType<DriverViewModel>().Select(x => x.Id).Distinct().ToArray().Length;
				case ReportTargetType.EmployeeGroup:
					// Raw length, so null entries or repeated groups are counted as well.
					return selectedTargets.Length;
				case ReportTargetType.UnitsGroup:
				{
					// посчитаем выбранные элементы дерева
					int count = 0;
					// Breadth-first walk that counts each node once by reference. Example: one
					// root with children A and B, where A has child C, gives 4; children are
					// counted whether or not they are checked.
					List<CheckableTreeItem> currentItems = new List<CheckableTreeItem>(100);
					currentItems.AddRange(selectedTargets);

					// используем хэш-сет с объектами, чтобы при обходе дерева избежать циклов
					var added = new HashSet<CheckableTreeItem>();

					// пока есть элементы - считаем их
					do
					{
						// укладываем лайзнейм
						var parentItems = currentItems;

						// создаём новый подсписок
						currentItems = new List<CheckableTreeItem>(100);

						// идём по лайзнему
						foreach (var parentItem in parentItems)
						{
							// если элемент есть, и он ещё не считан
							if (parentItem != null && added.Add(parentItem))
							{
								// увеличим счётчик
								count++;

								// укладываем дочерние элементы в новый список обхода
								if (parentItem.Items?.Count > 0)
								{
									foreach (var childItem in parentItem.Items)
									{
										if (childItem != null)
											currentItems.Add(childItem);
									}
								}
							}
						}

						// обходим списоки элементов, пока они есть
					} while (currentItems.Count > 0);

					return count;
				}
				default:
					return 0;
			}
		}

		/// <summary>
		/// Returns the checked second-level items whose Data is a ReportSettingsTemplate; top-level
		/// nodes serve only as containers and their own check state is ignored. A null,
		/// indeterminate IsChecked counts as unchecked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReportSettingsTemplate[] GetReportTemplates(CheckableTreeItem[] templates)
		{
			var result = new List<ReportSettingsTemplate>();
			foreach (var child in templates)
			{
				foreach (var item in child.Items)
				{
					if (item.IsChecked != null && item.IsChecked.Value && item.Data is ReportSettingsTemplate)
						result.Add((ReportSettingsTemplate)item.Data);
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Gathers checked children of the given top-level items, keeping the first node for each
		/// Data value so one object shown under several groups is returned once. Grandchildren and
		/// the top-level items themselves are not considered.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CheckableTreeItem[] GetSelectedItems(CheckableTreeItem[] items)
		{
			if (items == null)
				return new CheckableTreeItem[0];

			var map = new Dictionary<object, CheckableTreeItem>();
			foreach (var item in items)
			{
				foreach (var child in item.Items)
				{
					if (child.IsChecked != null && child.IsChecked.Value)
					{
						if (!map.ContainsKey(child.Data))
							map.Add(child.Data, child);
					}
				}
			}

			return map.Values.ToArray();
		}

		/// <summary>
		/// Filters the given items themselves without looking at children; only IsChecked == true
		/// passes, so a null, indeterminate state is left out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CheckableTreeItem[] GetFlatSelectedItems(CheckableTreeItem[] items)
		{
			if (items == null)
				return new CheckableTreeItem[0];

			var res = new List<CheckableTreeItem>(items.Length);
			foreach (var child in items)
			{
				if (child.IsChecked != null && child.IsChecked.Value)
				{
					res.Add(child);
				}
			}

			return res.ToArray();
		}

		/// <summary>
		/// Returns the smallest set of checked items that covers the selection: a checked item is
		/// skipped when its first parent is checked, because the parent already stands for it.
		/// Example: group G checked with checked children X and Y gives {G}; G unchecked with only
		/// X checked gives {X}. With useHierarchy false the loop runs once over the given items
		/// only.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CheckableTreeItem[] GetSelectedItemsWithCompaction(CheckableTreeItem[] items, bool useHierarchy = true)
		{
			if (items == null)
				return new CheckableTreeItem[0];

			// создаём список найденных данных чтоб не было дублей
			var added = new HashSet<object>();

			// создаём список итоговых элементов дерева
			var result = new List<CheckableTreeItem>(100);

			// создаём список исходных элементов дерева для обработки их (если надо - обход по дочерним)
			var needProccessItems = new List<CheckableTreeItem>(100);
			needProccessItems.AddRange(items);

			// пока есть элементы - их обработать
			do
			{
				// укладываем лайзнем объекты для обработки
				var parents = needProccessItems;

				// создаём новый список элементов для дальнейшеё обработки
				needProccessItems = new List<CheckableTreeItem>(100);

				// обработка исходных элементов
				foreach (var parent in parents)
				{
					// если элемент есть
					if (parent != null)
					{
						// если элемент отмечен чекбоксом - добавим в результирующий список
						if (parent.IsChecked == true)
						{
							//нужно проверить что родитель может быть расчекрбоксен 
							if(parent.Parents?.Count>0)
							{
								// Only the first entry of Parents is looked at; other parents of a
								// node do not suppress it.
								var parentModel = parent.Parents[0];
								if (parentModel?.IsChecked == true)
								{
									// This continue also skips queueing the item's children, so
									// the subtree under an item already covered by its parent is
									// not walked.
									continue;
								}
							}

							// Deduplication is by Data, so two nodes wrapping the same object give
							// one result item, the first one reached.
							if (added.Add(parent.Data))
							{
								result.Add(parent);
							}
						}

						// укладываем дочерние элементы в новый слписок для обходах
						if (useHierarchy)
						{
							if (parent.Items?.Count > 0)
							{
								foreach (var child in parent.Items)
								{
									if (child != null)
										needProccessItems.Add(child);
								}
							}
						}
					}
				}

				// обходим элементы, пока они есть
			} while (useHierarchy && needProccessItems.Count > 0);

			// отдаём результирующие элементы
			return result.ToArray();
		}



		/// <summary>
		/// Builds a flat list of employee groups with no child nodes, checking a group when its Id
		/// is in selection. Unlike the drivers trees, groups without drivers are kept; only null
		/// entries are skipped.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CheckableTreeItem[] BuildEmployeesGroupsTree(DriversGroupViewModel[] driverGroups, int[] selection)
		{
			if (driverGroups == null)
				return new CheckableTreeItem[0];

			var result = new List<CheckableTreeItem>(driverGroups.Length);

			var selectedIds = new HashSet<int>(selection ?? new int[0]);
			foreach (var driverGroup in driverGroups)
			{
				if (driverGroup != null)
				{
					var groupItem = new CheckableTreeItem(driverGroup.Name, driverGroup, false) { IsChecked = false };
					if (selectedIds.Contains(driverGroup.Id))
					{
						groupItem.IsChecked = true;
					}
					result.Add(groupItem);
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Builds the unit scope hierarchy from a flat list linked by ParentId and returns its root
		/// nodes. Null input gives an empty array, while an empty array gives only the placeholder
		/// root.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CheckableTreeItem[] BuildUnitGroupsTree(ScopeUnitsCountViewModel[] unitGroups, int[] selected, int[] expandings)
		{
			//Корневая ветка
			//Если передать пустой массив, Мы дожны показать только корневую ветку, которую нельзя выбрать автоматически.
			//Когда бэк присылаем какие-то данные наша задача показать все корневые ветки
			//1. Собрать все корневые ветки из структуры
			//2. Собрать все подветки из структуры
			//3. Пройтись по коренным веткам, сопоставить с ними подветки
			//4. Пройтись по подветкам, взять родителя, добавить к нему дочернюю ветку, должны получить цельную структура 1 или несколько корневых веток
			if (unitGroups == null)
				return new CheckableTreeItem[0];


			var all = new Dictionary<int, CheckableTreeItem>();
			// Receives items whose ParentId matches no ScopeId in the input; it is a real root
			// when one exists, otherwise the placeholder created below.
			CheckableTreeItem virtual_root = null;
			var roots = new List<CheckableTreeItem>();

			//Добавление дочерних и корневых веток
			foreach (var item in unitGroups)
			{
				if (item == null)
					continue;
				//Если у элемента нет родительского id то он hoot и его просим в virtual_root
				var model = new CheckableTreeItem(item.Title, item, false) { IsChecked = false };
				// Every item with no ParentId is a root. The last one also takes the orphans.
				if (!item.ParentId.HasValue)
				{
					virtual_root = model;
					roots.Add(model);
				}

				// Indexer assignment: a repeated ScopeId replaces the earlier node in the lookup,
				// so later linking, expanding and checking reach only the last one.
				all[item.ScopeId] = model;
			}

			// на случай если не было ни одного элемента, создадим вирутальный (искуственный, несуществующий) элемент
			if (virtual_root == null)
			{
				// The placeholder has null Data, so readers that filter Data with OfType skip it,
				// and it is not in the lookup, so no selected id can check it.
				virtual_root = new CheckableTreeItem(Resources.Units_GroupAllName, null, false);
				roots.Add(virtual_root);
			}

			// Second pass, run after every node exists, so a child listed before its parent still
			// finds it.
			foreach (var item in unitGroups)
			{
				if (item == null || !item.ParentId.HasValue)
					continue;

				if (all.TryGetValue(item.ScopeId, out var current_item)) // У вас есть ScopeId и ParentId
				{
					
					if (all.TryGetValue(item.ParentId.Value, out var parent_item))
					{
						parent_item.Items.Add(current_item);
					}
					else
					{
						// Example: an item with ParentId 99 when no item has ScopeId 99 ends up
						// under virtual_root.
						virtual_root.Items.Add(current_item);
					}
				}
			}

			//Раскрытие ветки
			foreach (var item in expandings ?? new int[0])
			{
				// Expanding a node also expands each ancestor along the first-parent chain, so
				// every level above it opens too.
				if (all.TryGetValue(item, out var current_item) && current_item != null)
				{
					current_item.IsExpanded = true;
					//Перемещение вверх по иерархи
					for (var parent = current_item.Parents?.Count > 0 ? current_item.Parents[0] : null; parent != null; parent = parent.Parents?.Count > 0 ? parent.Parents[0] : null)
					{
						parent.IsExpanded = true;
					}
				}
			}

			// The roots are always expanded, whatever the saved state says.
			roots.ForEach(x => x.IsExpanded = true);

			//Выделение (чтобы оставить чекбокс важно и корневой элемент - см выше)
			foreach (var item in selected ?? new int[0])
			{
				if (all.TryGetValue(item, out var current_item) && current_item != null)
				{
					current_item.IsChecked = true;
				}
			}
			// The result holds all real roots, or only the placeholder when there are none.
			return roots.ToArray();
		}
	}
}
