/*
 * Holds the ordered, editable list of report type rows behind the report list editor and turns it
 * back into appearance items. The incoming list is copied into an observable collection. A drop
 * reported by the view moves one row next to another, marks it selected and renumbers every row's
 * OrderNumber from its position. GetCurrentAppearanceItems then reads the rows in collection
 * order, each carrying its chosen data source.
 */
namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Collections.ObjectModel;
    using Scout.Infrastructure.Client;
    using Scout.Explorer.Modules.Reports.ReportTypeAppearance;
    using Scout.Plugins.Core.Reports;

    public class ReportsListEditingViewModel : ViewModelBase
    {
        /// <summary>
        /// Field _reportTypeItems.
        /// </summary>
        private ObservableCollection<ReportTypeAppearanceItemViewModel> _reportTypeItems;

        /// <summary>
        /// Field _selectedItem.
        /// </summary>
        private ReportTypeAppearanceItemViewModel _selectedItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportsListEditingViewModel" /> class.
        /// </summary>
        /// <param name="items">The items.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportsListEditingViewModel(List<ReportTypeAppearanceItemViewModel> items, IReadOnlyList<ReportDataSourceType> availableDataSourceTypes)
        {
            // True only for two or more data source types, so null or a single type hides the
            // selection.
            this.IsDataSourceSelectionVisible = availableDataSourceTypes != null && availableDataSourceTypes.Count > 1;
            
            // The list is copied, so later changes to the caller's list do not reach the
            // collection, and null yields an empty collection.
            this.ReportTypeItems = items == null ? new ObservableCollection<ReportTypeAppearanceItemViewModel>() : new ObservableCollection<ReportTypeAppearanceItemViewModel>(items);
        }

        /// <summary>
        /// Gets or sets the report type items.
        /// </summary>
        public ObservableCollection<ReportTypeAppearanceItemViewModel> ReportTypeItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._reportTypeItems;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._reportTypeItems = value;
                this.RaisePropertyChanged("ReportTypeItems");
            }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        public ReportTypeAppearanceItemViewModel SelectedItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._selectedItem;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._selectedItem = value;
                this.RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the data source selection is visible.
        /// </summary>
        public bool IsDataSourceSelectionVisible { get; private set; }

        /// <summary>
        /// Inserts the dragged item after the destination item.
        /// </summary>
        /// <param name="draggedItem">The dragged item.</param>
        /// <param name="destinationItem">The destination item.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertDraggedItemAfterDestinationItem(ReportTypeAppearanceItemViewModel draggedItem, ReportTypeAppearanceItemViewModel destinationItem)
        {
            if (draggedItem == null || destinationItem == null)
            {
                return;
            }

            if (this.ReportTypeItems == null)
            {
                return;
            }

            // Dropping a row onto itself, or onto any row with the same report type id, changes
            // nothing.
            if (draggedItem.ReportTypeId == destinationItem.ReportTypeId)
            {
                return;
            }

            // The index is taken before removal. With rows A,B,C,D, dragging A onto C gives index
            // 2; removal leaves B,C,D and insertion yields B,C,A,D, so A follows C. Dragging D
            // onto B gives index 1 and yields A,D,B,C, so D takes B's place ahead of it. A
            // destination not in the collection gives -1, which Insert rejects with
            // ArgumentOutOfRangeException after the dragged row has already been removed.
            var destinationIndex = this.ReportTypeItems.IndexOf(destinationItem);
            this.ReportTypeItems.Remove(draggedItem);
            this.ReportTypeItems.Insert(destinationIndex, draggedItem);
            this.SelectedItem = draggedItem;

            // Renumbers from zero in display order and skips null entries, so the numbers stay
            // contiguous. Each assignment raises an OrderNumber change notification.
            var orderIndex = 0;
            foreach (var item in this.ReportTypeItems)
            {
                if (item == null)
                {
                    continue;
                }

                item.OrderNumber = orderIndex;
                orderIndex++;
            }
        }

        /// <summary>
        /// Converts the items.
        /// </summary>
        /// <returns>The current appearance items.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportTypeAppearanceItem[] GetCurrentAppearanceItems()
        {
            var items = this.ReportTypeItems;
            if (items == null)
            {
                // Null here is distinct from an empty array, which is what an empty collection
                // produces.
                return null;
            }

            var result = new List<ReportTypeAppearanceItem>();
            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                // Each row contributes its id, visibility, order number and current data source
                // type, or the type's default when no source is chosen.
                result.Add(item.ConvertToReportTypeAppearanceItem());
            }

            return result.ToArray();
        }
    }
}
