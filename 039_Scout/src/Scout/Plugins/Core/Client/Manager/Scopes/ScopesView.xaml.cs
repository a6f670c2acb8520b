/*
 * Code-behind for a Telerik tree list of company items (scopes and positions), kept in step with a
 * ScopesViewModel held as its DataContext. Each DataContext change moves the view's handlers for
 * PropertyChanged, FindSearchingItem and ResetFilter from the old model to the new one. Through
 * these handlers, a new SelectedItem expands its chain of parent scopes, a search hit is scrolled
 * into view, and a reset clears the grid filters. F3 or Enter runs FindNextCommand and sets a flag
 * that returns focus to the search box once it is enabled again. The filter buttons add or remove
 * a ParentId filter, then collapse the tree and expand the root if only one top-level row remains.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Scout.Infrastructure.Logging;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using Key = System.Windows.Input.Key;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    /// <summary>
    /// Interaction logic for ScopesView.xaml
    /// </summary>
    public partial class ScopesView
    {
        /// <summary>
        /// One shared instance, so ShowAllScopes can remove the very object ShowOnlyFoundedScopes
        /// added; it keeps rows whose ParentId is greater than 0.
        /// </summary>
        private readonly IFilterDescriptor _showAllScopesFilter = new FilterDescriptor("ParentId", Telerik.Windows.Data.FilterOperator.IsGreaterThan, 0);
        /// <summary>
        /// Set by F3 or Enter in the key handler, cleared by any other key or once focus has been
        /// restored.
        /// </summary>
        private bool _shouldFocusSearchTextBox;
        
        /// <summary>
        /// Overriding DataContext metadata for this type gives a static callback on each
        /// DataContext change, which is where model events are rewired.
        /// </summary>
        static ScopesView()
        {
            var metadata = new FrameworkPropertyMetadata(
                defaultValue: null,
                propertyChangedCallback: DataContextPropertyChangedCallback);
            DataContextProperty.OverrideMetadata(typeof(ScopesView), metadata);
        }

        private static void DataContextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (ScopesView)d;
            // Values that are not a ScopesViewModel arrive as null, so they are neither
            // unsubscribed nor subscribed.
            OnDataContextPropertyChaged(
                e.OldValue as ScopesViewModel,
                e.NewValue as ScopesViewModel,
                view);
        }

        public ScopesView()
        {
            InitializeComponent();
            treeListView.DataLoadMode = DataLoadMode.Synchronous;
            treeListView.RowActivated += TreeListView_RowActivated;
              
        }

        private void TreeListView_RowActivated(object sender, RowEventArgs e)
        {
            if (Model != null && Model.EditCommand.CanExecute())
            {
                Model.EditCommand.Execute();
            }
        }

        /// <summary>
        /// Reads and writes DataContext directly; any other DataContext type reads as null.
        /// </summary>
        internal ScopesViewModel Model
        {
            get { return GetValue(DataContextProperty) as ScopesViewModel; }
            set { SetValue(DataContextProperty, value); }
        }

        private static void OnDataContextPropertyChaged(ScopesViewModel oldValue, ScopesViewModel newValue, ScopesView sender)
        {
            if (sender == null)
            {
                return;
            }
            
            if (oldValue != null)
            {
                // Detach from the previous model so it no longer drives this view.
                oldValue.PropertyChanged -= sender.OnSelectedItemPropertyChaged;
                oldValue.FindSearchingItem -= sender.ScrollSelectedItemIntoView;
                oldValue.ResetFilter -= sender.ResetFilter;
            }

            if (newValue != null)
            {
                // Removing before adding leaves exactly one handler of each kind on the new model,
                // even if it was already subscribed.
                newValue.PropertyChanged -= sender.OnSelectedItemPropertyChaged;
                newValue.PropertyChanged += sender.OnSelectedItemPropertyChaged;
                newValue.FindSearchingItem -= sender.ScrollSelectedItemIntoView;
                newValue.FindSearchingItem += sender.ScrollSelectedItemIntoView;
                newValue.ResetFilter -= sender.ResetFilter;
                newValue.ResetFilter += sender.ResetFilter;
            }
        }

        private void ScrollSelectedItemIntoView(CompanyItemViewModel item)
        {
            treeListView.ScrollIntoView(item);
        }

        private void OnSelectedItemPropertyChaged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedItem changes matter here; all other model notifications are ignored.
            if (e.PropertyName != "SelectedItem")
            {
                return;
            }

            CompanyItemViewModel selectedItem = Model.SelectedItem;

            if (selectedItem == null)
            {
                return;
            }

            ExpandSelectedItemParents(selectedItem);
        }

        private void ExpandSelectedItemParents(CompanyItemViewModel item)
        {
            if (item == null)
            {
                return;
            }

            // A top-level item has no parent to open, so it is looked up again in the model as a
            // position or a scope, and that instance is expanded.
            if (!item.ParentId.HasValue)
            {
                CompanyItemViewModel selectedItem = item.IsPosition ? Model.FindPositionById(item.Id) : Model.FindScopeById(item.Id);

                if (selectedItem != null)
                {
                    treeListView.ExpandHierarchyItem(selectedItem);
                }

                return;
            }

            // Walk upward, expanding each ancestor scope and moving to its ParentId until
            // FindScopeById returns null. For example, ParentId 5 with scope 5 under scope 2,
            // which has no parent, expands 5, then 2, then looks up -1.
            int? parentId = item.ParentId;
            int id = parentId.Value;
            var parentScope = Model.FindScopeById(id);
            var safeCount = 0;

            while (parentScope != null)
            {
                safeCount++;

                // Guards against a parent cycle: after a million steps the walk logs an error and
                // stops.
                if (safeCount > 1000000)
                {
                    LogManager.ExceptionLog.Error("ExpandSelectedItemParents cicled infinately. Breaking cicle");
                    return;
                }

                treeListView.ExpandHierarchyItem(parentScope);
                parentId = parentScope.ParentId;
                id = parentId.HasValue ? parentId.GetValueOrDefault() : -1;
                parentScope = Model.FindScopeById(id);
            }
        }

        private void treeListView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a right-click selects the item under the pointer and opens the context menu on
            // it.
            if (e.RightButton != MouseButtonState.Pressed)
            {
                return;
            }

            // OriginalSource is the element actually hit; its DataContext is the row's item.
            var src = e.OriginalSource as FrameworkElement;

            if (src == null)
            {
                return;
            }

            var item = src.DataContext as CompanyItemViewModel;

            if (item == null)
            {
                return;
            }

            if (Model == null)
            {
                return;
            }

            Model.SelectedItem = item;

            // Closing first, then resetting the placement target and reopening, moves an already
            // open menu to the clicked element.
            contextMenu.IsOpen = false;
            contextMenu.PlacementTarget = src;
            contextMenu.IsOpen = true;
        }

        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 and Return both run FindNextCommand without a CanExecute check and request focus
            // back on the search box.
            if (e.Key == Key.F3 || e.Key == Key.Return)
            {
                Model.FindNextCommand.Execute();
                _shouldFocusSearchTextBox = true;
            }
            else
            {
                _shouldFocusSearchTextBox = false;
            }
        }
        
        private void treeListView_KeyDown(object sender, KeyEventArgs e)
        {
            // keybind F3 / Enter for find next row
            SearchTextBox_KeyDown(sender, e);
        }

        private void SearchTextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This handler runs on both enabling and disabling; focus is restored only when a
            // request is pending and the box is now enabled.
            var isEnabled = SearchTextBox.IsEnabled;

            if (_shouldFocusSearchTextBox && isEnabled)
            {
                // Focus is queued on the dispatcher rather than set inside the property-change
                // callback.
                Dispatcher.BeginInvoke((System.Action) delegate
                {
                    SearchTextBox.Focus();
                    _shouldFocusSearchTextBox = false;
                });
            }
        }

        private void ShowAllScopes(object sender, RoutedEventArgs e)
        {
            if (treeListView != null)
            {
                // Removing the ParentId filter shows every row; if exactly one top-level item
                // remains after the collapse, it is expanded.
                treeListView.FilterDescriptors.Remove(_showAllScopesFilter);
                if (treeListView.Items != null && treeListView.Items.Count > 0)
                {
                    treeListView.CollapseAllHierarchyItems();
                    if (treeListView.Items.Count == 1)
                    {
                        treeListView.ExpandHierarchyItem(treeListView.Items[0]);
                    }
                }
            }
        }

        private void ShowOnlyFoundedScopes(object sender, RoutedEventArgs e)
        {
            if (treeListView != null)
            {
                // Adding the filter keeps only rows whose ParentId is greater than 0, followed by
                // the same collapse and single-root expand.
                treeListView.FilterDescriptors.Add(_showAllScopesFilter);
                if (treeListView.Items != null && treeListView.Items.Count > 0)
                {
                    treeListView.CollapseAllHierarchyItems();
                    if (treeListView.Items.Count == 1)
                    {
                        treeListView.ExpandHierarchyItem(treeListView.Items[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the model's ResetFilter event and does nothing unless the model is in filter
        /// mode.
        /// </summary>
        private void ResetFilter()
        {
            var model = DataContext as ScopesViewModel;

            if (model == null)
            {
                return;
            }

            if (!model.IsFilterMode)
            {
                return;
            }

            if (treeListView == null)
            {
                return;
            }

            // Reset clears every filter descriptor, including the shared ParentId filter, before
            // the usual collapse and single-root expand.
            treeListView.FilterDescriptors.Reset();
            if (treeListView.Items != null && treeListView.Items.Count > 0)
            {
                treeListView.CollapseAllHierarchyItems();
                if (treeListView.Items.Count == 1)
                {
                    treeListView.ExpandHierarchyItem(treeListView.Items[0]);
                }
            }
        }
    }
}
