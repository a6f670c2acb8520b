/*
 * Hosts a read-only Telerik grid of terminals whose columns are built in code and whose rows are
 * narrowed by a free-text search. Setting Model stores the view model as DataContext, builds the
 * grid, and subscribes to the view model's property changes. A change to Columns rebuilds the grid
 * through Prepare, which keeps the user's sort order. A change to FullSearchText re-applies the
 * search filter, and a change to SelectedTerminal scrolls that row into view. The grid is always
 * the first child of gridHostData and is read back from there through CurrentGridView.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Scout.Infrastructure.Client.Controls.DataGrid;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

#endregion

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance
{
    /// <summary>
    /// Логика взаимодействия для TerminalsGatewayInstanceView.xaml
    /// </summary>
    public partial class TerminalsGatewayInstanceView
    {
        #region Fields

        /// <summary>
        /// Holds one Contains condition per searchable property for the current search text; it is
        /// cleared and refilled on each ApplyFullSearchFilter call.
        /// </summary>
        private readonly List<IFilterDescriptor> fullSearchDescriptors;
        private readonly List<IFilterDescriptor> groupingListboxDescriptors;

        #endregion

        #region C-tor

        public TerminalsGatewayInstanceView()
        {
            InitializeComponent();
            // Both lists are created after InitializeComponent and live as long as the view.
            this.fullSearchDescriptors = new List<IFilterDescriptor>();
            this.groupingListboxDescriptors = new List<IFilterDescriptor>();
        }
        #endregion

        /// <summary>
        /// Reading returns null while DataContext is unset or holds another type. Setting swaps the
        /// view model and rebuilds the grid for it.
        /// </summary>
        internal TerminalsGatewayInstanceViewModel Model
        {
            get => DataContext as TerminalsGatewayInstanceViewModel;
            set
            {
                // Detaches from the previous view model first, so a replaced model stops driving
                // this view and the handler is never attached twice.
                if (Model != null)
                    Model.PropertyChanged -= OnModelPropertyChanged;

                DataContext = value;

                // Assigning null leaves the old grid in place, with no subscription.
                if (Model == null)
                    return;

                // The grid is built before subscribing, so the first layout already reflects the
                // current columns and search text.
                Prepare();
                Model.PropertyChanged += OnModelPropertyChanged;
            }
        }

        /// <summary>
        /// Reacts to three property names only; each name is checked separately, so one
        /// notification triggers at most the action matching its name.
        /// </summary>
        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FullSearchText")
                ApplyFullSearchFilter();
            if (e.PropertyName == "Columns")
                Prepare();
            // Only scrolls; the selection itself reaches the grid through the two-way SelectedItem
            // binding set in CreateRadGrid.
            if (e.PropertyName == "SelectedTerminal")
            {
                var gridView = CurrentGridView;
                if (gridView != null && Model?.SelectedTerminal != null)
                    try
                    {
                        // Any exception from scrolling is discarded, so a failed scroll does not
                        // leave the handler.
                        gridView.ScrollIntoView(Model.SelectedTerminal);
                    }
                    catch (Exception)
                    {
                    }
            }
        }

        /// <summary>
        /// Yields null when the host is missing or empty, or when its first child is not a
        /// RadGridView.
        /// </summary>
        private RadGridView CurrentGridView => (gridHostData != null && gridHostData.Children.Count > 0
            ? gridHostData.Children[0]
            : null) as RadGridView;

        /// <summary>
        /// Write-only: replaces whatever the host holds with the given grid, or leaves the host
        /// empty for null.
        /// </summary>
        private RadGridView DataGridWrapper
        {
            set
            {
                gridHostData.Children.Clear();
                if (value != null)
                    gridHostData.Children.Add(value);

                // Forces a layout pass so the new grid is measured and arranged at once, before
                // sorting and filtering are applied to it.
                gridHostData.UpdateLayout();
            }
        }

        /// <summary>
        /// Rebuilds the grid from scratch while keeping the sort order. It saves the current sort
        /// descriptors, removes the old grid, creates and hosts a new one, marks sorted columns in
        /// the new headers, re-adds the descriptors, then re-applies the search filter.
        /// </summary>
        private void Prepare()
        {
            if (Model == null) return;
            
            // Copied into a new list before the old grid is cleared, so the saved sort survives
            // the teardown; with no grid yet the list is empty and nothing is restored.
            var columnsSortDescriptors = CurrentGridView?.SortDescriptors.ToList() ??
                                         new List<ISortDescriptor>();

            if (CurrentGridView != null)
            {
                // Clears bindings, rows and columns so the discarded grid no longer holds a
                // reference to the view model's collection or selection.
                BindingOperations.ClearAllBindings(CurrentGridView);
                CurrentGridView.ItemsSource = null;
                CurrentGridView.Columns.Clear();
                DataGridWrapper = null;
            }

            var localGridView = CreateRadGrid();
            DataGridWrapper = localGridView;

            // Only column-based descriptors carry a column, whose UniqueName is used to find the
            // matching column in the new grid; columns missing from the new grid are skipped.
            foreach (var localSortDescriptor in columnsSortDescriptors.OfType<ColumnSortDescriptor>())
            {
                var column = localGridView.Columns[localSortDescriptor.Column.UniqueName];
                if (column != null)
                    column.SortingState = localSortDescriptor.SortDirection == ListSortDirection.Ascending
                        ? SortingState.Ascending
                        : SortingState.Descending;
            }

            // The same descriptor objects are added to the new grid to re-sort the rows; the
            // SortingState step above only sets the header sort state.
            columnsSortDescriptors.ForEach(localGridView.SortDescriptors.Add);

            // A new grid starts with no filters, so the current search text has to be applied
            // again.
            ApplyFullSearchFilter();
        }

        /// <summary>
        /// Builds a single-selection, read-only grid whose columns always come from
        /// CreateDefaultColumnOptions rather than from the view model.
        /// </summary>
        private RadGridView CreateRadGrid()
        {
            var gridView = new RadGridView
            {
                AutoGenerateColumns = false,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                IsReadOnly = true,
                SelectionMode = SelectionMode.Single,
                RowIndicatorVisibility = Visibility.Collapsed,
                CanUserSortColumns = true,
                CanUserFreezeColumns = false,
                ShowGroupPanel = false
            };
            // The binding names no source, so it resolves against the grid's DataContext, which
            // the grid inherits from this view once it is hosted.
            var selectedItemBinding = new Binding("SelectedTerminal") {Mode = BindingMode.TwoWay};
            gridView.SetBinding(RadGridView.SelectedItemProperty, selectedItemBinding);

            var columns = CreateDefaultColumnOptions();
            InjectColumnsDefinitions(gridView, columns);

            if (Model != null)
                gridView.ItemsSource = Model.Terminals;

            return gridView;
        }

        /// <summary>
        /// Puts a fixed 35-pixel "N" number column first, then one column per definition in list
        /// order.
        /// </summary>
        private void InjectColumnsDefinitions(RadGridView gridView, IEnumerable<ColumnOptions> definitions)
        {
            var columns = gridView.Columns;

            var numberColumn = new GridViewNumberColumn {Header = "N", Width = 35};
            columns.Add(numberColumn);

            foreach (var options in definitions)
            {
                var column = BuildColumn(options);
                gridView.Columns.Add(column);
            }
        }

        /// <summary>
        /// Maps a column id to the way its column is built. Ids not listed below get a bare column
        /// with no binding, header or template.
        /// </summary>
        private GridViewDataColumn BuildColumn(ColumnOptions options)
        {
            switch (options.ColumnId)
            {
                case "ConnectionDateTimeText":
                case "LastMessageDateTimeText":
                case "LastNavigationDateTimeText":
                    // These columns show the bound value but sort by its DateTime member, e.g.
                    // "ConnectionDateTimeText" sorts on "ConnectionDateTimeText.DateTime".
                    return CreateColumn(options,
                        options.ColumnId + ".DateTime");
                case "SerialId":
                case "PositionStatus":
                case "Name":
                case "Protocol":
                case "Firmware":
                case "StatusString":
                case "SimNumber":
                    return CreateColumn(options, null);
                case "Status":
                    var column = CreateFrameworkBasedColumn(options);
                    // Status is drawn by a template yet sorted by PositionStatus.Value, which
                    // replaces the SortMemberPath of "Status" set in CreateFrameworkBasedColumn.
                    column.SortMemberPath = "PositionStatus.Value";
                    return column;
                case "Interference":
                case "GPSSatellitesCount":
                    return CreateFrameworkBasedColumn(options);
                case "Speed":
                    // Speed uses its own template key rather than the
                    // DataGridColumn_{id}_ContentTemplate pattern.
                    var template = Resources["SpeedColumnContentTemplate"] as DataTemplate;
                    return CreateFrameworkBasedColumn(options, template);
                default:
                    return new GridViewDataColumn();
            }
        }

        /// <summary>
        /// Sets what every column shares: UniqueName equal to the column id, so Prepare can find it
        /// again, and sorting enabled with column filtering and grouping disabled.
        /// </summary>
        private GridViewDataColumn CreateBlankColumn(ColumnOptions options)
        {
            var column = new GridViewDataColumn();
            column.UniqueName = options.ColumnId;
            // A width below 1 means automatic sizing: 0 gives Auto, while 80 gives a fixed
            // 80-pixel column.
            column.Width = options.Width < 1 ? GridViewLength.Auto : options.Width;

            column.IsSortable = true;
            column.IsCustomSortingEnabled = false;
            column.IsFilterable = false;
            column.IsGroupable = false;

            return column;
        }

        /// <summary>
        /// Builds a text column bound to the property named by the column id, with a header chosen
        /// by the header display mode.
        /// </summary>
        private GridViewDataColumn CreateColumn(ColumnOptions options, string sortBinding = null)
        {
            // The icon path is built for every column, even when the header mode shows text only;
            // for "Name" it is Resources/Images/columns/Name.png.
            var imageUri = new Uri(string.Format("Resources/Images/columns/{0}.png", options.ColumnId),
                UriKind.Relative);

            var column = CreateBlankColumn(options);

            var dataBinding = new Binding(options.ColumnId);
            column.DataMemberBinding = dataBinding;
            column.Header = ProvideCeaderByDisplayMode(options, imageUri);

            // When no sort path is given, no SortMemberPath is assigned here.
            if (sortBinding != null)
                column.SortMemberPath = sortBinding;
            return column;
        }

        /// <summary>
        /// Builds a column drawn by a DataTemplate and sorted by the property named by the column
        /// id; it sets no DataMemberBinding.
        /// </summary>
        private GridViewDataColumn CreateFrameworkBasedColumn(ColumnOptions options, DataTemplate template = null)
        {
            // With no template passed in, one is looked up in this view's resources by key, e.g.
            // "DataGridColumn_Interference_ContentTemplate"; if the lookup finds no DataTemplate,
            // the `as` cast yields null and the column gets no cell template.
            if (template == null)
                template = Resources[string.Format("DataGridColumn_{0}_ContentTemplate", options.ColumnId)] as
                    DataTemplate;

            var imageUri = new Uri(string.Format("Resources/Images/columns/{0}.png", options.ColumnId),
                UriKind.Relative);

            var column = CreateBlankColumn(options);

            column.SortMemberPath = options.ColumnId;
            column.CellTemplate = template;
            column.Header = ProvideCeaderByDisplayMode(options, imageUri);

            return column;
        }

        /// <summary>
        /// Chooses the header element by HeaderDisplayMode. The tooltip text is the given title, or
        /// the column's Header text when the title is null or empty.
        /// </summary>
        private FrameworkElement ProvideCeaderByDisplayMode(ColumnOptions columnOptions, Uri imageUri, string title = null)
        {
            if (string.IsNullOrEmpty(title))
                title = columnOptions.Header;

            switch (columnOptions.HeaderDisplayMode)
            {
                case DisplayMode.TextAndIcon:
                    return CreateTextAndImageHAeder(columnOptions.Header, imageUri, title);
                case DisplayMode.Text:
                    return CreateTextHeader(columnOptions.Header, title);
                case DisplayMode.Icon:
                    return CreateImageHeader(imageUri, title);
                // Any other mode, such as Disabled, yields a null header.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Places a 16-pixel icon to the left of the header text, with one tooltip on the whole
        /// panel.
        /// </summary>
        private FrameworkElement CreateTextAndImageHAeder(string text, Uri imageUri, string tooltipString)
        {
            var image = CreateImageControl(imageUri);
            var valueText = CreateTextBlock(text);
            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Children =
                {
                    image,
                    valueText
                }
            };
            ToolTipService.SetToolTip(panel, tooltipString);
            return panel;
        }

        private FrameworkElement CreateTextHeader(string text, string tooltipText)
        {
            var textBlock = CreateTextBlock(text);
            ToolTipService.SetToolTip(textBlock, tooltipText);
            return textBlock;
        }

        private FrameworkElement CreateImageHeader(Uri imageUri, string tooltipText)
        {
            var image = CreateImageControl(imageUri);
            ToolTipService.SetToolTip(image, tooltipText);
            return image;
        }

        /// <summary>
        /// Builds a 16 by 16 icon with a 2-pixel margin, loaded as a bitmap from the given relative
        /// URI.
        /// </summary>
        private Image CreateImageControl(Uri uri)
        {
            return new Image
            {
                Height = 16,
                Width = 16,
                Margin = new Thickness(2),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Source = new BitmapImage(uri)
            };
        }

        private TextBlock CreateTextBlock(string value)
        {
            return new TextBlock
            {
                Text = value,
                TextAlignment = TextAlignment.Center,
                Margin = new Thickness(2)
            };
        }

        /// <summary>
        /// Returns a new list on each call, so callers can change it without affecting later grids.
        /// Its twelve entries set the column order after the number column, and every entry sets
        /// ContentDisplayMode to Disabled.
        /// </summary>
        public static List<ColumnOptions> CreateDefaultColumnOptions()
        {
            return new List<ColumnOptions>
            {
                new ColumnOptions
                {
                    ColumnId = "Status",
                    Header = Properties.Resources.GridColumnsEditor_StatusColumnName,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "SerialId",
                    Header = Properties.Resources.GridColumnsEditor_SerialIdColumnName,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "Name",
                    Header = Properties.Resources.GridColumnsEditor_UnitNameColumnName,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "Protocol",
                    Header = Properties.Resources.GridColumnsEditor_ProtocolCodeColumnName,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "Firmware",
                    Header = Properties.Resources.GridColumnsEditor_FirmwareVersionColumnName,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "ConnectionDateTimeText",
                    Header = Properties.Resources.GridColumnsEditor_ConnectionDateTimeColumnName,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "LastMessageDateTimeText",
                    Header = Properties.Resources.GridColumnsEditor_MessageTimeColumnName,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "LastNavigationDateTimeText",
                    Header = Properties.Resources.GridColumnsEditor_NavigationTimeColumnName,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "GPSSatellitesCount",
                    Header = Properties.Resources.GridColumnsEditor_SattelitesColumnName,
                    HeaderDisplayMode = DisplayMode.Icon,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "Interference",
                    Header = Properties.Resources.GridColumnsEditor_PowerSensorColumnName,
                    HeaderDisplayMode = DisplayMode.Icon,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "Speed",
                    Header = Properties.Resources.GridColumnsEditor_SpeedColumnName,
                    HeaderDisplayMode = DisplayMode.Icon,
                    ContentDisplayMode = DisplayMode.Disabled
                },
                new ColumnOptions
                {
                    ColumnId = "SimNumber",
                    Header = Properties.Resources.GridColumnsEditor_SimNumberColumnName,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled
                }
            };
        }

        /// <summary>
        /// Filters rows by the model's search text. A row passes when any of seven properties
        /// contains the text. For "12", a row passes if its SerialId, Name, Protocol, Firmware,
        /// StatusString, Speed or SimNumber contains "12".
        /// </summary>
        public void ApplyFullSearchFilter()
        {
            var filter = Model.FullSearchText;
            // Null text leaves the grid's current filters unchanged, unlike empty text, which goes
            // on to replace them.
            if (filter == null)
            {
                return;
            }

            if (CurrentGridView != null)
            {
                fullSearchDescriptors.Clear();

                // Empty text adds no conditions, so the OR group below is built with no members.
                if (!string.IsNullOrEmpty(filter))
                {
                    fullSearchDescriptors.Add(new FilterDescriptor("SerialId",
                        FilterOperator.Contains, filter));
                    fullSearchDescriptors.Add(new FilterDescriptor("Name",
                        FilterOperator.Contains, filter));
                    fullSearchDescriptors.Add(new FilterDescriptor("Protocol",
                        FilterOperator.Contains, filter));
                    fullSearchDescriptors.Add(new FilterDescriptor("Firmware",
                        FilterOperator.Contains, filter));
                    fullSearchDescriptors.Add(new FilterDescriptor("StatusString",
                        FilterOperator.Contains, filter));
                    fullSearchDescriptors.Add(new FilterDescriptor("Speed",
                        FilterOperator.Contains, filter));
                    fullSearchDescriptors.Add(new FilterDescriptor("SimNumber",
                        FilterOperator.Contains, filter));
                }

                // Removes all grid filters, not only earlier search filters, before adding the new
                // ones.
                CurrentGridView.FilterDescriptors.Clear();

                var searchDescriptor = new CompositeFilterDescriptor
                {
                    LogicalOperator = FilterCompositionLogicalOperator.Or
                };
                searchDescriptor.FilterDescriptors.AddRange(fullSearchDescriptors);

                // Wraps the OR group in an AND group, so the grid holds a single top-level
                // descriptor.
                var fullLogicDescriptor = new CompositeFilterDescriptor
                {
                    LogicalOperator = FilterCompositionLogicalOperator.And
                };
                fullLogicDescriptor.FilterDescriptors.Add(searchDescriptor);

                CurrentGridView.FilterDescriptors.Add(fullLogicDescriptor);
            }

            var ports = Model.GatewayPorts;
        }
    }
}
