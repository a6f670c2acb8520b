/*
 * A WPF user control that shows gateway terminals in a Telerik RadGridView built in code, not in
 * XAML. Assigning Model sets the DataContext, builds the grid and subscribes to the model's
 * PropertyChanged. After that, a change of ColumnInfoList rebuilds the grid, FullSearchText
 * re-filters it and SelectedTerminal scrolls to that row. UpdateTable swaps the grid held as the
 * only child of gridHostData, keeps the user's sorting across the swap and then reapplies the
 * search filter. Columns come from the fixed list in CreateDefaultColumnOptions, and CreateColumn
 * turns each column id into a bound or a templated column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.Windows;
using Telerik.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Scout.Infrastructure.Client.Controls.DataGrid;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Terminals
{
	/// <summary>
	/// Логика взаимодействия для P2GatewayTerminalsView.xaml
	/// </summary>
	public partial class P2GatewayTerminalsView : UserControl
	{
		/// <summary>
		/// Per-column filters of the current search text; the list is cleared and refilled on every
		/// ApplyFullSearchFilter call, so it only holds the latest search.
		/// </summary>
		private readonly List<IFilterDescriptor> _fullSearchFilters;

		public P2GatewayTerminalsView()
		{
			InitializeComponent();
			_fullSearchFilters = new List<IFilterDescriptor>();
		}

		#region Properties
		/// <summary>
		/// The getter is just the DataContext cast, so it returns null whenever the DataContext
		/// holds anything other than this view model.
		/// </summary>
		public P2GatewayTerminalsViewModel Model
		{
			get { return DataContext as P2GatewayTerminalsViewModel; }
			set
			{
				// Unsubscribing from the old model first stops a replaced model from still
				// triggering rebuilds and filtering on this view.
				if (Model != null) 
					Model.PropertyChanged -= OnModelPropertyChanged;
				DataContext = value;
				// A null model leaves the view unsubscribed and does not clear the grid that is
				// already shown.
				if (Model == null) 
					return;

				// The grid is built before subscribing, and UpdateTable also applies any search
				// text the new model already holds.
				UpdateTable();

				Model.PropertyChanged += OnModelPropertyChanged;
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Dispatch is by exact property-name strings, so they must match what the model raises;
		/// the three checks are independent.
		/// </summary>
		private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "FullSearchText")
			{
				ApplyFullSearchFilter();
			}
			if (e.PropertyName == "ColumnInfoList")
				UpdateTable();
			if (e.PropertyName == "SelectedTerminal")
			{
				// Any exception from ScrollIntoView is caught and ignored, so a row that cannot be
				// scrolled to simply leaves the view where it is.
				if (GridControl != null && Model?.SelectedTerminal != null)
				{
					try
					{
						GridControl.ScrollIntoView(Model.SelectedTerminal);
					}
					catch(Exception)
					{
					}
				}
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// The grid lives as the first child of gridHostData; the getter yields null when the host
		/// is missing or empty, and the setter replaces all children, so assigning null empties the
		/// host.
		/// </summary>
		private RadGridView GridControl
		{
			get { return gridHostData != null && gridHostData.Children.Count > 0 ? (RadGridView)gridHostData.Children[0] : null; }
			set
			{
				gridHostData.Children.Clear();
				if (value != null) gridHostData.Children.Add(value);
				gridHostData.UpdateLayout();
			}
		}
		private void UpdateTable()
		{
			if (Model == null) return;
			// Sort descriptors are copied out before the old grid is torn down, so the user's
			// sorting survives a rebuild.
			var sortDescriptors = GridControl != null ? GridControl.SortDescriptors.ToList() : new List<ISortDescriptor>();
			if (GridControl != null)
			{
				// The old grid is fully detached, including its two-way SelectedItem binding, so
				// it stops writing into the model before it leaves the host.
				BindingOperations.ClearAllBindings(GridControl);
				GridControl.ItemsSource = null;
				GridControl.Columns.Clear();
				GridControl = null;
			}
			var rgvTable = CreateTable();
			GridControl = rgvTable;
			// Only column sort descriptors set a column's SortingState (the arrow in the header),
			// matched by UniqueName, which CreateBaseColumn sets to the column id; the null check
			// guards against a name the new grid lacks.
			foreach (var sortDescriptor in sortDescriptors.OfType<ColumnSortDescriptor>())
			{
				var column = rgvTable.Columns[sortDescriptor.Column.UniqueName];
				if (column != null)
				{
					column.SortingState = sortDescriptor.SortDirection == ListSortDirection.Ascending ? SortingState.Ascending : SortingState.Descending;
				}
			}
			// Every saved descriptor, of any kind, goes into the new grid's SortDescriptors, which
			// then sort the rows as before.
			sortDescriptors.ForEach(rgvTable.SortDescriptors.Add);
			// A freshly created grid carries no filters, so the search filter has to be applied
			// again.
			ApplyFullSearchFilter();
		}

		private RadGridView CreateTable()
		{
			var rgvTable = new RadGridView
			{
				AutoGenerateColumns = false,
				HorizontalContentAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch,
				IsReadOnly = true,
				SelectionMode = System.Windows.Controls.SelectionMode.Single,
				RowIndicatorVisibility = Visibility.Collapsed,
				CanUserSortColumns = true,
				CanUserFreezeColumns = false,
				ShowGroupPanel = false
			};
			// The binding has no explicit source; it resolves against the DataContext that the
			// grid inherits once it is placed in gridHostData, that is, the model.
			rgvTable.SetBinding(DataControl.SelectedItemProperty, new Binding(nameof(P2GatewayTerminalsViewModel.SelectedTerminal)) { Mode = BindingMode.TwoWay });
			var columnOptions = CreateDefaultColumnOptions();
			AddColumns(rgvTable, columnOptions);
			// ItemsSource is assigned, not bound, so if the model replaces its Terminals
			// collection, the grid only sees it at the next rebuild.
			if (Model != null) rgvTable.ItemsSource = Model.Terminals;
			return rgvTable;
		}
		private void AddColumns(RadGridView control, IEnumerable<ColumnOptions> options)
		{
			var columns = control.Columns;
			// A numbering column 35 wide always comes first, ahead of the option columns.
			var expander = new GridViewNumberColumn{Header = Properties.Resources.GridColumnsEditor_IndexColumnName, Width = 35.0 };
			columns.Add(expander);
			foreach (var item in options)
			{
				var column = CreateColumn(item);
				control.Columns.Add(column);
			}
		}
		private GridViewDataColumn CreateColumn(ColumnOptions opts)
		{
			// Time columns bind to their value but sort by the column id followed by IconSource.
			// Status is templated and sorts by NavState followed by Text. Speed uses the shared
			// StatusListColumnCellTemplate. Unknown ids get an empty column with no binding or
			// header.
			switch (opts.ColumnId)
			{
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.ConnectionTime:
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.TerminalTime:
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.ServerTime:
					return BuildColumn(opts, opts.ColumnId + "IconSource");
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.SerialId:
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.StatusValues:
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.UnitName:
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.ProtocolName:
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.FirmwareVersion:
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.GpsStatus:
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.SimNumber:
					return BuildColumn(opts);
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.Status:
					var column = BuildTemplateColumn(opts, null);
					column.SortMemberPath = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.NavState + "Text";
					return column;
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.Ns:
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.PowerExtSource:
					return BuildTemplateColumn(opts, null);
				case Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.Speed:
					// If this key is missing from the control's resources, the lookup gives null
					// and BuildTemplateColumn falls back to the per-id template name.
					var template = (DataTemplate)Resources["StatusListColumnCellTemplate"];
					return BuildTemplateColumn(opts, template);
				default:
					return new GridViewDataColumn();
			}
		}
		/// <summary>
		/// Создает базовый тип колонки
		/// Настройте свойства в отдельном методе
		/// </summary>
		private GridViewDataColumn CreateBaseColumn(ColumnOptions opts)
		{
			var column = new GridViewDataColumn();
			column.UniqueName = opts.ColumnId;
			// Any width below 1, such as 0 or a negative value, means auto width; for example, 120
			// stays 120 and 0 becomes Auto.
			column.Width = (opts.Width < 1) ? GridViewLength.Auto : opts.Width;
			column.IsSortable = true;
			// Custom sorting is switched off for every column, so sorting goes through the grid's
			// built-in sorting path.
			column.IsCustomSortingEnabled = false;
			// Per-column filtering and grouping are off; the only filtering is the full-text
			// search put on the grid's FilterDescriptors.
			column.IsFilterable = false;
			column.IsGroupable = false;
			return column;
		}
		private GridViewDataColumn BuildColumn(ColumnOptions opts, string dataMemberPath = null)
		{
			// The icon path is built from the column id even for text-only headers, where
			// CreateHeader never uses it.
			var pngFileUri = new Uri(string.Format("..\\..\\..\\Images\\Terminals\\{0}.png", opts.ColumnId), UriKind.Relative);
			var column = CreateBaseColumn(opts);
			// The binding path is the column id itself, so each id must name a property of the
			// terminal items.
			column.DataMemberBinding = new Binding(opts.ColumnId);
			column.Header = CreateHeader(opts, pngFileUri);
			// Without an explicit path the column sorts by its DataMemberBinding.
			if (dataMemberPath != null)
				column.SortMemberPath = dataMemberPath;
			return column;
		}
		/// <summary>
		/// Создает колонку, значения ячеек которой обрабатывает специальный, указанный по умолчанию и в коде, шаблон ячейки
		/// </summary>
		private GridViewDataColumn BuildTemplateColumn(ColumnOptions opts, DataTemplate template = null)
		{
			// By default the template is looked up in this control's resources as the column id
			// followed by ColumnCellTemplate.
			if (template == null)
				template = (DataTemplate)Resources[string.Format("{0}ColumnCellTemplate", opts.ColumnId)];
			var pngFileUri = new Uri(string.Format("..\\..\\..\\Images\\Terminals\\{0}.png", opts.ColumnId), UriKind.Relative);
			var column = CreateBaseColumn(opts);
			// Template columns have no DataMemberBinding, so sorting needs this path; CreateColumn
			// overrides it for Status afterwards.
			column.SortMemberPath = opts.ColumnId;
			column.CellTemplate = template;
			column.Header = CreateHeader(opts, pngFileUri);
			return column;
		}
		/// <summary>
		/// Объект заголовка колонки определяется настройками опций
		/// </summary>
		private FrameworkElement CreateHeader(ColumnOptions opts, Uri iconUri, string tooltipText = null)
		{
			// Callers here pass no tooltip, so the tooltip always repeats the header text.
			if (string.IsNullOrEmpty(tooltipText)) tooltipText = opts.Header;
			// HeaderDisplayMode picks the header: text, icon or both. Any other mode, such as
			// Disabled, gives a null header.
			switch (opts.HeaderDisplayMode)
			{
				case DisplayMode.TextAndIcon:
					return CreateHeaderTextAndIcon(opts.Header, iconUri, tooltipText);
				case DisplayMode.Text:
					return CreateHeaderText(opts.Header, tooltipText);
				case DisplayMode.Icon:
					return CreateHeaderIcon(iconUri, tooltipText);
				default:
					return null;
			}
		}
		/// <summary>
		/// The icon sits left of the text, and the tooltip is set once on the panel rather than on
		/// each part.
		/// </summary>
		private FrameworkElement CreateHeaderTextAndIcon(string text, Uri iconUri, string tooltipText)
		{
			var img = CreateHeaderIcon(iconUri);
			var textBlock = CreateHeaderTextBlock(text);
			var panel = new StackPanel{
				Orientation = Orientation.Horizontal,
				Children = {img, textBlock}
			};
			ToolTipService.SetToolTip(panel, tooltipText);
			return panel;
		}
		private FrameworkElement CreateHeaderText(string text, string tooltipText)
		{
			var textBlock = CreateHeaderTextBlock(text);
			ToolTipService.SetToolTip(textBlock, tooltipText);
			return textBlock;
		}
		/// <summary>
		/// Wraps the bare-image overload and adds the tooltip; the bare overload is used inside
		/// CreateHeaderTextAndIcon so that only the panel carries a tooltip.
		/// </summary>
		private FrameworkElement CreateHeaderIcon(Uri iconUri, string tooltipText)
		{
			var img = CreateHeaderIcon(iconUri);
			ToolTipService.SetToolTip(img, tooltipText);
			return img;
		}
		/// <summary>
		/// Header icons are a fixed 16×16, loaded from the relative URI built in BuildColumn or
		/// BuildTemplateColumn.
		/// </summary>
		private Image CreateHeaderIcon(Uri iconUri)
		{
			return new Image()
			{
				Height = 16,
				Width = 16,
				Margin = new Thickness(2),
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center,
				Source = new BitmapImage(iconUri)
			};
		}
		private TextBlock CreateHeaderTextBlock(string text)
		{
			return new TextBlock
			{
				Text = text,
				TextAlignment = TextAlignment.Center,
				Margin = new Thickness(2)
			};
		}

		/// <summary>
		/// Twelve columns in display order after the numbering column; Ns, PowerExtSource and Speed
		/// show icon headers, and the rest show text.
		/// </summary>
		public static List<ColumnOptions> CreateDefaultColumnOptions()
		{
			return new List<ColumnOptions>{
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.Status, Header = Properties.Resources.GridColumnsEditor_StatusColumnName, HeaderDisplayMode = DisplayMode.Text, ContentDisplayMode = DisplayMode.Disabled},
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.SerialId, Header = Properties.Resources.GridColumnsEditor_SerialIdColumnName, HeaderDisplayMode = DisplayMode.Text, ContentDisplayMode = DisplayMode.Disabled},
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.UnitName, Header = Properties.Resources.GridColumnsEditor_UnitNameColumnName, HeaderDisplayMode = DisplayMode.Text, ContentDisplayMode = DisplayMode.Disabled},
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.ProtocolName, Header = Properties.Resources.GridColumnsEditor_ProtocolCodeColumnName, HeaderDisplayMode = DisplayMode.Text, ContentDisplayMode = DisplayMode.Disabled},
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.FirmwareVersion, Header = Properties.Resources.GridColumnsEditor_FirmwareVersionColumnName, HeaderDisplayMode = DisplayMode.Text, ContentDisplayMode = DisplayMode.Disabled},
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.ConnectionTime, Header = Properties.Resources.GridColumnsEditor_ConnectionDateTimeColumnName, HeaderDisplayMode = DisplayMode.Text, ContentDisplayMode = DisplayMode.Disabled },
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.TerminalTime, Header = Properties.Resources.GridColumnsEditor_MessageTimeColumnName, HeaderDisplayMode = DisplayMode.Text, ContentDisplayMode = DisplayMode.Disabled },
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.ServerTime, Header = Properties.Resources.GridColumnsEditor_NavigationTimeColumnName, HeaderDisplayMode = DisplayMode.Text, ContentDisplayMode = DisplayMode.Disabled },
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.Ns, Header = Properties.Resources.GridColumnsEditor_SattelitesColumnName, HeaderDisplayMode = DisplayMode.Icon, ContentDisplayMode = DisplayMode.Disabled },
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.PowerExtSource, Header = Properties.Resources.GridColumnsEditor_PowerSensorColumnName, HeaderDisplayMode = DisplayMode.Icon, ContentDisplayMode = DisplayMode.Disabled },
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.Speed, Header = Properties.Resources.GridColumnsEditor_SpeedColumnName, HeaderDisplayMode = DisplayMode.Icon, ContentDisplayMode = DisplayMode.Disabled },
				new ColumnOptions{ColumnId = Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.SimNumber, Header = Properties.Resources.GridColumnsEditor_SimNumberColumnName, HeaderDisplayMode = DisplayMode.Text, ContentDisplayMode = DisplayMode.Disabled }
			};
		}

		/// <summary>
		/// Полнотекстовый поиск по колонкам grid
		/// </summary>
		public void ApplyFullSearchFilter()
		{
			// A null search text returns early and keeps whatever filters the grid already has; an
			// empty string instead clears them below.
			var searchText = Model.FullSearchText;
			if (searchText == null)
				return;

			// Without a grid there is nothing to filter; UpdateTable calls this again once a grid
			// exists.
			if (GridControl != null)
			{
				_fullSearchFilters.Clear();
				if (!string.IsNullOrEmpty(searchText))
				{
					// The seven Contains filters are OR-ed, so a row stays visible when any one of
					// these columns contains the text.
					_fullSearchFilters.Add(new FilterDescriptor(Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.SerialId, FilterOperator.Contains, searchText));
					_fullSearchFilters.Add(new FilterDescriptor(Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.UnitName, FilterOperator.Contains, searchText));
					_fullSearchFilters.Add(new FilterDescriptor(Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.ProtocolName, FilterOperator.Contains, searchText));
					_fullSearchFilters.Add(new FilterDescriptor(Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.FirmwareVersion, FilterOperator.Contains, searchText));
					_fullSearchFilters.Add(new FilterDescriptor(Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.GpsStatus, FilterOperator.Contains, searchText));
					_fullSearchFilters.Add(new FilterDescriptor(Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.Speed, FilterOperator.Contains, searchText));
					_fullSearchFilters.Add(new FilterDescriptor(Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance.TerminalColumns.SimNumber, FilterOperator.Contains, searchText));
				}
				// All filters on the grid are replaced by a single AND group that wraps the OR
				// group; with empty text that OR group holds no filters.
				GridControl.FilterDescriptors.Clear();
				var group = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.Or };

				group.FilterDescriptors.AddRange(_fullSearchFilters);
				var masterGroup = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.And };
				masterGroup.FilterDescriptors.Add(group);
				GridControl.FilterDescriptors.Add(masterGroup);
			}
		}

		#endregion

	}
}
