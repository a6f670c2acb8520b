/*
 * Backs a wizard page with two checkable trees: units grouped under scopes start in AllItems,
 * RightCommand moves checked nodes to ResultsItems, and LeftCommand moves them back. A move first
 * scans the source tree and keeps the result in _tempParentItems. The scan detaches fully checked
 * nodes and builds unchecked copies of partially checked scopes. The result is then placed into an
 * empty target or merged into target scope roots with the same ScopeId, and both trees are
 * unchecked and expanded. OnInit preloads the units in the context's AddedUnitsIds, and
 * ApplyPageChanges writes the unit ids under ResultsItems back to the context.
 */
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Scout.Plugins.Core.Client.Manager.Employees.DriverBindingWizard
{
  public class EmployeeBindingPageViewModel : WizardPageViewModelBase
  {
    private readonly EmployeeBindingWizardContext m_context;
    private ObservableCollection<CheckableTreeItem> _AllItems;
    private ObservableCollection<CheckableTreeItem> _ResultsItems;
    /// <summary>
    /// Holds the last scan result between ScanCheckboxesAndTransfer and TransferCheckboxes.
    /// </summary>
    private List<CheckableTreeItem> _tempParentItems;

    public DelegateCommand LeftCommand { get; private set; }
    public DelegateCommand RightCommand { get; private set; }
    public ObservableCollection<CheckableTreeItem> AllItems
    {
      get => _AllItems;
      set
      {
        _AllItems = value;
        RaisePropertyChanged(nameof(AllItems));
      }
    }
    public ObservableCollection<CheckableTreeItem> ResultsItems
    {
      get => _ResultsItems;
      set
      {
        _ResultsItems = value;
        RaisePropertyChanged(nameof(ResultsItems));
      }
    }

    public EmployeeBindingPageViewModel(EmployeeBindingWizardContext context)
    {
      _tempParentItems = new List<CheckableTreeItem>();
      m_context = context;
      LeftCommand = new DelegateCommand(LeftEvent);
      RightCommand = new DelegateCommand(RightEvent);
      ResultsItems = new ObservableCollection<CheckableTreeItem>();
    }

    public override void OnInit()
    {
      // Copies the context's root items into a new collection, then moves units listed in
      // AddedUnitsIds to the results tree.
      AllItems = new ObservableCollection<CheckableTreeItem>(m_context.AllItems);
      TreeViewInit();
    }

    public override bool ApplyPageChanges()
    {
      // Always accepts the page after storing the unit ids.
      m_context.SelectedUnitsIds = GetCheckedNodes();
      return true;
    }
    private int[] GetCheckedNodes()
    {
      List<CheckableTreeItem> checkedItems = new List<CheckableTreeItem>();
      if (ResultsItems.Count > 0)
        GetCheckedNodesUnitCheckableTreeItems(ResultsItems.First(), checkedItems);
      // Takes every unit node under the first results root, checked or not; Distinct drops
      // repeats, so nodes with UnitIds {5, 7, 5} give [5, 7].
      return checkedItems.Select(x => ((UnitScopesPreviewDto)x.Data).UnitId).Distinct().ToArray();
    }
    private void RightEvent()
    {
      _tempParentItems = ScanCheckboxesAndTransfer(AllItems);
      TransferCheckboxes(ResultsItems);
      // Checks are reset only after the transfer, because the scan reads them.
      SetDefaultTreeIsChecked(AllItems);
      SetDefaultTreeIsChecked(ResultsItems);
    }
    private void TreeViewInit()
    {
      List<CheckableTreeItem> checkedItems = new List<CheckableTreeItem>();
      if (AllItems.Count > 0)
        GetCheckedNodesUnitCheckableTreeItems(AllItems.First(), checkedItems);
      // The unit list is gathered before any move, so moving nodes does not disturb this loop.
      // RightEvent clears all checks afterwards, so each matching unit is checked and moved on its
      // own; with AddedUnitsIds {5, 7}, RightEvent runs twice.
      foreach (var item in checkedItems)
      {
        if (m_context.AddedUnitsIds.Contains(((UnitScopesPreviewDto)item.Data).UnitId))
        {
          item.IsChecked = true;
          RightEvent();
        }
      }
      return;
    }
    private void GetCheckedNodesUnitCheckableTreeItems(CheckableTreeItem parent, List<CheckableTreeItem> result)
    {
      // Recursion only descends through ScopeDto children, while UnitScopesPreviewDto children are
      // collected at every level.
      var childItems = parent.Items.Where(x => x.Data is UnitScopesPreviewDto);
      var childScopes = parent.Items.Where(x => x.Data is ScopeDto);

      result.AddRange(childItems);
      foreach (var item in childScopes)
        GetCheckedNodesUnitCheckableTreeItems(item, result);

    }
    private void SetDefaultTreeIsChecked(IEnumerable<CheckableTreeItem> items)
    {
      foreach (var item in items)
      {
        item.IsChecked = false;
        item.IsExpanded = true;
        if (item.Items.Count > 0)
          SetDefaultTreeIsChecked(item.Items);
      }
    }
    private void LeftEvent()
    {
      _tempParentItems = ScanCheckboxesAndTransfer(ResultsItems);
      TransferCheckboxes(AllItems);
      SetDefaultTreeIsChecked(ResultsItems);
      SetDefaultTreeIsChecked(AllItems);
    }
    private void TransferCheckboxes(ObservableCollection<CheckableTreeItem> target)
    {
      // An empty target receives only the first scanned root. Otherwise each scanned scope root is
      // merged into the target root with the same ScopeId, and a scanned root with no match is not
      // placed.
      if (target.Count != 0)
        foreach (var item in _tempParentItems)
        {
          if (item.Data is ScopeDto)
          {
            var existingRoot = target.SingleOrDefault(s => ((ScopeDto)s.Data).ScopeId == ((ScopeDto)item.Data).ScopeId);
            if (existingRoot != null)
              ScopeToScopeCheckBoxesTransferrer(item, existingRoot);
          }
        }
      else
      {
        if (_tempParentItems.Count > 0)
        {
          target.Clear();
          target.Add(_tempParentItems[0]);
        }
      }
    }
    private CheckableTreeItem CheckIfScopeExists(CheckableTreeItem item, CheckableTreeItem parent)
    {
      // Returns the direct child of parent whose ScopeId equals item's, or null when item is not a
      // scope or no child matches.
      for (int n = 0; n < parent.Items.Count; n++)
      {
        if (parent.Items[n].Data is ScopeDto && (item.Data is ScopeDto))
        {
          if (((ScopeDto)parent.Items[n].Data).ScopeId == ((ScopeDto)item.Data).ScopeId)
          {
            return parent.Items[n];
          }
        }
      }
      return null;
    }
    private void ScopeToScopeCheckBoxesTransferrer(CheckableTreeItem x, CheckableTreeItem y)
    {
      // Merges x's children into y. Every branch of the inner loop breaks on its first pass, so
      // only y's first child selects the case; when y has no children, the block after the inner
      // loop runs instead.
      for (int i = 0; i < x.Items.Count; i++)
      {
        for (int j = 0; j < y.Items.Count; j++)
        {
          var dataX = x.Items[i].Data as ScopeDto;
          var dataY = y.Items[j].Data as ScopeDto;
          var dataX2 = x.Items[i].Data as UnitScopesPreviewDto;
          if (dataX != null && dataY != null)
          {
            // A matching scope under y is merged into recursively; otherwise an unchecked,
            // expanded copy is added to y and filled.
            var existingScope = CheckIfScopeExists(x.Items[i], y);
            if (existingScope != null)
            {
              ScopeToScopeCheckBoxesTransferrer(x.Items[i], existingScope);
              break;
            }

            var item = new CheckableTreeItem(x.Items[i].DisplayText, x.Items[i].Data, false) { IsExpanded = true };

            y.Items.Add(item);
            ScopeToScopeCheckBoxesTransferrer(x.Items[i], item);
            break;
          }
          else if (dataX != null)
          {
            // y's first child is not a scope: merge into every child of y with the same ScopeId,
            // or add x's scope node itself when none matches.
            bool ok = false;
            foreach (var item in y.Items)
            {
              if ((item.Data is ScopeDto) && (((ScopeDto)x.Items[i].Data).ScopeId == ((ScopeDto)item.Data).ScopeId))
              {
                ok = true;
                ScopeToScopeCheckBoxesTransferrer(x.Items[i], item);
              }
            }
            if (ok)
              break;
            y.Items.Add(x.Items[i]);
            break;
          }
          else if (dataX2 != null)
          {
            // Unit nodes are added as the same object, not copied.
            y.Items.Add(x.Items[i]);
            break;
          }
          else { break; }
        }
        // Runs only when y was empty, since the inner loop then did nothing.
        if (x.Items[i].Data is UnitScopesPreviewDto && y.Items.Count == 0)
        {
          y.Items.Add(x.Items[i]);
        }
        else if (x.Items[i].Data is ScopeDto && y.Items.Count == 0)
        {
          var item = new CheckableTreeItem(x.Items[i].DisplayText, x.Items[i].Data, false) { IsExpanded = true };

          y.Items.Add(item);
          ScopeToScopeCheckBoxesTransferrer(x.Items[i], item);
        }
      }
    }
    private List<CheckableTreeItem> ScanCheckboxesAndTransfer(ObservableCollection<CheckableTreeItem> source)
    {
      List<CheckableTreeItem> result = new List<CheckableTreeItem>();
      for (int i = 0; i < source.Count; i++)
      {
        // Fully checked nodes are detached whole; a partially checked node (IsChecked null) stays
        // and gets an unchecked copy that collects its checked descendants; unchecked nodes are
        // skipped.
        if ((source[i].IsChecked != null) && ((bool)(source[i].IsChecked)))
        {
          result.Add(source[i]);
          source.RemoveAt(i);
          // Steps back so the element shifted into slot i is still examined: for [A checked, B],
          // removing A moves B to index 0.
          i--;
        }
        else if (source[i].IsChecked == null)
        {
          var item = new CheckableTreeItem(source[i].DisplayText, source[i].Data, false);
          result.Add(item);
          ScopeToScopeCheckBoxesScanner(item, source[i]);
        }
      }
      return result;
    }
    private void ScopeToScopeCheckBoxesScanner(CheckableTreeItem x, CheckableTreeItem y)
    {
      // Applies the same rule one level down: checked children move from y into x, and
      // indeterminate ones get a copy in x and are scanned recursively.
      for (int i = 0; i < y.Items.Count; i++)
      {
        if ((y.Items[i].IsChecked != null) && ((bool)(y.Items[i].IsChecked)))
        {
          x.Items.Add(y.Items[i]);
          y.Items.RemoveAt(i);
          i--;
        }
        else if (y.Items[i].IsChecked == null)
        {
          var item = new CheckableTreeItem(y.Items[i].DisplayText, y.Items[i].Data, false);
          x.Items.Add(item);
          ScopeToScopeCheckBoxesScanner(item, y.Items[i]);
        }
      }
    }

  }
}
