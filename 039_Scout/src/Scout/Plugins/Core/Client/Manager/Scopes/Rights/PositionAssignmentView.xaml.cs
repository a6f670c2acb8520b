using System;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Async;
using ScopeAssignmentViews;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Scopes.Rights
{
    /// <summary>
    /// Interaction logic for PositionAssignmentView.xaml
    /// </summary>
    public partial class PositionAssignmentView : UserControl
    {
        /// <summary>
        /// One descriptor instance is kept so the same object added by ShowSelectedScopes can later
        /// be removed by ShowAllScopes.
        /// </summary>
        readonly IFilterDescriptor _showOnlySelectedFilter;

        public PositionAssignmentView()
        {
            // Built before InitializeComponent so it exists before any XAML-wired handler can run.
            // The rows are ScopeAssignmentViewModel's SharedScopeTreeItemViewModel, whose mark is IsShared.
            _showOnlySelectedFilter = new FilterDescriptor("IsShared", FilterOperator.IsEqualTo, true);

            InitializeComponent();

            // Expand the whole tree whenever the view model requests it.
            DataContextChanged += (sender, args) =>
                {
                    var oldAssignmentViewModel = args.OldValue as ScopeAssignmentViewModel;
                    var newAssignmentViewModel = args.NewValue as ScopeAssignmentViewModel;

                    // Unsubscribing from the previous view model keeps it from holding this view
                    // alive and from triggering expansions here.
                    if (oldAssignmentViewModel != null)
                    {
                        oldAssignmentViewModel.StateChanged -= RequestFullTreeExpand;
                    }
                    if (newAssignmentViewModel != null)
                    {
                        newAssignmentViewModel.StateChanged += RequestFullTreeExpand;
                    }
                };
        }

        private void RequestFullTreeExpand(object sender, EventArgs e)
        {
            // When loading occurs off the UI thread this event is raised from a different thread.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                // The queued work may run after the template or view is gone, so the tree can be
                // null by then.
                if (TreeListView == null) return;
                // Clearing the selection first means no stale row stays selected after the tree is
                // rebuilt and expanded.
                TreeListView.SelectedItem = null;
                TreeListView.ExpandAllHierarchyItems();
            });
        }

        internal ScopeAssignmentViewModel GetViewModel()
        {
            return DataContext as ScopeAssignmentViewModel;
        }

        internal void SetViewModel(ScopeAssignmentViewModel value)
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
            if (TreeListView != null)
            {
                // The descriptor is added only once, so a single Remove in ShowAllScopes clears it.
                if (!TreeListView.FilterDescriptors.Contains(_showOnlySelectedFilter))
                {
                    TreeListView.FilterDescriptors.Add(_showOnlySelectedFilter);
                }
            }

            DropDownButton.IsOpen = false;
        }

        #endregion
    }
}
