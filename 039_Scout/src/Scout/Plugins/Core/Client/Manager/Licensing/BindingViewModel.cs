/*
 * Keeps two checkable trees, AllItems on the left and ResultsItems on the right, and moves checked
 * nodes between them through two commands. The right command walks AllItems and hands each
 * top-level node to MoveRightItems, and the left command walks ResultsItems in the same way with
 * MoveLeftItems. A fully checked node moves whole, unless its Data is a ScopeDto whose CompanyId
 * already has a node on the other side; in that case only its children are appended to that node.
 * A partly checked node gives up only its checked direct children. After either walk, EnableItems
 * clears the checks and re-enables the top-level nodes so the next selection starts fresh.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Plugins.Core.Scopes;
using System.Collections.ObjectModel;
using System.Linq;


namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    /// <summary>
    /// Represents a binding one item to another
    /// </summary>
    public class BindingViewModel : ViewModelBase
    {
        /// <summary>
        /// LeftCommand runs ExecuteLeftBinding and RightCommand runs ExecuteRightBinding. Both are
        /// assigned once, in the constructor.
        /// </summary>
        public DelegateCommand LeftCommand { get; private set; }
        public DelegateCommand RightCommand { get; private set; }

        private ObservableCollection<CheckableTreeItem> _allItems;    /// <summary>
        /// All Items
        /// </summary>
        public ObservableCollection<CheckableTreeItem> AllItems {
            get { return _allItems; }
            // Replacing the whole collection raises PropertyChanged so bound trees pick up the new
            // instance. Changes inside the collection rely on ObservableCollection's own
            // notifications.
            set { _allItems = value; RaisePropertyChanged("AllItems"); }
        }

        private ObservableCollection<CheckableTreeItem> _resultsItems;    /// <summary>
        /// Items to bind
        /// </summary>
        public ObservableCollection<CheckableTreeItem> ResultsItems {
            get { return _resultsItems; }
            set { _resultsItems = value; RaisePropertyChanged("ResultsItems"); }
        }

        /// <summary>
        /// Init a new instance of BindingViewModel
        /// </summary>
        public BindingViewModel()
        {
            // Both lists start empty rather than null, because the move methods index and search
            // them directly.
            AllItems = new ObservableCollection<CheckableTreeItem>();
            ResultsItems = new ObservableCollection<CheckableTreeItem>();

            LeftCommand = new DelegateCommand(ExecuteLeftBinding);
            RightCommand = new DelegateCommand(ExecuteRightBinding);
        }

        /// <summary>
        /// binds all elements to the right, if binded already they stay in right
        /// All items without the current one and check items goes to right
        /// </summary>
        private void ExecuteRightBinding()
        {
            // The walk changes AllItems as it goes: MoveRightItems removes a fully checked node,
            // which shifts the later nodes down one slot.
            int tempCount = AllItems.Count;
            for (int i = 0; i < AllItems.Count; i++)
            {
                MoveRightItems(AllItems[i]);
                // When the count drops, i is stepped back so the node that slid into slot i is
                // still visited. For example, with [A checked, B unchecked], A leaves at i=0 and
                // the count goes from 2 to 1. i becomes -1 and then 0, so B is still processed.
                if (tempCount != AllItems.Count)
                {
                    tempCount = AllItems.Count;
                    i--;
                }
            }
            EnableItems();
        }

        /// <summary>
        /// moves the item to the results and adds the parents to it
        /// </summary>
        /// <param name="item"></param>
        public void MoveRightItems(CheckableTreeItem item)
        {
            // Holds the checked children of a partly checked node. It carries that node's
            // DisplayText and Data so it can stand for the same parent on the right, and only the
            // indeterminate branch uses it.
            CheckableTreeItem _result = new CheckableTreeItem(item.DisplayText, item.Data, false) { IsExpanded = true };
            // IsChecked has three states. True moves the node, null (partly checked) moves only
            // its checked children, and false leaves it in place.
            if (item.IsChecked.HasValue && item.IsChecked==true)
            {
                var scope = item.Data as ScopeDto;
                CheckableTreeItem company;
                if(scope != null)
                {
                     // Looks for a right-side node of the same company. SingleOrDefault expects at
                     // most one such node, and the cast requires every node in ResultsItems to
                     // hold a ScopeDto.
                     company = ResultsItems.SingleOrDefault(s => ((ScopeDto)s.Data).CompanyId == scope.CompanyId);
                
                    if(company != null)
                    {
                        // With a matching company node, the checked node itself is not added; only
                        // its children are appended there, which keeps one node per company.
                        for (int i = 0; i < item.Items.Count; i++)
                        {
                            company.Items.Add(item.Items[i]);
                        }
                    }
                    else
                    {
                        ResultsItems.Add(item);
                        item.IsEnabled = true;
                    }
                }
                else
                {
                    ResultsItems.Add(item);
                    item.IsEnabled = true;
                }
                // The node leaves AllItems in every fully checked case, whether it moved whole or
                // only its children were merged.
                AllItems.Remove(item);
            }
            else if(!item.IsChecked.HasValue)
            {
                // Only direct children whose IsChecked is true move. Children that are themselves
                // partly checked stay, so this goes one level deep.
                for (int i = 0; i < item.Items.Count; i++)
                {
                    if (item.Items[i].IsChecked.HasValue)
                    {
                        if (item.Items[i].IsChecked.Value)
                        {
                            _result.Items.Add(item.Items[i]);
                            // Removing at i shifts the next child into slot i, so i is decremented
                            // to avoid skipping it.
                            item.Items.RemoveAt(i);
                            i--;
                        }
                    }
                }
                // Checked children go into an existing company node on the right when there is one.
                var scope = item.Data as ScopeDto;
                CheckableTreeItem company = scope != null ? ResultsItems.SingleOrDefault(s => ((ScopeDto)s.Data).CompanyId == scope.CompanyId) : null;
                if (company != null)
                {
                    for (int i = 0; i < _result.Items.Count; i++)
                    {
                        company.Items.Add(_result.Items[i]);
                    }
                }
                else
                {
                    // With no matching company, the holder becomes a new right-side parent, and
                    // the original parent stays on the left with its remaining children.
                    ResultsItems.Add(_result);
                }
            }
        }

        /// <summary>
        /// binds all elements to the left, if binded already they stay in left
        /// All items without the current one and checked items goes to left
        /// </summary>
        private void ExecuteLeftBinding()
        {
            // Same walk as ExecuteRightBinding, over ResultsItems. The bound is tempCount, which
            // is refreshed whenever MoveLeftItems removes a node, so it tracks the current count.
            int tempCount = ResultsItems.Count;
            for (int i = 0; i < tempCount; i++)
            {
                MoveLeftItems(ResultsItems[i]);
                if (tempCount != ResultsItems.Count)
                {
                    tempCount = ResultsItems.Count;
                    i--;
                }
            }
            EnableItems();
        }

        /// <summary>
        /// Resets only the top-level nodes of both lists: each becomes enabled and unchecked.
        /// </summary>
        public void EnableItems()
        {
            foreach (var item in AllItems)
            {
                item.IsEnabled = true;
                item.IsChecked = false;
            }
            foreach (var item in ResultsItems)
            {
                item.IsEnabled = true;
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// moves items to the left
        /// </summary>
        /// <param name="item"></param>
        private void MoveLeftItems(CheckableTreeItem item)
        {
            // Mirrors MoveRightItems with AllItems as the target. A checked node goes left whole
            // or merges its children into the left company node, and a partly checked node sends
            // only its checked direct children.
            CheckableTreeItem _result = new CheckableTreeItem(item.DisplayText, item.Data, false) { IsExpanded = true };

            //if node is checked
            if (item.IsChecked.HasValue && item.IsChecked == true)
            {
                var scope = item.Data as ScopeDto;
                CheckableTreeItem company;
                if (scope != null)
                {
                    company = AllItems.SingleOrDefault(s => ((ScopeDto)s.Data).CompanyId == scope.CompanyId);

                    if (company != null)
                    {
                        for (int i = 0; i < item.Items.Count; i++)
                        {
                            company.Items.Add(item.Items[i]);
                        }
                    }
                    else
                    {
                        AllItems.Add(item);
                        item.IsEnabled = true;
                    }
                }
                else
                {
                    AllItems.Add(item);
                    item.IsEnabled = true;
                }
                ResultsItems.Remove(item);
            }
            else if (!item.IsChecked.HasValue)//if node is undefined
            {
                for (int i = 0; i < item.Items.Count; i++)
                {
                    if (item.Items[i].IsChecked.HasValue)
                    {
                        if (item.Items[i].IsChecked.Value)
                        {
                            _result.Items.Add(item.Items[i]);
                            item.Items.RemoveAt(i);
                            i--;
                        }
                    }
                }
                // As in the right move, checked children go back into an existing company node
                // when there is one; otherwise they are added under a new parent node.
                var scope = item.Data as ScopeDto;
                CheckableTreeItem company;
                if (scope != null)
                {
                    // The single-match and ScopeDto cast rules from the right move apply to
                    // AllItems here.
                    company = AllItems.SingleOrDefault(s => ((ScopeDto)s.Data).CompanyId == scope.CompanyId);

                    if (company != null)
                    {
                        for (int i = 0; i < _result.Items.Count; i++)
                        {
                            company.Items.Add(_result.Items[i]);
                        }
                    }
                    else
                    {
                        AllItems.Add(_result);
                    }
                }
                else
                {
                    // A parent whose Data is not a ScopeDto always gets a new left-side node for
                    // its checked children.
                    AllItems.Add(_result);
                }
            }
        }
    }
}
