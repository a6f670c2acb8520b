/*
 * Holds one report settings template in the scheduler wizard: its ids, name, settings, columns,
 * culture and the data source it reports from. The constructor copies fields from an optional
 * template and wraps each offered data source type in a ReportDataSourceViewModel, choosing the
 * one that matches the requested type. SetDataSource and ChangeDataSourceCommand move the
 * selection afterwards, and GetTemplateData packs the current state into a
 * ScheduledReportSettingsTemplateData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JetBrains.Annotations;
using Scout.Explorer.Modules.Reports.DataSources;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public sealed class ScheduledReportTemplateViewModel : ViewModelBase
    {
        public ObservableCollection<ScheduledReportTemplateViewModel> Items { get; private set; }

        public IReadOnlySet<ReportTargetInfo> Targets { get; private set; }

        public bool IsDefault { get; private set; }

        private ReportColumnCollection _reportColumns = null;
        /// <summary>
        /// Unlike Name and ReportCulture, this setter raises no PropertyChanged, so bound views do
        /// not see a replaced collection.
        /// </summary>
        public ReportColumnCollection ReportColumns
        {
            get { return _reportColumns; }
            set { _reportColumns = value; }
        }

        public Guid Id { get; private set; }

        private string _name = null;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        private IReportSettings _settings = null;
        public IReportSettings ReportSettings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                RaisePropertyChanged(nameof(ReportSettings));
            }
        }

        public Guid ReportId { get; private set; }

        public string CustomTimezoneOlsonId { get; private set; } = null;

        private string _cultureName = null;
        public string ReportCulture
        {
            get { return _cultureName; }
            set
            {
                _cultureName = value;
                RaisePropertyChanged(nameof(ReportCulture));
            }
        }

        public bool IsDataSourceSelectionVisible { get; private set; } = false;
        public ObservableCollection<ReportDataSourceViewModel> AvailableReportDataSources { get; private set; }

        private ReportDataSourceViewModel _currentDataSource = null;
        public ReportDataSourceViewModel CurrentDataSource
        {
            get { return _currentDataSource; }
            set {
                _currentDataSource = value;

                RaisePropertyChanged(nameof(CurrentDataSource));
            }
        }

        /// <summary>
        /// Selects the first entry whose type matches; with no match or no list, the current
        /// selection stays as it is.
        /// </summary>
        public void SetDataSource(ReportDataSourceType dataSourceType)
        {
            if (AvailableReportDataSources == null) return;

            foreach (var item in AvailableReportDataSources)
            {
                if (item.DataSourceType == dataSourceType)
                {
                    CurrentDataSource = item;
                    return;
                }
            }
        }

        public DelegateCommand ChangeDataSourceCommand { get; private set; }
        /// <summary>
        /// Steps to the next source and wraps around: with [A, B, C] and C selected, index 2
        /// becomes 3, which is at least Count, so A is chosen. If the current item is not in the
        /// list, nothing changes.
        /// </summary>
        private void ChangeDataSource()
        {
            ReportDataSourceViewModel current = CurrentDataSource;
            ObservableCollection<ReportDataSourceViewModel> dataSources = AvailableReportDataSources;
            if (current == null || dataSources == null || dataSources.Count == 0)
            {
                return;
            }

            int index = dataSources.IndexOf(current);
            if (index < 0) return;
            index++;
            if (index >= dataSources.Count) index = 0;

            CurrentDataSource = AvailableReportDataSources[index];
        }

        public ScheduledReportTemplateViewModel([CanBeNull] ReportSettingsTemplate template, bool isDefault,
            IReadOnlySet<ReportTargetInfo> targets, IReadOnlyList<ReportDataSourceType> dataSources, ReportDataSourceType currentDataSource)
        {
            // A null template leaves both ids as Guid.Empty and the other copied fields null.
            this.Id = template?.Id ?? Guid.Empty;
            this.ReportId = template?.ReportTypeId ?? Guid.Empty;
            this.CustomTimezoneOlsonId = template?.CustomTimezoneOlsonId;
            ReportColumns = template?.ReportColumns;

            // The backing fields are set directly, so building the object raises no
            // PropertyChanged for these values.
            _cultureName = template?.CustomCultureName;

            _name = template?.Name;
            _settings = template?.ReportSettings;

            this.Targets = targets;

            this.IsDefault = isDefault;

            List<ReportDataSourceViewModel> availableDataSources = new List<ReportDataSourceViewModel>();
            ReportDataSourceViewModel defaultSource = null;
            // A null list is treated as empty. If the requested type occurs more than once, the
            // last match becomes the default because later matches overwrite it.
            foreach (ReportDataSourceType dataSource in dataSources ?? new ReadOnlyList<ReportDataSourceType>())
            {
                var model = new ReportDataSourceViewModel(dataSource);
                availableDataSources.Add(model);

                if (dataSource == currentDataSource)
                {
                    defaultSource = model;
                }
            }


            AvailableReportDataSources = new ObservableCollection<ReportDataSourceViewModel>(availableDataSources);

            // The selector is shown only when there is a real choice, that is two or more sources.
            IsDataSourceSelectionVisible = availableDataSources.Count > 1;
            // Without a match the first source is used; with no sources at all the selection is
            // null.
            CurrentDataSource = defaultSource ?? (availableDataSources.Count > 0 ? availableDataSources[0] : null);

            this.ChangeDataSourceCommand = new DelegateCommand(ChangeDataSource);
        }

        /// <summary>
        /// Reads the backing fields and the current data source selection at the time of the call;
        /// later edits are not reflected in the returned object.
        /// </summary>
        public ScheduledReportSettingsTemplateData GetTemplateData()
        {
            ReportDataSourceViewModel dataSource = CurrentDataSource;

            // A missing source is saved as RawData; the culture name is passed for two arguments.
            return new ScheduledReportSettingsTemplateData(Id, ReportId, _name, _settings,
                ConvertToScheduledReportColumnDataV3(_reportColumns), dataSource?.DataSourceType ?? ReportDataSourceType.RawData, _cultureName, _cultureName,
                CustomTimezoneOlsonId);
        }

        /// <summary>
        /// A null or empty collection gives an empty list. Null entries are skipped, so [a, null,
        /// b] gives two entries.
        /// </summary>
        private static IReadOnlyList<ScheduledReportColumnData> ConvertToScheduledReportColumnDataV3(ReportColumnCollection reportColumns)
        {
            if (reportColumns == null || reportColumns.ReportColumns == null || reportColumns.ReportColumns.Length == 0)
            {
                return new ReadOnlyList<ScheduledReportColumnData>();
            }

            List<ScheduledReportColumnData> columns = new List<ScheduledReportColumnData>(reportColumns.ReportColumns.Length);
            foreach (ReportColumn item in reportColumns.ReportColumns)
            {
                if (item != null)
                {
                    ScheduledReportColumnData convertedColumn = ConvertToScheduledReportColumnDataV3(item);
                    if (convertedColumn != null) {
                        columns.Add(convertedColumn);
                    }
                }
            }
            return new ReadOnlyList<ScheduledReportColumnData>(columns);
        }

        /// <summary>
        /// Only the name, visibility flag and title of a column are carried into the scheduled
        /// data.
        /// </summary>
        private static ScheduledReportColumnData ConvertToScheduledReportColumnDataV3(ReportColumn reportColumn)
        {
            if (reportColumn == null)
            {
                return null;
            }

            return new ScheduledReportColumnData(reportColumn.Name, reportColumn.IsVisible, reportColumn.Title);
        }
    }
}
