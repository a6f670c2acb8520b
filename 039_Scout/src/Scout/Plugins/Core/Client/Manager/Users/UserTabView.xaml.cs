/*
 * Code-behind for the users tab that links a Telerik tree list view to the UserTabViewModel held
 * in DataContext. Events flow from the grid to the model: the selection is copied into
 * SelectedItems, activating a row runs EditCommand, and a right click selects a user and opens the
 * context menu. Changes flow back from the model through PropertyChanged, where one property name
 * rebuilds the full-text filter. The model is read from DataContext each time it is needed, so
 * handlers check it for null, and the PropertyChanged subscription follows DataContext changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Users
{
    /// <summary>
    ///     Interaction logic for UserTabView.xaml
    /// </summary>
    public partial class UserTabView : UserControl
    {
        /// <summary>
        /// Внутренняя коллекция для хранения фильтра по полнотекстовому поиску
        /// </summary>
        private readonly List<IFilterDescriptor> _fullTextFilters;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserTabView()
        {
            // InitializeComponent must run first, because treeListView is only set after the XAML
            // loads and the handlers below attach to it.
            InitializeComponent();
            treeListView.RowActivated += OnRowActivated;
            treeListView.DataLoaded += OnDataLoaded;
            _fullTextFilters = new List<IFilterDescriptor>();
            DataContextChanged += OnDataContextChanged;
            treeListView.SelectionChanged += OnSelectionChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (Model != null)
            {
                // Copies the whole selection on every change and keeps only UserViewModel items.
                // The new array replaces the model's previous SelectedItems.
                Model.SelectedItems = treeListView.SelectedItems.OfType<UserViewModel>().ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDataLoaded(object sender, System.EventArgs e)
        {
            // After data loads, if the grid's selected item differs from the model's SelectedItem
            // (for example, when there is no model), the grid's selection is cleared.
            if (Model?.SelectedItem != treeListView?.SelectedItem && treeListView != null)
            {
                treeListView.SelectedItem = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldModel = e.OldValue as UserTabViewModel;
            if (oldModel != null)
            {
                // Detaching from the old model stops its property changes from reaching this view.
                oldModel.PropertyChanged -= OnModelPropertyChanged;
            }
            var newModel = e.NewValue as UserTabViewModel;
            if (newModel != null)
            {
                // Removing before adding keeps at most one subscription, even when the same model
                // is set again.
                newModel.PropertyChanged -= OnModelPropertyChanged;
                newModel.PropertyChanged += OnModelPropertyChanged;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRowActivated(object sender, RowEventArgs e)
        {
            // Activating a row edits only when the command allows it, so activation does nothing
            // when no item can be edited.
            if (Model != null && Model.EditCommand.CanExecute())
            {
                Model.EditCommand.Execute();
            }
        }

        /// <summary>
        /// Get или set model
        /// </summary>
        internal UserTabViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as UserTabViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the property name taken from the string table triggers a filter rebuild. Every
            // other property change is ignored.
            if (e.PropertyName == StringTable.StringLookup.GetResourceString(6798))
            {
                ApplyFullSearchFilter();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only right-button presses are handled. Other buttons pass through untouched.
            if (e.RightButton != MouseButtonState.Pressed)
            {
                return;
            }
            var element = e.OriginalSource as FrameworkElement;
            if (element == null)
            {
                return;
            }
            // The element under the pointer takes the row item as its DataContext. Clicks outside
            // a user row return here.
            var user = element.DataContext as UserViewModel;
            if (user == null)
            {
                return;
            }
            if (Model == null)
            {
                return;
            }
            // The right-clicked user is selected first, so the context menu commands act on that
            // row. The menu is then anchored at the clicked element.
            Model.SelectedItem = user;
            contextMenu.PlacementTarget = element;
            contextMenu.IsOpen = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyFullSearchFilter()
        {
            string searchText = Model.FullTextSearch;
            // A null search text leaves the current grid filters as they are.
            if (treeListView == null || searchText == null)
            {
                return;
            }
            _fullTextFilters.Clear();
            // An empty search text leaves the list empty. Otherwise, four columns each get a
            // Contains filter on the same text.
            if (!string.IsNullOrEmpty(searchText))
            {
                _fullTextFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(6114), FilterOperator.Contains, searchText));
                _fullTextFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(6048), FilterOperator.Contains, searchText));
                _fullTextFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(6830), FilterOperator.Contains, searchText));
                _fullTextFilters.Add(new FilterDescriptor(StringTable.StringLookup.GetResourceString(6088), FilterOperator.Contains, searchText));
            }
            treeListView.FilterDescriptors.Clear();
            var anyColumnFilter = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.Or };
            anyColumnFilter.FilterDescriptors.AddRange(_fullTextFilters);
            // The filter tree is an And root holding one Or group of column filters. For the text
            // "ann", a row passes if any one of the four columns contains "ann".
            var rootFilter = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.And };
            rootFilter.FilterDescriptors.Add(anyColumnFilter);
            treeListView.FilterDescriptors.Add(rootFilter);
        }
    }
}
