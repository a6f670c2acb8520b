/*
 * Code-behind for the report list editor, which lets the user reorder report type rows in a
 * Telerik tree list by drag and drop. The constructor registers three drag-and-drop handlers. The
 * first decides whether a drag may start, and the second decides whether the hovered row may take
 * the drop. The third, on a completed drop, passes the dragged and target items to the view model
 * held as DataContext, which does the actual reordering. Assigning ViewModel also shows or hides
 * the second column using that view model's flag.
 */
namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    using System.Collections;
    using System.Collections.Generic;
    using Telerik.Windows.Controls;
    using System.Runtime.CompilerServices;
    using Telerik.Windows.Controls.DragDrop;
    using Telerik.Windows.Controls.GridView;
    using System.Windows.Controls;
    using Telerik.Windows.Controls.TreeListView;
    using System;
    using System.Windows;

    public partial class ReportsListEditingView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportsListEditingView" /> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportsListEditingView()
        {
            InitializeComponent();

            // The final true argument registers each handler even for events that other handlers
            // have already marked handled, so the tree list's own drag handling cannot swallow
            // them.
            this.TreeListView.AddHandler(RadDragAndDropManager.DragQueryEvent, new EventHandler<DragDropQueryEventArgs>(this.TreeViewOnDragQuery), true);
            this.TreeListView.AddHandler(RadDragAndDropManager.DropQueryEvent, new EventHandler<DragDropQueryEventArgs>(this.TreeViewOnDropQuery), true);
            this.TreeListView.AddHandler(RadDragAndDropManager.DropInfoEvent, new EventHandler<DragDropEventArgs>(this.TreeViewOnDropInfo), true);
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        public ReportsListEditingViewModel ViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Yields null when the DataContext is unset or holds some other type.
                return this.DataContext as ReportsListEditingViewModel;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.DataContext = value;

                if (value != null)
                {
                    // The flag is copied once per assignment rather than bound, so a later change
                    // to it is not reflected. It is true only when the view model was given more
                    // than one data source type.
                    this.TreeListView.Columns[1].IsVisible = value.IsDataSourceSelectionVisible;
                }
            }
        }

        /// <summary>
        /// Handles the DragQuery event of the TreeViewOnDragQuery control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TreeViewOnDragQuery(object sender, DragDropQueryEventArgs e)
        {
            // Starting from false means every early return below refuses the drag.
            e.QueryResult = false;

            var payload = e.Options.Payload as IList;
            if (payload == null || payload.Count <= 0)
            {
                return;
            }

            // Only the first payload element is inspected, and a drag is allowed when that element
            // is a report type row.
            if (!(payload[0] is ReportTypeAppearanceItemViewModel))
            {
                return;
            }

            e.QueryResult = true;
        }

        /// <summary>
        /// Handles the DropQuery event of the TreeViewOnDropQuery control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TreeViewOnDropQuery(object sender, DragDropQueryEventArgs e)
        {
            e.QueryResult = false;

            var payload = e.Options.Payload as IList;
            if (payload == null || payload.Count <= 0)
            {
                return;
            }

            if (!(payload[0] is ReportTypeAppearanceItemViewModel))
            {
                return;
            }

            // Any destination other than a tree list row whose data item is also a report type row
            // is refused.
            var targetRow = e.Options.Destination as TreeListViewRow;
            if (targetRow == null)
            {
                return;
            }

            if (!(targetRow.DataContext is ReportTypeAppearanceItemViewModel))
            {
                return;
            }

            e.QueryResult = true;
        }

        /// <summary>
        /// Handles the DropInfo event of the TreeViewOnDropInfo control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TreeViewOnDropInfo(object sender, DragDropEventArgs e)
        {
            // Only a completed drop reorders, and every other drop status is ignored. The payload
            // and target checks are repeated here rather than relying on the query handlers.
            if (e.Options.Status == DragStatus.DropComplete)
            {
                if (e.Options.Payload != null)
                {
                    var payload = e.Options.Payload as IList;
                    if (payload == null || payload.Count <= 0)
                    {
                        return;
                    }

                    var draggedItem = payload[0] as ReportTypeAppearanceItemViewModel;
                    if (draggedItem == null)
                    {
                        return;
                    }

                    var targetRow = e.Options.Destination as TreeListViewRow;
                    if (targetRow == null)
                    {
                        return;
                    }

                    var destinationItem = targetRow.DataContext as ReportTypeAppearanceItemViewModel;
                    if (destinationItem == null)
                    {
                        return;
                    }

                    // Only the first payload item is moved, placed relative to the destination
                    // row.
                    ViewModel.InsertDraggedItemAfterDestinationItem(draggedItem, destinationItem);
                }
            }
        }
    }
}
