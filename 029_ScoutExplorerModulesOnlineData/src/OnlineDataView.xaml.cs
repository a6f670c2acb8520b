using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Scout.Explorer.Modules.OnlineData.GridProfilesSettings;
using Scout.Explorer.Modules.OnlineData.TracksAndReports;
using Scout.Infrastructure;

namespace Scout.Explorer.Modules.OnlineData
{
    /// <summary>
    /// Interaction logic for OnlineDataView.xaml: the online-data grid whose columns follow the
    /// current grid profile of the view model.
    /// </summary>
    public partial class OnlineDataView : UserControl
    {
        // The grid column each profile column was built into, to report widths and order back.
        private readonly Dictionary<DataGridColumn, string> _columnIds = new Dictionary<DataGridColumn, string>();

        public OnlineDataView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting the model moves the grid and extension-button handlers to it and builds the
        /// columns of its profile.
        /// </summary>
        public OnlineDataViewModel Model
        {
            get { return DataContext as OnlineDataViewModel; }
            set
            {
                var oldModel = Model;
                if (oldModel != null)
                {
                    oldModel.RequestGridUpdate -= OnRequestGridUpdate;
                    oldModel.OnGridUpdated -= OnGridUpdated;
                    oldModel.ExtensionButtonsChanged -= OnExtensionButtonsChanged;
                }

                DataContext = value;

                if (value != null)
                {
                    value.RequestGridUpdate += OnRequestGridUpdate;
                    value.OnGridUpdated += OnGridUpdated;
                    value.ExtensionButtonsChanged += OnExtensionButtonsChanged;
                }

                BuildColumns();
            }
        }

        #region Columns

        /// <summary>
        /// One column per selected column of the current profile, in profile order: sensor
        /// columns show the unit's sensor cell at the column's order, the others the unit property
        /// the column names.
        /// </summary>
        private void BuildColumns()
        {
            foreach (var column in _columnIds.Keys)
            {
                DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn)).RemoveValueChanged(column, OnColumnWidthChanged);
            }

            _columnIds.Clear();
            UnitsGrid.Columns.Clear();

            var columns = Model?.CurrentGridProfile?.SelectedColumns;
            if (columns == null)
            {
                return;
            }

            foreach (var option in columns.Where(c => c != null).OrderBy(c => c.Order))
            {
                var path = option.IsSensorColumn
                    ? string.Format("SensorValues[{0}].Data", option.Order)
                    : option.UnitProperty;
                var column = new DataGridTextColumn
                {
                    Header = option.Header,
                    Binding = string.IsNullOrEmpty(path) ? null : new Binding(path) { Mode = BindingMode.OneWay },
                    SortMemberPath = option.UnitSortProperty ?? path
                };

                var width = option.Setting?.Width ?? -1;
                column.Width = width > 0 ? new DataGridLength(width) : DataGridLength.Auto;

                UnitsGrid.Columns.Add(column);
                _columnIds[column] = option.ColumnId;
                DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn)).AddValueChanged(column, OnColumnWidthChanged);
            }
        }

        private void OnColumnWidthChanged(object sender, EventArgs e)
        {
            // An auto column sizing itself keeps the Auto unit on every layout pass; a width the
            // user drags is in pixels, and only that is stored.
            var column = sender as DataGridColumn;
            if (column == null || column.Width.IsAuto || Model == null || !_columnIds.TryGetValue(column, out var columnId))
            {
                return;
            }

            Model.SetupColumnWidth(columnId, column.ActualWidth, column.Width.IsAuto);
        }

        private void UnitsGridColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            if (Model == null)
            {
                return;
            }

            Model.SetupColumnOrder(_columnIds.ToDictionary(item => item.Value, item => item.Key.DisplayIndex));
        }

        #endregion

        #region Model events

        private void OnRequestGridUpdate(object sender, EventArgs e)
        {
            BuildColumns();
        }

        private void OnGridUpdated(object sender, EventArgs e)
        {
            CollectionViewSource.GetDefaultView(UnitsGrid.ItemsSource)?.Refresh();
        }

        /// <summary>
        /// The buttons list is replaced, not changed, so the binding is read again.
        /// </summary>
        private void OnExtensionButtonsChanged(object sender, EventArgs e)
        {
            ExtensionButtonsItemsControl.GetBindingExpression(ItemsControl.ItemsSourceProperty)?.UpdateTarget();
        }

        #endregion

        /// <summary>
        /// The quick report chosen beside the button, for the selected unit over the quick
        /// requester's period, goes to the requester's report command.
        /// </summary>
        private void BuildReportButtonClick(object sender, RoutedEventArgs e)
        {
            var requester = Model?.QuickRequester;
            var unit = Model?.SelectedUnit;
            if (requester == null || unit == null)
            {
                return;
            }

            var request = new OnlineDataReportBuildRequest
            {
                QuickReportTypeInfo = requester.SelectedReport,
                RequestingPeriod = new DateTimeRange(requester.BeginDateTime, requester.EndDateTime),
                UnitId = unit.UnitId
            };
            if (requester.BuildReportCommand.CanExecute(request))
            {
                requester.BuildReportCommand.Execute(request);
            }
        }

        /// <summary>
        /// A double click on a row opens its unit on the map.
        /// </summary>
        private void UnitsGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var unit = UnitsGrid.SelectedItem as OnlineDataUnitViewModel;
            if (unit != null)
            {
                Model?.OpenUnit(unit);
            }
        }
    }
}
