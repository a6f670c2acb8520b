/*
 * A user control that shows scopes in a Telerik tree list and keeps it in step with a
 * ScopeAccessRightAssignmentViewModel set as its DataContext. When the DataContext changes, the
 * control moves its TreeExpandRequested subscription from the old model to the new one. Each
 * request is queued onto the UI thread, clears the selection and expands every hierarchy item. One
 * filter descriptor on IsChecked switches the tree between all rows and checked rows. Opening the
 * context menu selects the clicked row or cancels the menu. Unchecking the last checked
 * administration checkbox is undone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Scopes.Rights
{
    /// <summary>
    /// Interaction logic for ScopeAccessRightAssignmentView.xaml
    /// </summary>
    public partial class ScopeAccessRightAssignmentView : UserControl
    {       
        /// <summary>
        /// Kept as a single instance so that Contains and Remove find the same descriptor object
        /// that Add inserted.
        /// </summary>
        readonly IFilterDescriptor _showOnlySelectedFilter;

        public ScopeAccessRightAssignmentView()
        {
            // Created before InitializeComponent so it exists before any handler can run; it keeps
            // only rows whose IsChecked is true.
            _showOnlySelectedFilter = new FilterDescriptor("IsChecked", FilterOperator.IsEqualTo, true);  

            InitializeComponent();

            // Expand the whole tree whenever the view model requests it.
            DataContextChanged += (sender, args) =>
                {
                    // Either value may be null or of another type, and the as-casts let those
                    // cases skip the matching step.
                    var oldAssignmentViewModel = args.OldValue as ScopeAccessRightAssignmentViewModel;
                    var newAssignmentViewModel = args.NewValue as ScopeAccessRightAssignmentViewModel;

                    if (oldAssignmentViewModel != null)
                    {
                        // Unsubscribing the replaced model stops it from expanding this view after
                        // the DataContext moves on.
                        oldAssignmentViewModel.TreeExpandRequested -= RequestFullTreeExpand;
                    }
                    if (newAssignmentViewModel != null)
                    {
                        newAssignmentViewModel.TreeExpandRequested += RequestFullTreeExpand;
                    }
                };
        }

        private void RequestFullTreeExpand(object sender, EventArgs e)
        {
            // When loading occurs off the UI thread this event is raised from a different thread.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                // Checked inside the queued action because it runs later, after this method has
                // already returned.
                if (TreeListView == null) return;
                TreeListView.SelectedItem = null;
                TreeListView.ExpandAllHierarchyItems();
            });
        }

        internal ScopeAccessRightAssignmentViewModel GetViewModel()
        {
            return DataContext as ScopeAccessRightAssignmentViewModel;
        }

        internal void SetViewModel(ScopeAccessRightAssignmentViewModel value)
        {
            DataContext = value;
        }


        #region Scope Filtering

        private void ShowAllScopes(object sender, EventArgs e)
        {
            if (TreeListView != null)
            {
                TreeListView.FilterDescriptors.Remove(_showOnlySelectedFilter);
            }

            DropDownButton.IsOpen = false;
        }

        private void ShowSelectedScopes(object sender, EventArgs e)
        {
            if (TreeListView != null && !TreeListView.FilterDescriptors.Contains(_showOnlySelectedFilter))
            {
                TreeListView.FilterDescriptors.Add(_showOnlySelectedFilter);
            }

            DropDownButton.IsOpen = false;
        }

        #endregion
       

        #region Scope Context Menu

        /// <summary>
        /// Null when TreeListView is missing or the context menu reports no clicked row.
        /// </summary>
        private GridViewRow GridViewClickedRow => TreeListView == null ? null : RadContextMenu.GetContextMenu(TreeListView).GetClickedElement<GridViewRow>();

        // Triggered when the context menu is opened.
        // This is used to perform a left click on the row the context menu was opened on.
        private void GridViewContextMenu_OnOpened(object sender, RoutedEventArgs e)
        {
            var contextMenu = sender as RadContextMenu;

            if (contextMenu == null || e == null || TreeListView == null) return;

            // With no row under the click, the menu is closed and the event is marked handled, so
            // no menu is shown.
            if (GridViewClickedRow == null)
            {
                contextMenu.IsOpen = false;
                e.Handled = true;
                return;
            }

            // Making the row both selected and current copies the effect of a left click, so menu
            // commands act on that row.
            GridViewClickedRow.IsSelected = GridViewClickedRow.IsCurrent = true;

            var clickedCell = contextMenu.GetClickedElement<GridViewCell>();
            if (clickedCell != null)
                clickedCell.IsCurrent = true;

            // Also points the control's selected item at the row's data item.
            TreeListView.SelectedItem = GridViewClickedRow.DataContext;
        }

        #endregion

        private void Administration_Checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Prevent the last Administration checkbox from being unchecked.

            var administrationCheckbox = sender as CheckBox;
            // Checkboxes bound to any other data context are left alone.
            var filteredAdminScope = administrationCheckbox.DataContext as FilterableCheckOnlySharedScopeViewModel;
            if (filteredAdminScope == null)
            {
                return;
            }

            // The uncheck stands while another scope is still checked. For example, with two
            // checked, unchecking one leaves a count of 1 and returns; unchecking the last leaves
            // 0 and is undone below.
            if (GetViewModel().GetCheckedScopesCount() > 0)
            {
                return;
            }

            // Both the control and its view model are set back to checked so that they agree.
            administrationCheckbox.IsChecked = true;
            filteredAdminScope.IsChecked = true;
        }
    }
}
