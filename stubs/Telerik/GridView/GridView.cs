// Stands in for Telerik UI for WPF: RadGridView, RadTreeListView and their columns, rows, cells
// and event arguments. The grids are multi-selectors showing one row container per item;
// filter, sort and group descriptors are kept as set.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public enum GridLinesVisibility
    {
        None,
        Horizontal,
        Vertical,
        Both
    }

    public enum SortingState
    {
        None,
        Ascending,
        Descending
    }

    public class SelectionChangeEventArgs : EventArgs
    {
        public SelectionChangeEventArgs(ReadOnlyCollection<object> addedItems, ReadOnlyCollection<object> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public ReadOnlyCollection<object> AddedItems { get; private set; }

        public ReadOnlyCollection<object> RemovedItems { get; private set; }
    }

    public class SelectionChangingEventArgs : RadRoutedEventArgs
    {
        public SelectionChangingEventArgs(ReadOnlyCollection<object> addedItems, ReadOnlyCollection<object> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public ReadOnlyCollection<object> AddedItems { get; private set; }

        public ReadOnlyCollection<object> RemovedItems { get; private set; }

        public bool Cancel { get; set; }
    }

    public class GridViewGroupingEventArgs : CancelEventArgs
    {
        public GridViewGroupingEventArgs(IGroupDescriptor groupDescriptor)
        {
            GroupDescriptor = groupDescriptor;
        }

        public IGroupDescriptor GroupDescriptor { get; private set; }
    }

    /// <summary>Width of a grid column: a GridLength read the same way from XAML.</summary>
    [TypeConverter(typeof(GridViewLengthConverter))]
    public struct GridViewLength
    {
        public GridViewLength(double pixels)
        {
            Value = new GridLength(pixels);
        }

        public GridViewLength(GridLength value)
        {
            Value = value;
        }

        public static GridViewLength Auto
        {
            get { return new GridViewLength(GridLength.Auto); }
        }

        public GridLength Value { get; }

        public static implicit operator GridViewLength(double pixels)
        {
            return new GridViewLength(pixels);
        }
    }

    public class GridViewLengthConverter : TypeConverter
    {
        private static readonly GridLengthConverter Inner = new GridLengthConverter();

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return Inner.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new GridViewLength((GridLength)Inner.ConvertFrom(context, culture, value));
        }
    }

    /// <summary>A row container: the data item it shows.</summary>
    public class RadRowItem : ContentControl
    {
        public object Item
        {
            get { return DataContext; }
        }
    }

    public class GridViewColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(GridViewColumn));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(GridViewLength), typeof(GridViewColumn),
                new PropertyMetadata(new GridViewLength(GridLength.Auto)));

        public static readonly DependencyProperty CellTemplateProperty =
            DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(GridViewColumn));

        public static readonly DependencyProperty CellEditTemplateProperty =
            DependencyProperty.Register("CellEditTemplate", typeof(DataTemplate), typeof(GridViewColumn));

        public static readonly DependencyProperty HeaderCellStyleProperty =
            DependencyProperty.Register("HeaderCellStyle", typeof(Style), typeof(GridViewColumn));

        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(GridViewColumn));

        public static readonly DependencyProperty HeaderTextAlignmentProperty =
            DependencyProperty.Register("HeaderTextAlignment", typeof(TextAlignment), typeof(GridViewColumn));

        public static readonly DependencyProperty UniqueNameProperty =
            DependencyProperty.Register("UniqueName", typeof(string), typeof(GridViewColumn));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(GridViewColumn));

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));

        public static readonly DependencyProperty SortingStateProperty =
            DependencyProperty.Register("SortingState", typeof(SortingState), typeof(GridViewColumn));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public GridViewLength Width
        {
            get { return (GridViewLength)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public DataTemplate CellTemplate
        {
            get { return (DataTemplate)GetValue(CellTemplateProperty); }
            set { SetValue(CellTemplateProperty, value); }
        }

        public DataTemplate CellEditTemplate
        {
            get { return (DataTemplate)GetValue(CellEditTemplateProperty); }
            set { SetValue(CellEditTemplateProperty, value); }
        }

        public Style HeaderCellStyle
        {
            get { return (Style)GetValue(HeaderCellStyleProperty); }
            set { SetValue(HeaderCellStyleProperty, value); }
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        public TextAlignment HeaderTextAlignment
        {
            get { return (TextAlignment)GetValue(HeaderTextAlignmentProperty); }
            set { SetValue(HeaderTextAlignmentProperty, value); }
        }

        public string UniqueName
        {
            get { return (string)GetValue(UniqueNameProperty); }
            set { SetValue(UniqueNameProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public SortingState SortingState
        {
            get { return (SortingState)GetValue(SortingStateProperty); }
            set { SetValue(SortingStateProperty, value); }
        }

        public bool IsResizable { get; set; } = true;

        public bool IsReorderable { get; set; } = true;

        public bool IsFilterable { get; set; } = true;

        public bool IsSortable { get; set; } = true;

        public bool IsGroupable { get; set; } = true;

        public bool IsCustomSortingEnabled { get; set; }

        public string SortMemberPath { get; set; }

        /// <summary>The grid the column belongs to; set when the column is added to its Columns.</summary>
        public GridViewDataControl DataControl { get; internal set; }

        public virtual FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            return null;
        }
    }

    public class GridViewBoundColumnBase : GridViewColumn
    {
        public BindingBase DataMemberBinding { get; set; }
    }

    public class GridViewDataColumn : GridViewBoundColumnBase
    {
    }

    public class GridViewCheckBoxColumn : GridViewBoundColumnBase
    {
    }

    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        private readonly GridViewDataControl _owner;

        public GridViewColumnCollection(GridViewDataControl owner)
        {
            _owner = owner;
        }

        public GridViewColumn this[string uniqueName]
        {
            get { return this.FirstOrDefault(column => column.UniqueName == uniqueName); }
        }

        protected override void InsertItem(int index, GridViewColumn item)
        {
            item.DataControl = _owner;
            base.InsertItem(index, item);
        }
    }

    /// <summary>A child level of a tree list: the binding that reads each item's children.</summary>
    public class TreeListViewTableDefinition : DependencyObject
    {
        // A plain property, so XAML hands over the Binding itself rather than binding it.
        public BindingBase ItemsSource { get; set; }
    }

    public class TreeListViewTableDefinitionCollection : ObservableCollection<TreeListViewTableDefinition>
    {
    }

    public class RadGridView : GridViewDataControl
    {
    }

    /// <summary>
    /// Base of the data controls; callers bind its SelectedItemProperty.
    /// </summary>
    public abstract class DataControl : MultiSelector
    {
    }

    public class RadTreeListView : GridViewDataControl
    {
        public static readonly DependencyProperty RowStyleProperty =
            DependencyProperty.Register("RowStyle", typeof(Style), typeof(RadTreeListView));

        public RadTreeListView()
        {
            ChildTableDefinitions = new TreeListViewTableDefinitionCollection();
        }

        public event EventHandler<RowEventArgs> RowIsExpandedChanged;

        public Style RowStyle
        {
            get { return (Style)GetValue(RowStyleProperty); }
            set { SetValue(RowStyleProperty, value); }
        }

        public TreeListViewTableDefinitionCollection ChildTableDefinitions { get; }

        public void ExpandAllHierarchyItems()
        {
        }

        public void CollapseAllHierarchyItems()
        {
        }

        public void ExpandHierarchyItem(object item)
        {
            var row = ItemContainerGenerator.ContainerFromItem(item) as GridViewRow;
            if (row != null)
            {
                row.IsExpanded = true;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListView.TreeListViewRow();
        }

        internal void OnRowIsExpandedChanged(GridViewRow row)
        {
            RowIsExpandedChanged?.Invoke(this, new RowEventArgs(row));
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public enum DataLoadMode
    {
        Synchronous,
        Asynchronous
    }

    public abstract class GridViewDataControl : DataControl
    {
        public static readonly DependencyProperty AutoGenerateColumnsProperty =
            DependencyProperty.Register("AutoGenerateColumns", typeof(bool), typeof(GridViewDataControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowGroupPanelProperty =
            DependencyProperty.Register("ShowGroupPanel", typeof(bool), typeof(GridViewDataControl), new PropertyMetadata(true));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(GridViewDataControl));

        public static readonly DependencyProperty CanUserSortColumnsProperty =
            DependencyProperty.Register("CanUserSortColumns", typeof(bool), typeof(GridViewDataControl), new PropertyMetadata(true));

        public static readonly DependencyProperty CanUserFreezeColumnsProperty =
            DependencyProperty.Register("CanUserFreezeColumns", typeof(bool), typeof(GridViewDataControl), new PropertyMetadata(true));

        public static readonly DependencyProperty GridLinesVisibilityProperty =
            DependencyProperty.Register("GridLinesVisibility", typeof(GridLinesVisibility), typeof(GridViewDataControl));

        public static readonly DependencyProperty RowIndicatorVisibilityProperty =
            DependencyProperty.Register("RowIndicatorVisibility", typeof(Visibility), typeof(GridViewDataControl));

        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(GridViewDataControl),
                new PropertyMetadata(SelectionMode.Single, OnSelectionModeChanged));

        protected GridViewDataControl()
        {
            Columns = new GridViewColumnCollection(this);
            FilterDescriptors = new FilterDescriptorCollection();
            SortDescriptors = new SortDescriptorCollection();
            GroupDescriptors = new GroupDescriptorCollection();
            _selectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
        }

        // Telerik's SelectedItems is an ObservableCollection<object> (the geofence view hands it to
        // its view model as one); it mirrors the selector's own list both ways.
        private readonly ObservableCollection<object> _selectedItems = new ObservableCollection<object>();
        private bool _syncingSelection;

        public new ObservableCollection<object> SelectedItems => _selectedItems;

        public new event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public event EventHandler<SelectionChangingEventArgs> SelectionChanging;

        public event EventHandler<RowEventArgs> RowActivated;

        public event EventHandler<GridViewGroupingEventArgs> Grouping;

        public event EventHandler<GridViewBeginningEditRoutedEventArgs> BeginningEdit;

        public event EventHandler<EventArgs> DataLoaded;

        public DataLoadMode DataLoadMode { get; set; }

        public GridViewColumnCollection Columns { get; }

        public FilterDescriptorCollection FilterDescriptors { get; private set; }

        public SortDescriptorCollection SortDescriptors { get; private set; }

        public GroupDescriptorCollection GroupDescriptors { get; private set; }

        public bool AutoGenerateColumns
        {
            get { return (bool)GetValue(AutoGenerateColumnsProperty); }
            set { SetValue(AutoGenerateColumnsProperty, value); }
        }

        public bool ShowGroupPanel
        {
            get { return (bool)GetValue(ShowGroupPanelProperty); }
            set { SetValue(ShowGroupPanelProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public bool CanUserSortColumns
        {
            get { return (bool)GetValue(CanUserSortColumnsProperty); }
            set { SetValue(CanUserSortColumnsProperty, value); }
        }

        public bool CanUserFreezeColumns
        {
            get { return (bool)GetValue(CanUserFreezeColumnsProperty); }
            set { SetValue(CanUserFreezeColumnsProperty, value); }
        }

        public GridLinesVisibility GridLinesVisibility
        {
            get { return (GridLinesVisibility)GetValue(GridLinesVisibilityProperty); }
            set { SetValue(GridLinesVisibilityProperty, value); }
        }

        public Visibility RowIndicatorVisibility
        {
            get { return (Visibility)GetValue(RowIndicatorVisibilityProperty); }
            set { SetValue(RowIndicatorVisibilityProperty, value); }
        }

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        /// <summary>
        /// Reads the bound items again (the driver identifications view rebinds on load).
        /// </summary>
        public void Rebind()
        {
            Items.Refresh();
        }

        public void Select(System.Collections.IEnumerable items)
        {
            foreach (var item in items)
            {
                SelectedItems.Add(item);
            }
        }

        public void ScrollIntoView(object item)
        {
            (ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement)?.BringIntoView();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewRow();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is GridViewRow;
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            DataLoaded?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!_syncingSelection)
            {
                _syncingSelection = true;
                try
                {
                    _selectedItems.Clear();
                    foreach (var item in base.SelectedItems)
                    {
                        _selectedItems.Add(item);
                    }
                }
                finally
                {
                    _syncingSelection = false;
                }
            }

            SelectionChanged?.Invoke(this, new SelectionChangeEventArgs(
                new ReadOnlyCollection<object>(e.AddedItems.Cast<object>().ToList()),
                new ReadOnlyCollection<object>(e.RemovedItems.Cast<object>().ToList())));
        }

        private void OnSelectedItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_syncingSelection)
            {
                return;
            }

            _syncingSelection = true;
            try
            {
                if (CanSelectMultipleItems)
                {
                    base.SelectedItems.Clear();
                    foreach (var item in _selectedItems)
                    {
                        base.SelectedItems.Add(item);
                    }
                }
                else
                {
                    SelectedItem = _selectedItems.LastOrDefault();
                }
            }
            finally
            {
                _syncingSelection = false;
            }
        }

        internal void OnRowActivated(GridViewRow row)
        {
            RowActivated?.Invoke(this, new RowEventArgs(row));
        }

        private static void OnSelectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((GridViewDataControl)d).CanSelectMultipleItems = (SelectionMode)e.NewValue != SelectionMode.Single;
        }
    }

    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(GridViewRowItem row)
        {
            Row = row;
        }

        public GridViewRowItem Row { get; private set; }
    }

    public class GridViewBeginningEditRoutedEventArgs : RadRoutedEventArgs
    {
        public GridViewRowItem Row { get; set; }

        public GridViewCell Cell { get; set; }

        public bool? Cancel { get; set; }
    }

    /// <summary>A row container of a grid.</summary>
    public class GridViewRowItem : RadRowItem
    {
        public GridViewDataControl GridViewDataControl
        {
            get { return ItemsControl.ItemsControlFromItemContainer(this) as GridViewDataControl; }
        }
    }

    public class GridViewRow : GridViewRowItem
    {
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(GridViewRow),
                new PropertyMetadata(false, OnIsExpandedChanged));

        public static readonly DependencyProperty IsSelectedProperty = Selector.IsSelectedProperty.AddOwner(typeof(GridViewRow));

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsCurrent { get; set; }

        public Visibility? DetailsVisibility { get; set; }

        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            GridViewDataControl?.OnRowActivated(this);
        }

        private static void OnIsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var row = (GridViewRow)d;
            (row.GridViewDataControl as RadTreeListView)?.OnRowIsExpandedChanged(row);
        }
    }

    public class GridViewCellBase : ContentControl
    {
        public static readonly RoutedEvent CellDoubleClickEvent =
            EventManager.RegisterRoutedEvent("CellDoubleClick", RoutingStrategy.Bubble,
                typeof(EventHandler<RadRoutedEventArgs>), typeof(GridViewCellBase));

        public GridViewColumn Column { get; set; }

        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            RaiseEvent(new RadRoutedEventArgs(CellDoubleClickEvent, this));
        }
    }

    public class GridViewCell : GridViewCellBase
    {
        public bool IsCurrent { get; set; }

        public GridViewRowItem ParentRow
        {
            get { return ItemsControl.ContainerFromElement(null, this) as GridViewRowItem; }
        }
    }

    public class ColumnGroupDescriptor : IGroupDescriptor
    {
        public GridViewColumn Column { get; set; }
    }

    public class ColumnSortDescriptor : ISortDescriptor
    {
        public GridViewColumn Column { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }

    public class ColumnFilterDescriptor : IFilterDescriptor
    {
        public ColumnFilterDescriptor(GridViewColumn column)
        {
            Column = column;
            FieldFilter = new FieldFilterDescriptor();
        }

        public GridViewColumn Column { get; private set; }

        public FieldFilterDescriptor FieldFilter { get; private set; }
    }

    /// <summary>The two conditions of a column filter.</summary>
    public class FieldFilterDescriptor
    {
        public FieldFilterDescriptor()
        {
            Filter1 = new OperatorValueFilterDescriptor();
            Filter2 = new OperatorValueFilterDescriptor();
        }

        public OperatorValueFilterDescriptor Filter1 { get; private set; }

        public OperatorValueFilterDescriptor Filter2 { get; private set; }

        public FilterCompositionLogicalOperator LogicalOperator { get; set; }
    }

    public class OperatorValueFilterDescriptor
    {
        public FilterOperator Operator { get; set; }

        public object Value { get; set; }

        public bool IsCaseSensitive { get; set; }
    }
}

namespace Telerik.Windows.Controls.TreeListView
{
    public class TreeListViewRow : GridViewRow
    {
    }
}
