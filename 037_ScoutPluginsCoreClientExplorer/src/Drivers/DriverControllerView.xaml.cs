/*
 * Code-behind for the driver tree list. It wires drag and drop so a driver row can move to another
 * group, filters rows by the search box text, runs the edit command on a label double-click, and
 * shows a row context menu for check-in and edit. The drag handlers only ask group view models for
 * permission and hand the actual move to DriverControllerViewModel.ChangeDriverGroup. The menu
 * items are built when a view model is assigned through Model and are reused every time the menu
 * opens.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Explorer.Properties;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeListView;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    /// <summary>
    /// View for controlling drivers, checkin and offload
    /// </summary>
    public partial class DriverControllerView : UserControl
    {
        private ObservableCollection<RadMenuItem> _rowContextMenuItems;

        /// <summary>
        /// Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriverControllerView()
        {
            InitializeComponent();

            // The final true argument makes these handlers run even for events that other elements
            // have already marked handled, so the tree's own handling cannot suppress them.
            TreeListView.AddHandler(RadDragAndDropManager.DragQueryEvent, new EventHandler<DragDropQueryEventArgs>(TreeViewOnDragQuery), true);
            TreeListView.AddHandler(RadDragAndDropManager.DropQueryEvent, new EventHandler<DragDropQueryEventArgs>(TreeViewOnDropQuery), true);
            TreeListView.AddHandler(RadDragAndDropManager.DropInfoEvent, new EventHandler<DragDropEventArgs>(TreeViewOnDropInfo), true);

            // One context menu instance is attached to the whole tree; its Opened handler works
            // out which row was clicked and fills in the items.
            RadContextMenu radContextMenu = new RadContextMenu();
            radContextMenu.Opened += RadContextMenuOpened;
            RadContextMenu.SetContextMenu(TreeListView, radContextMenu);
        }

        /// <summary>
        /// Gets or sets the data context
        /// </summary>
        public DriverControllerViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as DriverControllerViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                DataContext = value;
                // Menu items are built only when a non-null view model is assigned through this
                // setter, because their commands come from that model.
                if (value != null)
                {
                    InitializeRowContextMenuItems();
                }
            }
        }



        #region Drag&Drop

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TreeViewOnDragQuery(object sender, DragDropQueryEventArgs e)
        {
            // The default is false, so every early return below refuses the drag.
            e.QueryResult = false;
            IList draggedItems = e.Options.Payload as IList;
            if (draggedItems == null || draggedItems.Count <= 0)
            {
                return;
            }

            // Only the first dragged item is checked, even when the payload holds several.
            DriverTreeItemViewModel dragDriverTreeItemViewModel = draggedItems[0] as DriverTreeItemViewModel;

            if (dragDriverTreeItemViewModel == null)
            {
                return;
            }

            DriverViewModel driverViewModel = dragDriverTreeItemViewModel.Driver;
            if (driverViewModel == null || driverViewModel.DriversGroup == null)
            {
                return;
            }
            // A drag may start only when the driver's current group allows deletion, since the
            // move takes the driver out of that group.
            e.QueryResult = driverViewModel.DriversGroup.CanDelete;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TreeViewOnDropQuery(object sender, DragDropQueryEventArgs e)
        {
            // Defaults to false, so any unrecognised payload or target rejects the drop.
            e.QueryResult = false;


            IList draggedItems = e.Options.Payload as IList;
            if (draggedItems == null || draggedItems.Count <= 0)
            {
                return;
            }

            if (!(draggedItems[0] is DriverTreeItemViewModel))
            {
                return;
            }

            TreeListViewRow currentRow = e.Options.Destination as TreeListViewRow;
            if (currentRow == null)
            {
                return;
            }

            DriverTreeItemViewModel driverTreeItemViewModel = currentRow.DataContext as DriverTreeItemViewModel;
            if (driverTreeItemViewModel == null)
            {
                return;
            }
            // Dropping on a driver row targets that driver's parent group, and dropping on a group
            // row targets that group itself.
            DriversGroupViewModel groupViewModel = driverTreeItemViewModel.IsGroup ? driverTreeItemViewModel.Group : driverTreeItemViewModel.Parent.Group;

            if (groupViewModel == null)
            {
                return;
            }
            // The drop is allowed only when the target group accepts new drivers.
            e.QueryResult = groupViewModel.CanAddDriver;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TreeViewOnDropInfo(object sender, DragDropEventArgs e)
        {
            // Reacts only once the drop has completed, not to intermediate drag states.
            if (e.Options.Status != DragStatus.DropComplete || e.Options.Payload == null)
            {
                return;
            }

            IList draggedItems = e.Options.Payload as IList;
            if (draggedItems == null || draggedItems.Count <= 0)
            {
                return;
            }

            DriverTreeItemViewModel driverTreeItemViewModel = draggedItems[0] as DriverTreeItemViewModel;
            if (driverTreeItemViewModel == null)
            {
                return;
            }

            DriverViewModel driverViewModel = driverTreeItemViewModel.Driver;
            if (driverViewModel == null)
            {
                return;
            }

            TreeListViewRow currentRow = e.Options.Destination as TreeListViewRow;
            if (currentRow == null)
            {
                return;
            }

            DriverTreeItemViewModel driverTreeItemViewModelDestination = currentRow.DataContext as DriverTreeItemViewModel;
            if (driverTreeItemViewModelDestination == null)
            {
                return;
            }

            // Resolves the target group the same way TreeViewOnDropQuery does, so the group that
            // approved the drop is the one that receives the driver.
            DriverTreeItemViewModel treeItemViewModelGroup = driverTreeItemViewModelDestination.IsGroup ? driverTreeItemViewModelDestination : driverTreeItemViewModelDestination.Parent;

            
            // Hands the move to the view model; this view changes no data itself.
            Model.ChangeDriverGroup(driverViewModel, treeItemViewModelGroup.Group);
        }
        #endregion



        #region SearchTextBox
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SearchTextBox_OnValueChanged(object sender, RadRoutedEventArgs radRoutedEventArgs)
        {
            // Empty text removes all filters and shows every row again.
            if (SearchTextBox.MaskedText == string.Empty)
            {
                TreeListView.FilterDescriptors.Clear();
                return;
            }

            // Filters the column keyed XId by substring match on the typed text.
            ColumnFilterDescriptor search = new ColumnFilterDescriptor(TreeListView.Columns["XId"]);
            search.FieldFilter.Filter1.Operator = FilterOperator.Contains;
            search.FieldFilter.Filter1.Value = SearchTextBox.MaskedText;
            // Clears the existing filters first, so only one search filter is ever active.
            TreeListView.FilterDescriptors.Clear();
            TreeListView.FilterDescriptors.Add(search);

            if (TreeListView.SelectedItem != null)
            {
                // Clears the selection so that no row hidden by the filter stays selected.
                TreeListView.SelectedItem = null;
            }
        }
        #endregion



        #region Actions Row and Label

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ignores single clicks; only a double-click or more triggers an edit.
            if (e.ClickCount < 2)
            {
                return;
            }
            DriverControllerViewModel model = Model;
            if (model == null)
            {
                return;
            }
            // Checks CanExecute first, so the edit runs only when the command permits it for the
            // current selection.
            if (!model.EditDriverCommand.CanExecute())
            {
                return;
            }
            model.EditDriverCommand.Execute();
        }



        private ObservableCollection<RadMenuItem> RowContextMenuItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rowContextMenuItems; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rowContextMenuItems = value; }
        }

        /// <summary>
        /// Re-evaluated on every access, returning the row under the right-click on the menu
        /// attached in the constructor, or null when there is none.
        /// </summary>
        private GridViewRow ClickedRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return TreeListView == null ? null : RadContextMenu.GetContextMenu(TreeListView).GetClickedElement<GridViewRow>(); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeRowContextMenuItems()
        {
            if (Model == null)
            {
                return;
            }

            ObservableCollection<RadMenuItem> items = new ObservableCollection<RadMenuItem>();
            // Each item's command is taken from the current model, so the menu acts on whatever
            // row the model treats as selected.
            RadMenuItem checkInMenu = new RadMenuItem()
            {
                Header = Properties.Resources.DriverController_AssignCheckInContextMenuText,
                Command = Model.ManualCheckInCommand,
            };
            RadMenuItem editMenu = new RadMenuItem()
            {
                Header = Properties.Resources.DriverController_EditDriverContextMenuText,
                Command = Model.EditDriverCommand,
            };

            items.Add(checkInMenu);
            items.Add(editMenu);
            // Stored and reused on every menu open instead of being rebuilt each time.
            RowContextMenuItems = items;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RadContextMenuOpened(object sender, RoutedEventArgs e)
        {
            if (TreeListView == null)
            {
                return;
            }

            RadContextMenu radContextMenu = (RadContextMenu)sender;

            if (ClickedRow == null)
            {
                return;
            }

            // Selects the right-clicked row and makes it current, so commands that act on the
            // selection target this row rather than an earlier one.
            ClickedRow.IsSelected = ClickedRow.IsCurrent = true;

            GridViewCell clickedCell = radContextMenu.GetClickedElement<GridViewCell>();
            if (clickedCell != null)
            {
                clickedCell.IsCurrent = true;
            }

            // Also sets the tree's selected item to the row's data, which keeps the view model's
            // notion of selection in step with the click.
            TreeListView.SelectedItem = ClickedRow.DataContext;

            foreach (RadMenuItem item in RowContextMenuItems)
            {
                // Items are enabled only for driver rows, so right-clicking a group row shows them
                // disabled.
                item.IsEnabled = ((DriverTreeItemViewModel)ClickedRow.DataContext).IsDriver;
            }

            // Items are attached on every open, after their enabled state has been set for the
            // clicked row.
            radContextMenu.ItemsSource = RowContextMenuItems;
        }

        #endregion
    }
}
