/*
 * Builds a two-level checkable tree of unit groups and their units, restores which units are
 * checked and which groups are expanded, and reads the checked units back out.
 * BuildUnitsTreeWithExpanding gives each unit id a single item and places that item under every
 * group that lists the unit, so checking it in one group shows it checked everywhere.
 * GetSelectedItems collects checked children once per data object, and GetTargets reduces chosen
 * items to distinct unit view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Scopes;

namespace Scout.Explorer.Modules.Units.Filtration
{
    public class FilterSettingsCheckableTreeHelper
    {
        public static UnitViewModel[] GetTargets(CheckableTreeItem[] selectedTargets)
        {
            // A null input gives an empty array, not null.
            if (selectedTargets == null) return new UnitViewModel[0];

            // OfType drops items whose Data is not a unit view model, such as group nodes, and
            // Distinct removes repeats of the same unit object.
            return
                selectedTargets.Select(item => item.Data).
                                OfType<UnitViewModel>().
                                Select(unit => unit).
                                Distinct().
                                ToArray();            
        }

        public static CheckableTreeItem[] BuildUnitsTreeWithExpanding(UnitGroupViewModel[] unitGroups, int[] selection, Guid[] unitGroupIdsToExpand, PositionRole allowableRoleForSelect)
        {
            // Keyed by UnitId so that a unit listed in several groups reuses one item.
            var itemByUnitId = new Dictionary<int, CheckableTreeItem>();
            var groupItemByKey = new Dictionary<Guid, CheckableTreeItem>();
            if (unitGroups == null)
                return new CheckableTreeItem[0];
            else
            {
                if (unitGroups.Length == 0)
                    return new CheckableTreeItem[0];
                else
                {
                    var rootItems = new List<CheckableTreeItem>(unitGroups.Length);
                    foreach (var group in unitGroups)
                    {
                        // Skipped groups get no root item, so their ids in unitGroupIdsToExpand
                        // match nothing.
                        if (group == null || group.Units == null || group.Units.Count == 0)
                            continue;
                        var groupItem = new CheckableTreeItem(group.Name, group, false);
                        // If two groups share an Id, the later one replaces the earlier here, and
                        // only that later group can be expanded.
                        groupItemByKey[group.Id] = groupItem;

                        foreach (var unit in group.Units)
                        {
                            CheckableTreeItem unitItem;
                            // Example: unit 7 listed in groups A and B creates one item on the
                            // first pass, and the same item is then added as a child of both A and
                            // B.
                            if (!itemByUnitId.TryGetValue(unit.UnitId, out unitItem))
                            {
                                unitItem = new CheckableTreeItem(unit.Name, unit, false)
                                {
                                    IsChecked = false,
                                    IsEnabled = unit.Role >= allowableRoleForSelect
                                };
                                itemByUnitId.Add(unit.UnitId, unitItem);
                            }
                            groupItem.Items.Add(unitItem);
                        }

                        rootItems.Add(groupItem);
                    }

                    // Selected ids with no matching unit in the tree are ignored.
                    foreach (var selectedUnitId in selection ?? new int[0])
                    {
                        CheckableTreeItem item;
                        if (itemByUnitId.TryGetValue(selectedUnitId, out item))
                            if (item != null)
                            {
                                item.IsChecked = true;
                            }
                    }

                    foreach (var key in unitGroupIdsToExpand ?? new Guid[0])
                    {
                        CheckableTreeItem item;
                        if (groupItemByKey.TryGetValue(key, out item))
                            if (item != null)
                            {
                                item.IsExpanded = true;
                            }
                    }

                    return rootItems.ToArray();
                }
            }
        }

        public static CheckableTreeItem[] GetSelectedItems(CheckableTreeItem[] units)
        {
            var checkedItems = new Dictionary<object, CheckableTreeItem>();
            foreach (var group in units)
            {
                // Only the direct children of each top-level item are examined.
                foreach (var item in group.Items)
                {
                    // A null IsChecked, the indeterminate state, counts as unchecked.
                    if (item.IsChecked.HasValue)
                        if (item.IsChecked.Value)
                            if (!checkedItems.ContainsKey(item.Data))
                                checkedItems.Add(item.Data, item);
                }
            }
            return checkedItems.Values.ToArray();
        }
    }
}
