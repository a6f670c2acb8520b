using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeListView;

namespace Scout.Explorer.Modules.GeoZones.Controller
{
    /// <summary>
    /// Interaction logic for GeoZonesControllerView.xaml
    /// </summary>
    public partial class GeoZonesControllerView : UserControl
    {
        public GeoZonesControllerView()
        {
            InitializeComponent();

            // The third argument true makes each drag handler run even when the control has
            // already handled the event internally.
            _treeListView.AddHandler(
                    RadDragAndDropManager.DragQueryEvent, new System.EventHandler<DragDropQueryEventArgs>(TreeViewOnDragQuery), true);

            _treeListView.AddHandler(
                RadDragAndDropManager.DropQueryEvent, new System.EventHandler<DragDropQueryEventArgs>(TreeViewOnDropQuery), true);

            _treeListView.AddHandler(
                RadDragAndDropManager.DropInfoEvent, new System.EventHandler<DragDropEventArgs>(TreeViewOnDropInfo), true);

            // Registered with handledEventsToo so double clicks still arrive after the tree list
            // view has marked the mouse event handled. The handler fires on button down, despite
            // its name, and ClickCount is read from that event.
            this.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(TreeListViewOnMouseLeftButtonUp), true);
            _treeListView.BeginningEdit += TreeListViewBeginningEdit;
            _treeListView.RowIsExpandedChanged += TreeListViewRowIsExpandedChanged;
        }

        // When a user double clicks anywhere on a row we scroll to the geo zone on the map
        private void TreeListViewOnMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {

            if (mouseButtonEventArgs.ClickCount < 2)
            {
                return;
            }

            var model = Model;
            if (model == null)
            {
                return;
            }

            var element = mouseButtonEventArgs.OriginalSource as FrameworkElement;

            if (element != null)
            {
                // A double click is only acted on when it lands inside a cell or row, so clicks on
                // headers or empty space do nothing.
                if (element.ParentOfType<GridViewCell>() != null)
                {
                    model.FocusCurrentZone();
                    return;
                }
                if (element.ParentOfType<GridViewRow>() != null)
                {
                    model.FocusCurrentZone();
                }
            }

        }

        // Cell editing is allowed on editable rows only.
        private void TreeListViewBeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
            // Cancel by default so that any row that is not a zone or group item stays read-only;
            // only an item's own CanEdit can re-enable editing.
            e.Cancel = true;
            var row = e.Row as GridViewRow;
            if (row == null)
            {
                return;
            }
            var rowItem = row.Item as GeoZonesControllerItemViewModel;
            if (rowItem == null)
            {
                return;
            }
            e.Cancel = !rowItem.CanEdit;
        }

        /// <summary>
        /// Loads geo zones if item is a group with geo zones where rows haven't been loaded from the server.
        /// </summary>
        private void TreeListViewRowIsExpandedChanged(object sender, RowEventArgs e)
        {
            var row = e.Row as GridViewRow;
            if (row == null)
            {
                return;
            }
            var group = row.Item as GeoZonesControllerItemViewModel;
            if (group == null)
            {
                return;
            }
            if (row.IsExpanded)
            {
                // Selection is reapplied in the callback because the selected zone's row only
                // exists once the group's zones have arrived; setting it earlier would find no
                // row.
                Model.LoadGeoZones(group, () =>
                {
                    // Set inside the callback so the flag is only true after the load finished.
                    group.WasExpanded = true;
                    _treeListView.SelectedItem = Model.SelectedItem;
                });

            }
        }

        public GeoZonesControllerViewModel Model
        {
            get
            {
                return DataContext as GeoZonesControllerViewModel;
            }
            set
            {
                // Unhook from the old model before replacing DataContext so a discarded model no
                // longer drives this view.
                if (Model != null)
                {
                    Model.PropertyChanged -= ModelPropertyChanged;
                }
                DataContext = value;

                if (Model != null)
                {
                    Model.PropertyChanged += ModelPropertyChanged;
                }
            }
        }

        // Handle the SelectedItem property changed by selecting the appropriate geo zone on the list and scrolling it into field of view.
        private void ModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The inequality check stops a loop: setting the list selection raises
            // SelectionChanged, which writes back to Model.SelectedItem and raises this handler
            // again with equal values.
            if (e.PropertyName == "SelectedItem" && _treeListView.SelectedItem != Model.SelectedItem)
            {
                if (Model.SelectedItem != null && Model.SelectedItem.Parent != null)
                {
                    // Sometimes when navigating to sibling nodes from an expanded group this can be too clunky as 
                    // the previous group is collapsed and hierarchy needs to work itself out. 
                    // Thus scroll to two rows below the parent when parent node has been expanded.
                    const int rowsBelowWhenExpanded = 2;
                    var group = Model.SelectedItem.Parent;
                    var index = Model.Items.IndexOf(group);
                    // Item index may return -1 if not found which would break, thus also min 0.
                    var desiredItemIndex = System.Math.Max(0, System.Math.Min(index + rowsBelowWhenExpanded, Model.Items.Count - 1));
                    var desiredItem = Model.Items[desiredItemIndex];
                    _treeListView.ScrollIntoView(desiredItem);
                    // The parent must be expanded before the child row exists, so scrolling to the
                    // selected item only works after this call; selection is set last so the row
                    // container is realized.
                    _treeListView.ExpandHierarchyItem(Model.SelectedItem.Parent);
                    if (Model.SelectedItem != null)
                    {
                        _treeListView.ScrollIntoView(Model.SelectedItem);
                    }
                    _treeListView.SelectedItem = Model.SelectedItem;
                }
                else
                {
                    _treeListView.SelectedItem = Model.SelectedItem;
                    if (Model.SelectedItem != null)
                    {
                        _treeListView.ScrollIntoView(Model.SelectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Handle manual selection of an item on the list for setting Model.SelectedItem.
        /// </summary>
        private void TreeListViewSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (Model != null)
            {
                // A non-item selection writes null, clearing the shared selection.
                Model.SelectedItem = _treeListView.SelectedItem as GeoZonesControllerItemViewModel;
            }
        }

        /// <summary>
        /// Ensure dragging payload object is an item that can be deleted.
        /// </summary>
        private void TreeViewOnDragQuery(object sender, DragDropQueryEventArgs e)
        {
            // Default to refusing the drag; only a zone-list item that reports CanDelete may start
            // one, since a drag moves it out of its group.
            e.QueryResult = false;
            var payload = e.Options.Payload as System.Collections.IList;
            if (payload == null || payload.Count <= 0)
            {
                return;
            }
            var row = payload[0] as GeoZonesControllerItemViewModel;
            if (row == null)
            {
                return;
            }
            e.QueryResult = row.CanDelete;

        }

        /// <summary>
        /// Allow dropping only on a group, or a row within a group, that allows adding a zone.
        /// </summary>
        private void TreeViewOnDropQuery(object sender, DragDropQueryEventArgs e)
        {
            e.QueryResult = false;
            var payload = e.Options.Payload as System.Collections.IList;
            if (payload == null || payload.Count <= 0)
            {
                return;
            }
            var dropZone = payload[0] as GeoZonesControllerItemViewModel;
            if (dropZone == null)
            {
                return;
            }
            var row = e.Options.Destination as TreeListViewRow;
            if (row == null)
            {
                return;
            }

            var rowItem = row.DataContext as GeoZonesControllerItemViewModel;
            if (rowItem == null)
            {
                return;
            }

            // A drop on a zone row targets that zone's parent group, so the rule checked is the
            // group's CanAddZone.
            var group = rowItem.IsGroup ? rowItem.Group : rowItem.Parent.Group;
            if (group == null)
            {
                return;
            }
            e.QueryResult = group.CanAddZone;
        }

        /// <summary>
        /// Accept drop of a geo zone on a group or a zone, moving the dragged zone into that group.
        /// </summary>
        private void TreeViewOnDropInfo(object sender, DragDropEventArgs e)
        {
            // Only act once the drop has completed; intermediate drag statuses also raise this
            // event.
            if (e.Options.Status != DragStatus.DropComplete || e.Options.Payload == null)
            {
                return;
            }

            var payload = e.Options.Payload as System.Collections.IList;
            if (payload != null && payload.Count > 0)
            {
                var zoneMenuItem = payload[0] as GeoZonesControllerItemViewModel;
                if (zoneMenuItem == null)
                {
                    return;
                }
                var dropOnZone = zoneMenuItem.Zone;
                if (dropOnZone == null)
                {
                    return;
                }
                var rowContainer = e.Options.Destination as TreeListViewRow;
                if (rowContainer == null)
                {
                    return;
                }
                var dropTargetZoneItem = rowContainer.DataContext as GeoZonesControllerItemViewModel;
                if (dropTargetZoneItem == null)
                {
                    return;
                }
                // Dropping on a group moves the zone into that group; dropping on a zone moves it
                // into the group that zone belongs to.
                var parentGroup = dropTargetZoneItem.IsGroup ? dropTargetZoneItem.Group : dropTargetZoneItem.Zone.GeoZoneGroup;

                Model.ChangeGeoZoneGroup(dropOnZone, parentGroup);
            }
        }

        private void OnMenuOpened(object sender, RoutedEventArgs e)
        {
            var row = contextMenu.GetClickedElement<GridViewRow>();
            if (row != null)
            {
                var item = row.DataContext as GeoZonesControllerItemViewModel;
                if (item != null)
                {
                    // The item decides whether the menu shows; both commands receive the clicked
                    // row's item as their parameter.
                    contextMenu.Visibility = item.ContextMenuVisibility;
                    changeCommentMenuItem.CommandParameter = item;
                    calculateAreaMenuItem.CommandParameter = item;
                    return;
                }

            }

            // Hide the menu when the click was not on a row holding a zone-list item, so commands
            // never run without a parameter.
            contextMenu.Visibility = Visibility.Collapsed;

        }

        // ToggleButton on OnChecked event handler for Setting the row details to be visible
        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var row = (sender as RadToggleButton).ParentOfType<GridViewRow>();
            if (row != null) row.DetailsVisibility = Visibility.Visible;
        }
    }
}
