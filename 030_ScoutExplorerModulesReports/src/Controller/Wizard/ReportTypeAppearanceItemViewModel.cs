using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Scout.Explorer.Modules.Reports.DataSources;
using Scout.Explorer.Modules.Reports.ReportTypeAppearance;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Reports;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    /// <summary>
    /// ReportTypeAppearanceItemViewModel offers appearance settings for a report type
    /// </summary>
    public class ReportTypeAppearanceItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Field _reportTypeId.
        /// </summary>
        private Guid _reportTypeId;

        /// <summary>
        /// Field _reportTypeTitle.
        /// </summary>
        private string _reportTypeTitle;

        /// <summary>
        /// Field _orderNumber.
        /// </summary>
        private int _orderNumber;

        /// <summary>
        /// Field _isVisible.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// Field _isDataSourceSelectionVisible.
        /// </summary>
        private bool _isDataSourceSelectionVisible;

        /// <summary>
        /// Field _availableReportDataSources.
        /// </summary>
        private ObservableCollection<ReportDataSourceViewModel> _availableReportDataSources;

        /// <summary>
        /// Field _currentDataSource.
        /// </summary>
        private ReportDataSourceViewModel _currentDataSource;

        /// <summary>
        /// Field _changeDataSourceCommand.
        /// </summary>
        private DelegateCommand _changeDataSourceCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTypeAppearanceItemViewModel"/> class.
        /// </summary>
        /// <param name="reportTypeId">ReportType ID</param>
        /// <param name="title">Title</param>
        /// <param name="isVisible">Visibility flag</param>
        /// <param name="orderNumber">Order number for sorting</param>
        /// <param name="dataSources">The data sources.</param>
        /// <param name="currentDataSource">The current data source.</param>
        public ReportTypeAppearanceItemViewModel(Guid reportTypeId, string title, bool isVisible, int orderNumber, IReadOnlyList<ReportDataSourceType> dataSources, ReportDataSourceType currentDataSource)
        {
            this.ReportTypeId = reportTypeId;
            this.IsVisible = isVisible;
            this.OrderNumber = orderNumber;
            this.ReportTypeTitle = title;
            
            var viewModels = new List<ReportDataSourceViewModel>();
            ReportDataSourceViewModel currentViewModel = null;
            // A null list of data sources is treated as empty, leaving no current data source.
            foreach (var source in dataSources ?? new ReadOnlyList<ReportDataSourceType>())
            {
                var viewModel = new ReportDataSourceViewModel(source);
                viewModels.Add(viewModel);
                // Every source gets a view model; the one matching the current type is remembered,
                // and with duplicates the last match wins.
                if (source != currentDataSource)
                {
                    continue;
                }

                currentViewModel = viewModel;
            }

            this.AvailableReportDataSources = new ObservableCollection<ReportDataSourceViewModel>(viewModels);
            // The button column's own flag is per row: a row with one or no source has nothing to
            // switch between.
            this.IsDataSourceSelectionVisible = viewModels.Count > 1;
            // When the current type is not among the sources, the first source is chosen; with no
            // sources the current data source stays null.
            this.CurrentDataSource = currentViewModel ?? (viewModels.Count > 0 ? viewModels[0] : null);
            
            this.ChangeDataSourceCommand = new DelegateCommand(this.ChangeDataSource);
        }

        /// <summary>
        /// Gets the report type id.
        /// </summary>
        public Guid ReportTypeId
        {
            get
            {
                return this._reportTypeId;
            }

            private set
            {
                this._reportTypeId = value;
            }
        }

        /// <summary>
        /// Gets the report type title.
        /// </summary>
        public string ReportTypeTitle
        {
            get
            {
                return this._reportTypeTitle;
            }

            private set
            {
                this._reportTypeTitle = value;
            }
        }

        /// <summary>
        /// Gets or sets the order number.
        /// </summary>
        public int OrderNumber
        {
            get
            {
                return this._orderNumber;
            }

            set
            {
                this._orderNumber = value;
                this.RaisePropertyChanged("OrderNumber");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }

            set
            {
                this._isVisible = value;
                this.RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the data source selection is visible.
        /// </summary>
        public bool IsDataSourceSelectionVisible
        {
            get
            {
                return this._isDataSourceSelectionVisible;
            }

            private set
            {
                this._isDataSourceSelectionVisible = value;
            }
        }

        /// <summary>
        /// Gets the available report data sources.
        /// </summary>
        public ObservableCollection<ReportDataSourceViewModel> AvailableReportDataSources
        {
            get
            {
                return this._availableReportDataSources;
            }

            private set
            {
                this._availableReportDataSources = value;
            }
        }

        /// <summary>
        /// Gets or sets the current data source.
        /// </summary>
        public ReportDataSourceViewModel CurrentDataSource
        {
            get
            {
                return this._currentDataSource;
            }

            set
            {
                this._currentDataSource = value;
                this.RaisePropertyChanged("CurrentDataSource");
            }
        }

        /// <summary>
        /// Gets the change data source command.
        /// </summary>
        public DelegateCommand ChangeDataSourceCommand
        {
            get
            {
                return this._changeDataSourceCommand;
            }

            private set
            {
                this._changeDataSourceCommand = value;
            }
        }

        /// <summary>
        /// Changes the data source.
        /// </summary>
        private void ChangeDataSource()
        {
            var currentDataSource = this.CurrentDataSource;
            var availableSources = this.AvailableReportDataSources;
            if (currentDataSource == null ||
                availableSources == null ||
                availableSources.Count == 0)
            {
                return;
            }

            // A current data source that is not in the list, for example one set from outside,
            // leaves the selection unchanged.
            var currentIndex = availableSources.IndexOf(currentDataSource);
            if (currentIndex < 0)
            {
                return;
            }

            // Cycles through the sources and wraps to the first after the last: with three
            // sources, index 2 moves to 0.
            currentIndex++;
            if (currentIndex >= availableSources.Count)
            {
                currentIndex = 0;
            }

            this.CurrentDataSource = this.AvailableReportDataSources[currentIndex];
        }

        /// <summary>
        /// Converts to ReportTypeAppearanceItem.
        /// </summary>
        /// <returns>The ReportTypeAppearanceItem.</returns>
        public ReportTypeAppearanceItem ConvertToReportTypeAppearanceItem()
        {
            var dataSource = this.CurrentDataSource;
            // With no current data source the default value of ReportDataSourceType is written
            // out.
            var dataSourceType = dataSource == null ? default(ReportDataSourceType) : dataSource.DataSourceType;
            // The backing fields are read directly, so the visibility and order number recorded
            // here are the values last set on this row.
            return new ReportTypeAppearanceItem(this.ReportTypeId, this._isVisible, this._orderNumber, dataSourceType);
        }
    }
}
