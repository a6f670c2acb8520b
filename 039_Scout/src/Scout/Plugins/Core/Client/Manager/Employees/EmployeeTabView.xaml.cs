/*
 * Code-behind for the employee tab. A Telerik tree list of driver groups and drivers is kept in
 * step with an EmployeeTabViewModel read from DataContext. Activating a row runs the model's
 * EditCommand when it can execute. Expanding a group row asks that group to load. When the model
 * raises a change for SelectedDriversGroup, the list scrolls to the selected item, and if that
 * item is a driver its group is expanded first. The view also exposes dialog settings that hide
 * the Scout line.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Manager.Employees;

namespace Scout.Plugins.Core.Client.Manager.Employees
{
    public partial class EmployeeTabView : UserControl, IDialogView
    {
        /// <summary>
        /// Created once in the constructor and returned unchanged by ViewSettings.
        /// </summary>
        private readonly DialogViewSetttings _viewSettings;

        public EmployeeTabView()
        {
            InitializeComponent();
            _treeListView.RowActivated += OnRowActivated;
            _treeListView.RowIsExpandedChanged += OnRowIsExpandedChanged;

            _viewSettings = new DialogViewSetttings {IsScoutLineVisible = false};

            // Subscription to the model follows DataContext changes, so a model set through Model
            // or through a binding is picked up the same way, and the old model is released.
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldModel = e.OldValue as EmployeeTabViewModel;
            if (oldModel != null)
            {
                oldModel.PropertyChanged -= OnViewModelPropertyChanged;
            }
            var newModel = e.NewValue as EmployeeTabViewModel;
            if (newModel != null)
            {
                // Removing before adding keeps a single subscription when the same instance is
                // assigned again, so each property change is handled once.
                newModel.PropertyChanged -= OnViewModelPropertyChanged;
                newModel.PropertyChanged += OnViewModelPropertyChanged;
            }
        }

        private void OnRowActivated(object sender, RowEventArgs e)
        {
            // Activating a row counts as a request to edit; nothing happens without a model or
            // when the command cannot run.
            if (Model != null && Model.EditCommand.CanExecute())
            {
                Model.EditCommand.Execute();
            }
        }

        private void OnRowIsExpandedChanged(object sender, RowEventArgs e)
        {
            var carGroup = (GridViewRow)e.Row;
            if (carGroup == null) return;

            DriversGroupViewModel driverGroup = carGroup.Item as DriversGroupViewModel;
            if (driverGroup == null) return;

            // Only expansion triggers loading, and collapsing does nothing here. Load is called
            // with two null arguments each time the group opens.
            if (carGroup.IsExpanded)
            {
                driverGroup.Load(null, null);
            }
        }

        internal EmployeeTabViewModel Model
        {
            get { return DataContext as EmployeeTabViewModel; }
            set { DataContext = value; }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the SelectedDriversGroup notification drives scrolling; the item to show is
            // read from SelectedItem.
            if (e.PropertyName != "SelectedDriversGroup")
            {
                return;
            }
            if (Model.SelectedItem == null)
            {
                return;
            }
            if (Model.SelectedItem is DriversGroupViewModel)
            {
                _treeListView.ScrollIntoView(Model.SelectedItem);
            }
            if (Model.SelectedItem is DriverViewModel)
            {
                var driversGroup = (Model.SelectedItem as DriverViewModel).DriversGroup;
                if (driversGroup == null)
                {
                    return;
                }
                // A driver row lives inside its group, so the group is expanded before
                // ScrollIntoView. A driver with no group is not scrolled to.
                _treeListView.ExpandHierarchyItem(driversGroup);
                _treeListView.ScrollIntoView(Model.SelectedItem);
            }
        }

        public DialogViewSetttings ViewSettings
        {
            get { return _viewSettings; }
        }
    }
}
