/*
 * Code-behind for an administrators grid that keeps a Telerik grid view in step with its view
 * model. Assigning Model moves the property-change and grid selection-change handlers to the new
 * view model. Activating a row runs the edit command, and right-clicking a user row selects it and
 * opens the context menu. Search-text changes rebuild the grid filter, and IsSelected changes
 * rebuild the grid selection from the model's selected users.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using UserControl = System.Windows.Controls.UserControl;

namespace Scout.Plugins.Core.Client.Manager.Administrators
{
    /// <summary>
    ///   Interaction logic for AdministratorsView.xaml
    /// </summary>
    public partial class AdministratorsView
    {
        /// <summary>
        /// Reused list of per-field filters, cleared and refilled on each search change.
        /// </summary>
        private readonly List<IFilterDescriptor> _filterDescriptors;
        /// <summary>
        /// Set while the grid selection is being rebuilt, so IsSelected notifications raised during
        /// the rebuild return early.
        /// </summary>
        private bool _isSelecting;

        public AdministratorsView()
        {
            InitializeComponent();
            gridView.RowActivated += OnRowActivated;
            _filterDescriptors = new List<IFilterDescriptor>();
        }

        internal AdministratorsViewModel Model
        {
            get { return this.DataContext as AdministratorsViewModel; }

            set
            {
                // Unhook the previous model first so it no longer drives this view after
                // DataContext is replaced.
                if (Model != null)
                {
                    Model.PropertyChanged -= Model_OnPropertyChanged;
                    gridView.SelectionChanged -= Model.OnSelectionChanged;
                }

                this.DataContext = value;

                if (Model != null)
                {
                    // Removing before adding leaves exactly one subscription for each handler.
                    Model.PropertyChanged -= Model_OnPropertyChanged;
                    Model.PropertyChanged += Model_OnPropertyChanged;

                    gridView.SelectionChanged -= Model.OnSelectionChanged;
                    gridView.SelectionChanged += Model.OnSelectionChanged;
                }
            }
        }

        private void OnRowActivated(object s, RowEventArgs e)
        {
            if (Model == null) return;
            // Checking CanExecute first makes activation do nothing when editing is not allowed.
            if (!Model.EditUserCommand.CanExecute(this)) return;
            Model.EditUserCommand.Execute(this);
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton != MouseButtonState.Pressed) return;
            var eventElement = e.OriginalSource as FrameworkElement;
            if (eventElement == null) return;
            var userViewModel = eventElement.DataContext as UserViewModel;
            if (userViewModel == null) return;
            if (Model == null) return;
            // A right-click on an already selected user keeps the current multi-selection;
            // otherwise the selection is reset to just the clicked user, so the menu acts on that
            // row.
            if (!userViewModel.IsSelected)
            {
                Model.ResetSelection();
                userViewModel.IsSelected = true;
            }
            contextMenu.PlacementTarget = eventElement;
            contextMenu.IsOpen = true;
        }

        ///<summary>
        /// Handle changed model property (search / selection change)
        ///</summary>
        private void Model_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FullSearchText")
            {
                // Update search
                PrepareGridFilter();
            }
            else if (e.PropertyName == "IsSelected")
            {
                // Propagate selected users
                if (_isSelecting)
                    return;
                // The flag stays set while the grid is cleared and reselected, so notifications
                // raised in between do not re-enter this branch.
                _isSelecting = true;
                List<UserViewModel> selectedUsers = Model.GetSelectedUsers();
                gridView.UnselectAll();
                gridView.Select(selectedUsers);
                _isSelecting = false;
            }
        }

        /// <summary>
        /// Prepare the filter descriptors form the search string
        /// </summary>
        private void PrepareGridFilter()
        {
            var searchString = Model.FullSearchText;
            // A null search text leaves the existing filter untouched, while an empty string
            // clears it.
            if (gridView == null || searchString == null) return;

            _filterDescriptors.Clear();
            if (!string.IsNullOrEmpty(searchString))
            {
                _filterDescriptors.Add(new FilterDescriptor("Nome", FilterOperator.Contains, searchString));
                _filterDescriptors.Add(new FilterDescriptor("UserName", FilterOperator.Contains, searchString));
            }
            gridView.FilterDescriptors.Clear();
            // For search "ann" this builds an AND group holding (Nome contains "ann" OR UserName
            // contains "ann"); for an empty search both groups are empty.
            CompositeFilterDescriptor compositeOr = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.Or };
            compositeOr.FilterDescriptors.AddRange(_filterDescriptors);
            CompositeFilterDescriptor compositeAnd = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.And };
            compositeAnd.FilterDescriptors.Add(compositeOr);
            gridView.FilterDescriptors.Add(compositeAnd);
        }
    }
}
