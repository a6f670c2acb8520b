/*
 * Builds a checkable tree of unit groups and their units, and reads the user's choices back out of
 * it. BuildUnitsTreeWithExpanding makes one node for each non-empty group and one node for each
 * distinct unit id, and shares that unit node among every group that lists the unit. It then
 * checks the unit nodes whose ids are in the selection and expands the group nodes whose ids are
 * listed. GetSelectedItems walks the second level of such a tree and collects the checked unit
 * nodes. GetTargets turns nodes into distinct UnitViewModel values.
 */
namespace Scout.Explorer.Modules.Units.Filtration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Scout.Infrastructure.Client.Controls.CheckableTree;
    using Scout.Plugins.Core.Client.Units;

    public class UnitProfileCheckableTreeHelper
    {
        public static UnitViewModel[] GetTargets(CheckableTreeItem[] selectedTargets)
        {
            if (selectedTargets == null)
            {
                return new UnitViewModel[] { };
            }

            // OfType drops any node whose Data is not a UnitViewModel, such as a group node. A
            // unit node shared by two groups carries the same Data object, so Distinct keeps only
            // one of them.
            var result = selectedTargets.Select(item => item.Data).OfType<UnitViewModel>().Select(unit => unit).Distinct().ToArray();
            return result;
        }

        public static CheckableTreeItem[] BuildUnitsTreeWithExpanding(
            UnitGroupViewModel[] unitGroups, 
            int[] selection, 
            Guid[] unitGroupIdsToExpand,
            Scout.Plugins.Core.Scopes.PositionRole allowableRoleForSelect)
        {
            // These lookups are filled while building the tree, so that selection and expansion
            // can be applied by id once every node exists.
            var unitId2TreeItem = new Dictionary<int, CheckableTreeItem>();
            var unitGroupId2TreeItem = new Dictionary<Guid, CheckableTreeItem>();

            if (unitGroups == null)
            {
                return new CheckableTreeItem[] { };
            }

            if (unitGroups.Length == 0)
            {
                return new CheckableTreeItem[] { };
            }

            var items = new List<CheckableTreeItem>(unitGroups.Length);
            foreach (var unitGroup in unitGroups)
            {
                // Groups that are null or have no units get no node at all, so their ids are never
                // found when expansion is applied.
                if (unitGroup == null || unitGroup.Units == null || unitGroup.Units.Count == 0)
                {
                    continue;
                }

                var unitGroupItem = new CheckableTreeItem(unitGroup.Name, unitGroup, false);
                // If two groups share an Id, the later one replaces the earlier in this lookup, so
                // only that group can be expanded. Both groups still appear in the result.
                unitGroupId2TreeItem[unitGroup.Id] = unitGroupItem;

                foreach (var unit in unitGroup.Units)
                {
                    CheckableTreeItem unitItem;
                    // A unit id already seen in an earlier group reuses that node. For example, if
                    // unit 7 is in groups A and B, both groups hold the same node, and checking it
                    // in one group checks it in the other.
                    if (!unitId2TreeItem.TryGetValue(unit.UnitId, out unitItem))
                    {
                        unitItem = new CheckableTreeItem(
                            unit.Name,
                            unit,
                            false)
                            {
                                IsChecked = false, IsEnabled = unit.Role >= allowableRoleForSelect
                            };

                        unitId2TreeItem.Add(unit.UnitId, unitItem);
                    }

                    unitGroupItem.Items.Add(unitItem);
                }

                items.Add(unitGroupItem);
            }

            // A null selection is treated as empty. Ids with no matching unit node are ignored.
            foreach (var selectedId in selection ?? new int[0])
            {
                CheckableTreeItem selectedItem;
                if (unitId2TreeItem.TryGetValue(selectedId, out selectedItem))
                {
                    if (selectedItem != null)
                    { 
                        selectedItem.IsChecked = true; 
                    }
                }
            }

            foreach (var unitGroupId in unitGroupIdsToExpand ?? new Guid[0])
            {
                CheckableTreeItem unitGroupItem;
                if (unitGroupId2TreeItem.TryGetValue(unitGroupId, out unitGroupItem))
                {
                    if (unitGroupItem != null)
                    {
                        unitGroupItem.IsExpanded = true;
                    }
                }
            }

            return items.ToArray();
        }

        public static CheckableTreeItem[] GetSelectedItems(CheckableTreeItem[] units)
        {
            var result = new Dictionary<object, CheckableTreeItem>();
            // Only the children of the top-level nodes are inspected, so the check state of a
            // group node itself is never read.
            foreach (var unitGroupItem in units)
            {
                foreach (var unitItem in unitGroupItem.Items)
                {
                    // IsChecked is nullable. Null, which is the indeterminate state, and false are
                    // both skipped.
                    if (unitItem.IsChecked != null)
                    {
                        if (unitItem.IsChecked.Value == true)
                        {
                            // Results are keyed by Data, so a unit node reached through several
                            // groups is returned once.
                            if(!result.ContainsKey(unitItem.Data))
                                result.Add(unitItem.Data, unitItem);
                        }
                    }
                }
            }

            return result.Values.ToArray();
        }
    }
}
