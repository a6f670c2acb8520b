/*
 * Drives a dockable charts panel for one unit and one time period, described by a ChartsRequest.
 * The chart catalog is built from the request's custom charts plus sensor groups from the unit's
 * terminal profile, or taken from ChartsComputedDataProvider when computed data is used. A
 * selector dialog lets the user pick charts, and the sensor choice is saved per unit through
 * SettingsController. Statistics for the picked sensors are then requested and turned into chart
 * series, shown as SensorChart controls that share selection and tracking state through two-way
 * bindings to this view model. Loading sets IsBusy, and ShowCharts or ShowError finish on the UI
 * thread. A click on a chart either raises CurrentTimeChanged or draws the unit's icon on the map
 * layer, depending on whether a track is associated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Scout.Explorer.Modules.Charts.ChartsSelector;
using Scout.Explorer.Modules.Charts.ChartsSelector.Charts;
using Scout.Explorer.Modules.Charts.Layer;
using Scout.Explorer.Modules.Charts.Properties;
using Scout.Explorer.Modules.Charts.Settings;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Charts;
using Scout.Plugins.Core.Client.Charts;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.TrackStatistics;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.CoreStatistics.Navigation;
using Scout.Plugins.Core.CoreStatistics.Navigation.Snf;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.CoreStatistics.Stpm;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Speed;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Map.Client;

namespace Scout.Explorer.Modules.Charts.Controller
{
    /// <summary>
    /// Hosts the chart panel as an IDockable. CanUserClose is always true, and OnUserClosing tears
    /// the panel down and raises Closed.
    /// </summary>
    public class ChartsControllerViewModel : ViewModelBase, IDockable
    {
        public bool CanUserClose
        {
            get { return true; }
        }

        #region Private fields

        /// <summary>
        /// Map layer that receives the unit icon for a clicked time when no track is associated. It
        /// is erased on close and before each redraw.
        /// </summary>
        private readonly ChartUnitIconLayer _layer;
        /// <summary>
        /// Backing delegate for the Closed event, invoked once per OnUserClosing.
        /// </summary>
        private EventHandler _closed;

        /// <summary>
        /// Navigation points from the last non-computed statistics request. They fill the flat
        /// segments in CreateSensorChartInfo and supply the location for a chart click.
        /// </summary>
        private NavigationFiltrationStatistics _currentNavigationStatistics;
        /// <summary>
        /// Sensor value series from the last non-computed request, read by ShowCharts when a sensor
        /// chart has no ChartInfo yet.
        /// </summary>
        private SensorsStatistics _currentSensorsStatistics;
        /// <summary>
        /// Movement and stop periods, requested only when no track is associated. The click handler
        /// uses them to choose between the moving and the stopped icon.
        /// </summary>
        private TrackPeriodsMileageStatistics _currentTrackPeriodsMileageStatistics;

        /// <summary>
        /// True means chart clicks are forwarded through CurrentTimeChanged. False means the icon
        /// is drawn here and mileage periods are requested.
        /// </summary>
        private bool _hasAssociatedTrack;
        /// <summary>
        /// When true, catalog building, statistics, chart data and click locations all come from
        /// _chartsComputedDataProvider instead of the profile and statistics services. SetCharts
        /// always resets it to false.
        /// </summary>
        private bool _isUsingComputedData;
        private readonly ChartsComputedDataProvider _chartsComputedDataProvider;
        /// <summary>
        /// Gate for ChangeIndicator, which ignores calls while this is false.
        /// </summary>
        private bool _isVisible;

        private ChartsRequest _currentRequest;
        private string _errorText;
        /// <summary>
        /// Per-unit saved sensor selection. It stays null until the settings callback from the
        /// constructor assigns it, and RequestShowCharts draws nothing while it is null.
        /// </summary>
        private SensorChartSetting _chartSettings;
        /// <summary>
        /// One SensorChart control per shown chart: custom charts first, then sensor charts. The
        /// same collection instance is kept and only emptied, never replaced.
        /// </summary>
        private readonly ObservableCollection<SensorChart> _charts;
        /// <summary>
        /// Thin slider-only control built from the last non-empty main chart's data.
        /// </summary>
        private SensorChart _selectionChart;
        private DateTimeRange? _selectionRange;
        private DateTime? _trackingDate;
        private SmartChartSelectionRange? _selectionAreaXRange;
        /// <summary>
        /// Cached chart catalog. An empty array means it is not built yet, and the private
        /// SelectCharts then builds it before opening the dialog.
        /// </summary>
        private ChartGroupViewModel[] _availableCharts;
        private readonly DelegateCommand _selectChartsCommand;
        private readonly DelegateCommand _showAllCommand;
        private readonly DelegateCommand<double?> _adjustChartSizeCommand;

        #endregion
        #region Public events

        public event EventHandler Closed
        {
            add { _closed += value; }
            remove { _closed -= value; }
        }

        #endregion Public events
        #region Properties
        /// <summary>
        /// Set by the owner of the panel; while it is false, external indicator moves are dropped.
        /// </summary>
        internal bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public ChartsRequest CurrentRequest
        {
            get
            {
                return _currentRequest;
            }

            // Besides CurrentRequest, the IsTrackChartsPage notification is raised here only when
            // a track is associated. The dialog callback raises it for the other case.
            set
            {
                _currentRequest = value;
                RaisePropertyChanged("CurrentRequest");
                if (_hasAssociatedTrack)
                {
                    RaisePropertyChanged("IsTrackChartsPage");
                }
            }
        }

        /// <summary>
        /// Derived from ErrorText. Because the ErrorText setter raises both notifications, bindings
        /// to HasError stay in step.
        /// </summary>
        public bool HasError
        {
            get { return !String.IsNullOrEmpty(ErrorText); }
        }

        public string ErrorText
        {
            get
            {
                return _errorText;
            }

            set
            {
                _errorText = value;
                RaisePropertyChanged("ErrorText");
                RaisePropertyChanged("HasError");
            }
        }

        /// <summary>
        /// Empty when there is no request or unit. Otherwise it is the unit name, then " [ ", then
        /// the begin short date and long time, then the end short date and long time, built by
        /// plain concatenation.
        /// </summary>
        public string Title
        {
            get
            {
                var request = CurrentRequest;
                var unit = request?.Unit;
                if (request == null || unit == null) return String.Empty;
                var title = String.Empty;
                title += String.Format("{0}", unit.Name);
                title += String.Format(" [ {0}", request.RequestPeriod.Begin.ToShortDateString());
                title += String.Format(" {0}", request.RequestPeriod.Begin.ToLongTimeString());
                title += String.Format("{0}", request.RequestPeriod.End.ToShortDateString());
                title += String.Format(" {0}", request.RequestPeriod.End.ToLongTimeString());
                return title;
            }
        }

        #endregion Properties

        #region Bound properties

        /// <summary>
        /// Read-only reference to the collection. ClearCharts empties it, and ShowCharts and
        /// AdjustChartSize change it in place.
        /// </summary>
        public ObservableCollection<SensorChart> Charts
        {
            get { return _charts; }
        }

        public SensorChart SelectionChart
        {
            get
            {
                return _selectionChart;
            }

            set
            {
                _selectionChart = value;
                RaisePropertyChanged("SelectionChart");
            }
        }

        /// <summary>
        /// Shared by every main chart and the selector chart through two-way bindings, so a change
        /// from any one control reaches all of them. ShowCharts and ShowError reset it to null.
        /// </summary>
        public DateTimeRange? SelectionRange
        {
            get
            {
                return _selectionRange;
            }

            set
            {
                _selectionRange = value;
                RaisePropertyChanged("SelectionRange");
            }
        }

        /// <summary>
        /// Bound two-way to each main chart. The click handler reads the clicked control's own
        /// TrackingDate rather than this property.
        /// </summary>
        public DateTime? TrackingDate
        {
            get
            {
                return _trackingDate;
            }

            set
            {
                _trackingDate = value;
                RaisePropertyChanged("TrackingDate");
            }
        }

        /// <summary>
        /// Bound only to the main charts; the selector chart does not take part.
        /// </summary>
        public SmartChartSelectionRange? SelectionAreaXRange
        {
            get
            {
                return _selectionAreaXRange;
            }

            set
            {
                _selectionAreaXRange = value;
                RaisePropertyChanged("SelectionAreaXRange");
            }
        }

        #endregion Bound properties

        #region Commands

        /// <summary>
        /// Always executable. It opens the chart selector for the current request with no
        /// completion callback.
        /// </summary>
        public DelegateCommand SelectChartsCommand
        {
            get { return _selectChartsCommand; }
        }

        public DelegateCommand ShowAllCommand
        {
            get { return _showAllCommand; }
        }

        /// <summary>
        /// The parameter is the full height available to the charts; a null value is ignored.
        /// </summary>
        public DelegateCommand<double?> AdjustChartSizeCommand
        {
            get { return _adjustChartSizeCommand; }
        }

        #endregion Commands

        #region Constructors

        public ChartsControllerViewModel(ChartUnitIconLayer layer)
        {
            // Defaults to forwarding clicks through CurrentTimeChanged until SelectCharts or
            // SetCharts says otherwise.
            _hasAssociatedTrack = true;
            _layer = layer;
            _availableCharts = new ChartGroupViewModel[0];
            // The lambda defers the call, so creating this command before _charts is assigned is
            // harmless.
            _selectChartsCommand = new DelegateCommand(() => SelectCharts(), () => true);
            _charts = new ObservableCollection<SensorChart>();
            // Runs on the new, empty collection and mainly leaves SelectionChart null.
            ClearCharts();
            _showAllCommand = new DelegateCommand(ShowAll, () => true);
            _adjustChartSizeCommand = new DelegateCommand<double?>(AdjustChartSize);
            _chartsComputedDataProvider = new ChartsComputedDataProvider();
            // The settings arrive through a callback, and _chartSettings is null until that
            // callback assigns it.
            SettingsController.Instance.GetSettings<SensorChartSetting>(setting => { _chartSettings = setting; });
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Entry point for choosing charts through the dialog. A request without a unit does
        /// nothing and the callback never runs. The catalog is reset so it is rebuilt for this
        /// request. If every selected sensor already has a ChartInfo, the dialog opens straight
        /// away; otherwise a default sensor selection is filled in first.
        /// </summary>
        internal void SelectCharts(ChartsRequest request, bool hasAssociatedTrack, bool isSelectingComputedCharts, Action onChartsSelectedCallbackAction)
        {
            if (request?.Unit == null) return;
            _availableCharts = new ChartGroupViewModel[0];
            _hasAssociatedTrack = hasAssociatedTrack;
            _isUsingComputedData = isSelectingComputedCharts;
            CurrentRequest = request;

            var sensorCharts = CurrentRequest.SensorCharts;
            // All returns true for an empty dictionary, so a non-null but empty SensorCharts skips
            // the default selection.
            if (sensorCharts != null && sensorCharts.All(s => s.Value != null))
            {
                SelectCharts(onChartsSelectedCallbackAction);
                return;
            }
            // When no saved settings exist for the unit, FillCurrentRequestWithChartSettings also
            // caches the built catalog in _availableCharts, so SelectCharts can reuse it.
            // Otherwise SelectCharts builds the catalog again.
            RequestCreateChartsProfile(CurrentRequest, _isUsingComputedData, _chartsComputedDataProvider, charts => { FillCurrentRequestWithChartSettings(CurrentRequest, charts); SelectCharts(onChartsSelectedCallbackAction); });
        }

        /// <summary>
        /// Shows charts directly, without the dialog, and always uses non-computed data. Which
        /// charts appear follows the request's dictionaries, or the saved per-unit settings when
        /// SensorCharts is null.
        /// </summary>
        public void SetCharts(ChartsRequest request, bool hasAssociatedTrack = true)
        {
            if (request == null) return;
            _isUsingComputedData = false;
            _hasAssociatedTrack = hasAssociatedTrack;
            Clear();
            CurrentRequest = request;
            RequestShowCharts(request, _chartSettings);
        }

        /// <summary>
        /// Clears the panel only when the given request equals the current one. CurrentRequest
        /// itself is left in place.
        /// </summary>
        public void UnsetCharts(ChartsRequest request)
        {
            if (request == null) return;
            var currentRequest = CurrentRequest;
            if (currentRequest == null) return;
            if (!currentRequest.Equals(request)) return;
            Clear();
        }

        /// <summary>
        /// Removes the chart controls and forgets the catalog. CurrentRequest and ErrorText are not
        /// touched.
        /// </summary>
        public void Clear()
        {
            DisposeChartsControl();
            _availableCharts = new ChartGroupViewModel[0];
        }

        /// <summary>
        /// Raised from a chart click only when a track is associated, carrying the clicked chart's
        /// tracking date.
        /// </summary>
        public event EventHandler<DateTimeEventArgs> CurrentTimeChanged;

        /// <summary>
        /// Moves the indicator line of every chart to the given time. It is ignored while the panel
        /// is hidden, has no request, or is still loading (IsBusy).
        /// </summary>
        public void ChangeIndicator(DateTime time)
        {
            if (!IsVisible) return;
            if (CurrentRequest == null) return;
            if (IsBusy) return;
            var charts = Charts ?? new ObservableCollection<SensorChart>();
            foreach (var chart in charts)
            {
                if (chart != null)
                {
                    chart.IndicatorDate = time;
                }
            }
        }

        #endregion Public methods

        #region Event handlers

        /// <summary>
        /// cancel is never set, so closing always proceeds. Charts are cleared, the map icon is
        /// removed, and Closed is raised.
        /// </summary>
        public void OnUserClosing(ref bool cancel)
        {
            Clear();
            _layer.EraseIcon();
            _closed?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Works in two phases. With no cached catalog it builds one asynchronously and re-enters
        /// once the catalog is non-empty; an empty catalog ends the process silently and the
        /// callback never runs. With a catalog it marks the current choices, shows the dialog, and
        /// on OK writes the choices back and reloads the charts.
        /// </summary>
        private void SelectCharts(Action onChartsSelectedCallbackAction = null)
        {
            var currentRequest = CurrentRequest;
            var availableCharts = _availableCharts ?? new ChartGroupViewModel[0];
            if (availableCharts.Length == 0)
            {
                RequestCreateChartsProfile(currentRequest, _isUsingComputedData, _chartsComputedDataProvider, charts =>
                {
                    // A null catalog from the provider is treated as empty, which stops the
                    // re-entry below.
                    charts = charts ?? new ChartGroupViewModel[0];
                    _availableCharts = charts;
                    if (charts.Length != 0)
                    {
                        SelectCharts(onChartsSelectedCallbackAction);
                    }
                });
                return;
            }
            if (currentRequest?.Unit == null) return;
            if (currentRequest.CustomCharts == null) currentRequest.CustomCharts = new Dictionary<ChartInfo, bool>();
            if (currentRequest.SensorCharts == null) currentRequest.SensorCharts = new Dictionary<SensorDefinition, ChartInfo>();
            // Lazy query over the catalog. It is enumerated again in the dialog callback, where it
            // yields the same view model objects whose IsChecked the dialog changed.
            var charts = availableCharts.Where(group => group != null).SelectMany(group => group.Charts);
            foreach (var chart in charts)
            {
                if (chart == null) continue;
                var customChartVm = chart as CustomChartViewModel;
                if (customChartVm != null)
                {
                    var chartInfo = customChartVm.Chart;
                    if (chartInfo == null) continue;
                    bool value;
                    // A custom chart is ticked only when the request lists it with true; a missing
                    // entry or false leaves it unticked.
                    chart.IsChecked = currentRequest.CustomCharts.TryGetValue(chartInfo, out value) && value;
                }
                var sensorChartVm = chart as SensorChartViewModel;
                if (sensorChartVm != null)
                {
                    if (sensorChartVm.Sensor != null)
                    {
                        // A sensor is ticked when its definition is a key of SensorCharts, whether
                        // or not a ChartInfo is stored for it.
                        var sensorDefinition = sensorChartVm.GetDefinition();
                        ChartInfo chartInfo;
                        chart.IsChecked = currentRequest.SensorCharts.TryGetValue(sensorDefinition, out chartInfo);
                    }
                }
            }
            var chartsSelector = new ChartsSelectorViewModel(availableCharts);
            DialogHelper.ShowWindow(new ChartsSelectorView { Model = chartsSelector }, chartsSelector, dialogResult =>
            {
                // A cancelled or closed dialog (false or null) leaves the request unchanged and
                // skips the callback.
                if (dialogResult != true) return;
                if (!_hasAssociatedTrack) RaisePropertyChanged("IsTrackChartsPage");
                // Sensor choices are replaced by a fresh dictionary with null values, so every
                // ticked sensor's chart is rebuilt from new statistics. Custom charts are instead
                // updated in place, keeping their entries as true or false.
                var sensorCharts = new Dictionary<SensorDefinition, ChartInfo>();
                foreach (var chart in charts)
                {
                    if (chart == null) continue;
                    var customChartVm = chart as CustomChartViewModel;
                    if (customChartVm != null)
                    {
                        var chartInfo = customChartVm.Chart;
                        if (chartInfo == null) continue;
                        currentRequest.CustomCharts[chartInfo] = chart.IsChecked;
                    }
                    var sensorChartVm = chart as SensorChartViewModel;
                    if (sensorChartVm != null)
                    {
                        if (sensorChartVm.Sensor != null)
                        {
                            var sensorDefinition = sensorChartVm.GetDefinition();
                            if (chart.IsChecked) sensorCharts[sensorDefinition] = null;
                        }
                    }
                }
                currentRequest.SensorCharts = sensorCharts;

                // Saves the ticked sensors as this unit's settings and uses the result for the
                // reload, so later SetCharts calls reuse the same choice.
                var maintainedSettings = UpdateSelectedChartSettings(currentRequest.Unit.UnitId, sensorCharts);

                RequestShowCharts(currentRequest, maintainedSettings);
                // Called once the reload has been started; the charts themselves are filled later
                // by ShowCharts.
                onChartsSelectedCallbackAction?.Invoke();
            });
        }

        /// <summary>
        /// Builds a copy of the per-unit map, replaces the entry for unitId with one (type, number,
        /// format) record per selected sensor, then stores and saves it. For example, if unit 7 had
        /// [Speed] and Fuel #0 Original is now ticked alone, unit 7 becomes [Fuel, 0, Original]
        /// while the other units keep their entries. An empty selection stores an empty list.
        /// </summary>
        private SensorChartSetting UpdateSelectedChartSettings(int unitId, Dictionary<SensorDefinition, ChartInfo> sensorCharts)
        {
            var maintainedSettings = _chartSettings ?? new SensorChartSetting();
            var sensorSettingsData = new List<SensorSettingData>(sensorCharts.Count);
            foreach (var sensorChart in sensorCharts)
            {
                sensorSettingsData.Add(
                    new SensorSettingData(sensorChart.Key.SensorType, sensorChart.Key.SensorNumber,
                        sensorChart.Key.Format));
            }

            // The dictionary copy leaves the previous setting object's map unchanged. The indexer
            // initializer adds the unit or overwrites its entry.
            var newSensorSettings = new SensorChartSetting(new Dictionary<int, IReadOnlyList<SensorSettingData>>(maintainedSettings.SensorSettingsByUnit)
            {
                [unitId] = sensorSettingsData
            });

            _chartSettings = newSensorSettings;
            SettingsController.Instance.SaveSetting(newSensorSettings);
            return newSensorSettings;
        }

        /// <summary>
        /// Adds one Original-format chart per sensor whose type is known to SensorManager, skipping
        /// null and unknown sensors; a null list gives an empty group. A Speed sensor also gets a
        /// Converted-format entry built on a new SpeedSensor numbered 0, named with the default
        /// speed name plus "kmh". Callers drop groups that end up empty.
        /// </summary>
        private static ChartGroupViewModel CreateSensorsChartViewModelGroup(IEnumerable<Sensor> sensors, string name)
        {
            var group = new ChartGroupViewModel(name, containsCustomCharts: false);
            foreach (var sensor in sensors ?? new Sensor[0])
            {
                if (sensor == null) continue;
                if (SensorManager.Instance.GetSensorInfo(sensor.SensorType) == null) continue;
                group.Charts.Add(new SensorChartViewModel(new SensorViewModel(sensor, isFormattable: true), SensorValueFormat.Original));
                if (sensor.SensorType == SensorType.Speed)
                {
                    var speedSensorInfo = SensorManager.Instance.GetSensorInfo(SensorType.Speed);
                    var clientSpeedSensor = new SpeedSensor
                    {
                        IsEnabled = true,
                        Name = speedSensorInfo?.GetDefaultName(0) + "kmh",
                        Number = 0
                    };
                    group.Charts.Add(new SensorChartViewModel(new SensorViewModel(clientSpeedSensor, isFormattable: true), SensorValueFormat.Converted));
                }
            }
            return group;
        }
        
        /// <summary>
        /// Builds the catalog and hands it to the callback. The computed path is delegated entirely
        /// to the provider. Otherwise a custom group comes first, then sensor groups are added
        /// after the terminal profile arrives, in the order base, analogue, discrete, logical. As a
        /// side effect the profile is stored on request.Profile, which CreateSensorChartInfo needs
        /// later.
        /// </summary>
        private static void RequestCreateChartsProfile(ChartsRequest request, bool isUsingComputedData, ChartsComputedDataProvider chartsComputedDataProvider, Action<ChartGroupViewModel[]> callback = null)
        {
            if (isUsingComputedData)
            {
                chartsComputedDataProvider.RequestCreateChartsProfile(request, callback);
                return;
            }
            if (request?.Unit == null)
            {
                // Without a unit, the callback receives an empty catalog at once.
                callback?.Invoke(new ChartGroupViewModel[0]);
                return;
            }
            var charts = new List<ChartGroupViewModel>();
            var userCharts = request.CustomCharts ?? new Dictionary<ChartInfo, bool>();
            if (userCharts.Count > 0)
            {
                var customChartsGroup = new ChartGroupViewModel(Resources.ChartSelector_CustomChartsGroupHeader, containsCustomCharts: true);
                foreach (var userChart in userCharts)
                {
                    // Every custom chart in the request is listed whether its flag is true or
                    // false, titled from its ChartInfo.
                    customChartsGroup.Charts.Add(new CustomChartViewModel(userChart.Key, userChart.Key?.Title));
                }
                charts.Add(customChartsGroup);
            }
            UnitsModel.Instance.RequestTerminalProfile(request.Unit, terminalProfile =>
            {
                // Stored before building groups, because CreateSensorChartInfo returns an empty
                // chart when the request has no profile.
                request.Profile = terminalProfile;
                // A missing profile or missing sensor settings still completes, with only the
                // custom group in the catalog.
                if (terminalProfile?.SensorsSettings != null)
                {
                    var baseSensors = terminalProfile.SensorsSettings.GetBaseSensors();
                    var analogueSensors = terminalProfile.SensorsSettings.GetAnalogSensors();
                    var discreteSensors = terminalProfile.SensorsSettings.GetDiscreteSensors();
                    var logicalSensors = terminalProfile.SensorsSettings.GetLogicalSensors();
                    var baseSensorsChartsGroup = CreateSensorsChartViewModelGroup(baseSensors, Resources.ChartSelector_PhysicalParamsGroupHeader);
                    if (baseSensorsChartsGroup.Charts.Count > 0) charts.Add(baseSensorsChartsGroup);
                    var analogueSensorsChartsGroup = CreateSensorsChartViewModelGroup(analogueSensors.OfType<Sensor>(), Resources.ChartSelector_AnalogSensorsGroupHeader);
                    if (analogueSensorsChartsGroup.Charts.Count > 0) charts.Add(analogueSensorsChartsGroup);
                    var discreteSensorsChartsGroup = CreateSensorsChartViewModelGroup(discreteSensors.OfType<Sensor>(), Resources.ChartSelector_DiscreteSensorsGroupHeader);
                    if (discreteSensorsChartsGroup.Charts.Count > 0) charts.Add(discreteSensorsChartsGroup);
                    var logicalSensorsChartsGroup = CreateSensorsChartViewModelGroup(logicalSensors, Resources.ChartSelector_LogicalSensorsGroupHeader);
                    if (logicalSensorsChartsGroup.Charts.Count > 0) charts.Add(logicalSensorsChartsGroup);
                }
                // The callback runs inside the profile callback, so it fires once the profile
                // request completes.
                callback?.Invoke(charts.ToArray());
            });
        }

        /// <summary>
        /// Each control is detached from the click handler and loses its SelectionRange binding
        /// before removal, so removed controls stop writing SelectionRange here. The selector chart
        /// is dropped as well.
        /// </summary>
        private void ClearCharts()
        {
            var charts = Charts;
            if (charts != null)
            {
                foreach (var chart in charts)
                {
                    if (chart != null)
                    {
                        chart.MouseLeftButtonDown -= OnChartMouseLeftButtonDown;
                        chart.ClearValue(SensorChart.SelectionRangeProperty);
                    }
                }
                charts.Clear();
            }
            SelectionChart = null;
        }

        /// <summary>
        /// Delegates straight to ClearCharts.
        /// </summary>
        private void DisposeChartsControl()
        {
            ClearCharts();
        }

        /// <summary>
        /// Calls ResetSelection on every chart, skipping nulls.
        /// </summary>
        private void ShowAll()
        {
            foreach (var chart in Charts ?? new ObservableCollection<SensorChart>())
            {
                chart?.ResetSelection();
            }
        }

        /// <summary>
        /// Shares the given height among the non-empty charts and removes empty ones. The space
        /// each chart takes beyond its ChartHeight (ActualHeight minus ChartHeight) is subtracted
        /// first, and the rest is split evenly with a floor of 100. For example, with a height of
        /// 800 and two charts each 190 actual and 150 chart high, 80 is occupied, and each chart
        /// gets (800 − 80) / 2 = 360. With a height of 200 the share would be 60, which is raised
        /// to 100.
        /// </summary>
        private void AdjustChartSize(double? fullHeight)
        {
            if (!fullHeight.HasValue) return;
            var charts = Charts;
            if (charts == null) return;
            var activeChartsCount = charts.Count(chart => chart != null && !chart.IsEmpty);
            // With no non-empty chart, nothing changes, and empty charts are not removed either.
            if (activeChartsCount == 0) return;
            var totalHeight = charts.Where(chart => chart != null && !chart.IsEmpty).Sum(chart => chart.ActualHeight);
            var emptyChartsHeight = charts.Where(chart => chart != null && !chart.IsEmpty).Sum(chart => chart.ChartHeight);
            var totalOccupiedHeight = totalHeight - emptyChartsHeight;
            var actualTotalHeight = fullHeight.Value - totalOccupiedHeight;
            var newChartHeight = Math.Max(100d, actualTotalHeight / activeChartsCount);
            foreach (var chart in charts.ToArray())
            {
                if (chart != null)
                {
                    if (chart.IsEmpty)
                    {
                        charts.Remove(chart);
                    }
                    else
                    {
                        chart.ChartHeight = newChartHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the panel, then picks one of three ways to fill it. If every sensor already has a
        /// ChartInfo it draws straight away; if sensors are chosen but lack data it fetches
        /// statistics; if no sensor is chosen it builds the catalog, applies the default selection,
        /// then fetches statistics.
        /// </summary>
        private void RequestShowCharts(ChartsRequest request, SensorChartSetting sensorChartSetting)
        {
            ClearCharts();
            var currentRequest = request;
            var unit = currentRequest?.Unit;
            // Returns before setting IsBusy, so a call without request, settings or unit leaves
            // the panel empty and not busy.
            if (currentRequest == null || sensorChartSetting == null || unit == null) return;
            // Stays set until ShowCharts or ShowError resets it, and meanwhile ChangeIndicator
            // ignores calls.
            IsBusy = true;

            var customCharts = currentRequest.CustomCharts;
            if (customCharts == null)
            {
                customCharts = new Dictionary<ChartInfo, bool>();
                currentRequest.CustomCharts = customCharts;
            }
            var sensorCharts = currentRequest.SensorCharts;
            // An empty dictionary also counts as complete, so only the custom charts are drawn.
            if (sensorCharts != null && sensorCharts.All(s => s.Value != null))
            {
                ShowCharts(request);
                return;
            }

            if (sensorCharts != null)
            {
                RequestSensorsStatistics(request, ShowCharts, ShowError);
            }
            else
            {
                RequestCreateChartsProfile(currentRequest, _isUsingComputedData, _chartsComputedDataProvider, charts =>
                {
                    // Applies the saved per-unit selection, or the built-in default, before
                    // statistics are requested for it.
                    FillCurrentRequestWithChartSettings(currentRequest, charts);
                    RequestSensorsStatistics(request, ShowCharts, ShowError);
                });
            }
        }

        /// <summary>
        /// Fetches the data behind the selected sensor charts and reports through exactly one of
        /// the two callbacks when the request completes. The computed path is delegated. Otherwise
        /// the cached statistics are cleared first, so data from a previous request cannot leak
        /// into this one.
        /// </summary>
        private void RequestSensorsStatistics(ChartsRequest request, Action<ChartsRequest> callback, Action<ChartsErrorCode> onErrorCallback)
        {
            if (_isUsingComputedData)
            {
                _chartsComputedDataProvider.RequestChartStatistics(request, callback, onErrorCallback);
                return;
            }
            _currentSensorsStatistics = null;
            _currentNavigationStatistics = null;
            _currentTrackPeriodsMileageStatistics = null;
            var currentRequest = request;
            var unit = currentRequest?.Unit;
            if (unit == null)
            {
                // Reported synchronously, before any service call.
                onErrorCallback(ChartsErrorCode.ProcessingError);
                return;
            }

            var sensors = new List<SensorDefinition>();
            foreach (var sensorCharts in currentRequest.SensorCharts ?? new Dictionary<SensorDefinition, ChartInfo>())
            {
                sensors.Add(sensorCharts.Key);
            }
            // One sensors statistics request covering every selected sensor key, plus navigation
            // points for the flat segments and for the click location.
            var sensorsStatistics = new StatisticsDefinition(CoreStatisticsId.Sensors, new SensorsStatisticsSettings(sensors.ToArray()));
            var navigationStatistics = new StatisticsDefinition(CoreStatisticsId.NavigationFiltration, null);
            // Mileage periods are only needed for icon choice when no track is associated;
            // otherwise this array slot holds null.
            var trackMileageStatistics = _hasAssociatedTrack ? null : new StatisticsDefinition(CoreStatisticsId.TrackPeriodsMileage, null);
            TrackStatisticsModel.Instance.RequestStatistics(unit.UnitId, currentRequest.RequestPeriod, new[] {sensorsStatistics, navigationStatistics, trackMileageStatistics})?.ContinueWith(task =>
            {
                // A faulted or cancelled task becomes ProcessingError, while an empty or null
                // result becomes NoData.
                if (task == null || task.IsFaulted || task.IsCanceled)
                {
                    onErrorCallback(ChartsErrorCode.ProcessingError);
                    return;
                }
                if (task.Result == null || !task.Result.Any())
                {
                    onErrorCallback(ChartsErrorCode.NoData);
                    return;
                }
                // Results are matched by runtime type. A later result of the same type overwrites
                // an earlier one, and other types are ignored.
                foreach (var statistics in task.Result)
                {
                    if (statistics is SensorsStatistics)
                    {
                        _currentSensorsStatistics = statistics as SensorsStatistics;
                    }
                    else if (statistics is NavigationFiltrationStatistics)
                    {
                        _currentNavigationStatistics = statistics as NavigationFiltrationStatistics;
                    }
                    else if (statistics is TrackPeriodsMileageStatistics)
                    {
                        _currentTrackPeriodsMileageStatistics = statistics as TrackPeriodsMileageStatistics;
                    }
                }
                // Runs on the task continuation's thread. ShowCharts marshals its work to the UI
                // thread.
                callback(request);
            });
        }

        /// <summary>
        /// On the UI thread, it clears the charts and the error, then collects the custom charts
        /// flagged true followed by every selected sensor chart. A missing sensor ChartInfo is
        /// built from the cached statistics or the provider and written back into
        /// request.SensorCharts, so the next RequestShowCharts for this request draws without a new
        /// fetch. Finally it adds controls, the selector chart, and clears IsBusy.
        /// </summary>
        private void ShowCharts(ChartsRequest request)
        {
            new Action(() =>
            {
                ClearCharts();
                ErrorText = null;
                    if (request?.Unit == null) return;
                    var customCharts = request.CustomCharts;
                    if (customCharts == null)
                    {
                        customCharts = new Dictionary<ChartInfo, bool>();
                        request.CustomCharts = customCharts;
                    }
                    var sensorCharts = request.SensorCharts;
                    if (sensorCharts == null)
                    {
                        sensorCharts = new Dictionary<SensorDefinition, ChartInfo>();
                        request.SensorCharts = sensorCharts;
                    }
                    var charts = customCharts.Where(chart => chart.Value).Select(chart => chart.Key).ToList();
                    // Iterates over a copy because the loop writes sensorCharts[sensor]; changing
                    // a Dictionary while enumerating it throws InvalidOperationException.
                    foreach (var selectedChart in sensorCharts.ToDictionary(s => s.Key, s => s.Value))
                    {
                        var sensor = selectedChart.Key;
                        ChartInfo chart;
                        if (selectedChart.Value != null)
                        {
                            chart = selectedChart.Value;
                        }
                        else
                        {
                            chart = _isUsingComputedData
                                ? _chartsComputedDataProvider.CreateSensorChartInfo(request, sensor)
                                : CreateSensorChartInfo(request, sensor, _currentSensorsStatistics, _currentNavigationStatistics);
                        }
                        sensorCharts[sensor] = chart;
                        charts.Add(chart);
                    }

                    // Reset before the new controls bind to it, so they start without a selection.
                    SelectionRange = null;
                    var chartsCollection = Charts ?? new ObservableCollection<SensorChart>();
                    foreach (var chartData in charts)
                    {
                        var chartControl = CreateChartControl(chartData);
                        chartsCollection.Add(chartControl);
                    }

                    // The selector follows the last non-empty chart. If there is none,
                    // SelectionChart stays null from ClearCharts.
                    var selChart = Enumerable.LastOrDefault(chartsCollection, chart => chart != null && !chart.IsEmpty);
                    if (selChart != null)
                    {
                        SelectionChart = CreateSelectorChartControl(selChart.ChartData);
                    }
                // Asks the bound button to re-query CanExecute now that loading has ended.
                SelectChartsCommand.RaiseCanExecuteChanged();
                IsBusy = false;
            }).BeginInvokeInUiThread();
        }

        /// <summary>
        /// On the UI thread, it clears the charts and selection, shows the text for the code (which
        /// makes HasError true) and clears IsBusy.
        /// </summary>
        private void ShowError(ChartsErrorCode errorCode)
        {
            new Action(() =>
            {
                ClearCharts();
                ErrorText = ConvertErrorCodeToText(errorCode);
                SelectionRange = null;
                SelectionChart = null;
                SelectChartsCommand.RaiseCanExecuteChanged();
                IsBusy = false;
            }).BeginInvokeInUiThread();
        }

        /// <summary>
        /// Turns one sensor's value series into a single-line chart, returning an empty ChartInfo
        /// when statistics, the sensor series, the request, its profile or the sensor definition is
        /// missing. Between samples the last value is repeated at every navigation timestamp not
        /// marked invalid, so the line follows the navigation timeline. Numeric sensors are drawn
        /// as histograms; bool, ignition and other sensors are drawn as curves.
        /// </summary>
        private static ChartInfo CreateSensorChartInfo(ChartsRequest request, SensorDefinition sensor, SensorsStatistics sensorsStatistics, NavigationFiltrationStatistics navigationStatistics)
        {
            if (sensorsStatistics == null) return new ChartInfo();
            var sensorStatistics = sensorsStatistics.FindSensor(sensor);
            if (sensorStatistics == null) return new ChartInfo();
            if (request == null) return new ChartInfo();
            var terminalProfile = request.Profile;
            if (terminalProfile == null) return new ChartInfo();
            var sensorDefinition = terminalProfile.SensorsSettings?.GetSensor(sensor);
            if (sensorDefinition == null) return new ChartInfo();
            var isBoolGraph = sensorDefinition.ValueType == typeof(bool);
            var isNumericSensor = IsNumericSensor(sensorDefinition);
            var isIgnitionGraph = sensor.SensorType == SensorType.Ignition;
            // Binary here means any sensor that is neither numeric, bool nor ignition, such as
            // string or enum values.
            var isBinaryGraph = !isNumericSensor && !isIgnitionGraph && !isBoolGraph;
            // Non-numeric series start at 0, so navigation points before the first sample are
            // drawn at 0. Numeric series start unknown, and those points are skipped.
            var lastValue = !isNumericSensor ? 0 : default(double?);
            var chartPoints = new List<ChartPoint>();
            var nextNavigationPoints = navigationStatistics?.Points ?? new NavigationPoint[0];
            var nextNavigationPointIndex = 0;
            foreach (var newValue in sensorStatistics.Points ?? new SensorValuePoint[0])
            {
                if (lastValue != null)
                {
                    // Example for a numeric sensor with samples (t1, 5), (t3, null), (t5, 7) and
                    // valid navigation at t2 and t4. At t1 nothing is known yet, so (t1, 5) is
                    // added. At t3, (t2, 5) is added, then (t3, 5) repeats the last value. At t5,
                    // (t4, 5) is added, then (t5, 7).
                    for (; nextNavigationPointIndex < nextNavigationPoints.Length && nextNavigationPoints[nextNavigationPointIndex].Timestamp < newValue.Timestamp; ++nextNavigationPointIndex)
                    {
                        var navigationPoint = nextNavigationPoints[nextNavigationPointIndex];
                        var isValid = navigationPoint.IsNavigationValid;
                        if (isValid != false)
                        {
                            chartPoints.Add(new ChartPoint(nextNavigationPoints[nextNavigationPointIndex].Timestamp, lastValue.Value));
                        }
                    }
                }
                else
                {
                    // Navigation points before the first known value only advance the index and
                    // produce no points.
                    while (nextNavigationPointIndex < nextNavigationPoints.Length && nextNavigationPoints[nextNavigationPointIndex].Timestamp < newValue.Timestamp)
                        ++nextNavigationPointIndex;
                }
                ChartPoint? point = null;
                // A null sample repeats the last value at its own timestamp, or is dropped when no
                // value is known yet.
                if (newValue.Value == null)
                {
                    if (lastValue != null) point = new ChartPoint(newValue.Timestamp, lastValue.Value);
                }
                else
                {
                    var value = !isBinaryGraph ? (isIgnitionGraph ? (Convert.ToByte(newValue.Value) == 1 ? 1 : 0) : Convert.ToDouble(newValue.Value)) : newValue.Value == null ? default(double?) : 0;
                    if (value != null)
                    {
                        // A binary sample yields two points at the same time, 1 and then 0,
                        // marking that a value arrived.
                        if (isBinaryGraph) chartPoints.Add(new ChartPoint(newValue.Timestamp, 1));
                        lastValue = value;
                    }
                    else
                    {
                        value = lastValue;
                    }
                    point = new ChartPoint(newValue.Timestamp, value.Value);
                }
                if (point.HasValue)
                {
                    chartPoints.Add(point.Value);
                }
            }
            // Navigation points after the last sample carry the last value to the end of the
            // series.
            if (lastValue != null)
            {
                for (; nextNavigationPointIndex < nextNavigationPoints.Length; ++nextNavigationPointIndex)
                {
                    var navigationPoint = nextNavigationPoints[nextNavigationPointIndex];
                    var isValid = navigationPoint.IsNavigationValid;
                    if (isValid != false)
                    {
                        chartPoints.Add(new ChartPoint(nextNavigationPoints[nextNavigationPointIndex].Timestamp, lastValue.Value));
                    }
                }
            }
            // Blue line; histogram for numeric sensors and curve for all others.
            var lines = new ChartLineInfo
            {
                Points = chartPoints.ToArray(),
                Stroke = new ChartColorInfo(0, 0, 255),
                LineType = isNumericSensor ? ChartLineType.Histogram : ChartLineType.Curve
            };
            var sensorViewModel = new SensorViewModel(sensorDefinition, isFormattable: true);
            var chart = new ChartInfo
            {
                Lines = new[] {lines},
                Title = ((sensor.Format == SensorValueFormat.Converted) ? sensorViewModel.Name + "kmh" : sensorViewModel.Name),
                DateTimeRange = request.RequestPeriod
            };
            return chart;
        }

        /// <summary>
        /// Chooses which sensors a request shows when it has no sensor selection yet. A saved entry
        /// for the unit wins, even an empty list, which yields no sensor charts. Otherwise the
        /// catalog is cached and the default is built from it.
        /// </summary>
        private void FillCurrentRequestWithChartSettings(ChartsRequest currentRequest, ChartGroupViewModel[] charts)
        {
            IReadOnlyList<SensorSettingData> sensorSettings;
            if (_chartSettings != null && currentRequest.Unit != null && _chartSettings.SensorSettingsByUnit.TryGetValue(currentRequest.Unit.UnitId, out sensorSettings))
            {
                var sensorChartsDefault = new Dictionary<SensorDefinition, ChartInfo>();
                foreach (var sensorSetting in sensorSettings)
                {
                    // Keys get null ChartInfo, so each chart is built from statistics when shown.
                    sensorChartsDefault[new SensorDefinition(sensorSetting.SensorType, sensorSetting.Number, sensorSetting.ValueFormat)] = null;
                }
                currentRequest.SensorCharts = sensorChartsDefault;
                return;
            }

            charts = charts ?? new ChartGroupViewModel[0];
            // Caching here lets the following SelectCharts open the dialog without rebuilding the
            // catalog.
            _availableCharts = charts;

            var sensorCharts = new Dictionary<SensorDefinition, ChartInfo>();
            currentRequest.SensorCharts = sensorCharts;
            // Default: only Original-format entries for Speed sensors of any kind, plus logical
            // Fuel and EngineSpeed sensors.
            foreach (var chart in charts.Where(group => group != null).SelectMany(group => group.Charts).OfType<SensorChartViewModel>())
            {
                if (chart.Format == SensorValueFormat.Converted)
                {
                    continue;
                }
                var sensorChartVm = chart.Sensor;
                if (sensorChartVm == null) continue;
                if (!(sensorChartVm.Sensor is ILogicalSensor) && sensorChartVm.SensorType != SensorType.Speed)
                {
                    continue;
                }
                if (sensorChartVm.SensorType != SensorType.Speed && sensorChartVm.SensorType != SensorType.Fuel && sensorChartVm.SensorType != SensorType.EngineSpeed)
                {
                    continue;
                }
                var sensorDefinition = chart.GetDefinition();
                sensorCharts[sensorDefinition] = null;
            }
        }

        /// <summary>
        /// Moves every chart's indicator to the clicked chart's tracking date; without such a date
        /// the click is ignored. With a track associated, it removes the map icon and raises
        /// CurrentTimeChanged. Otherwise it finds a location for the date and draws the unit icon
        /// there.
        /// </summary>
        private void OnChartMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var trackingDate = (sender as SensorChart)?.TrackingDate;
            if (!trackingDate.HasValue) return;
            foreach (var chart in Charts ?? new ObservableCollection<SensorChart>())
            {
                if (chart != null)
                {
                    chart.IndicatorDate = trackingDate;
                }
            }
            if (_hasAssociatedTrack)
            {
                _layer.EraseIcon();
                CurrentTimeChanged?.Invoke(this, new DateTimeEventArgs(trackingDate.Value));
            }
            else
            {
                var location = default(Scout.Infrastructure.Geo.Location?);
                // Starts with the stopped icon. It switches to the moving icon only when the date
                // falls in a Movement period.
                var icon = CurrentRequest?.Unit?.UnitIconSet?.StoppedIcon;
                var angle = default(short?);
                if (!_isUsingComputedData)
                {
                    foreach (var navigationPoint in _currentNavigationStatistics?.Points ?? new NavigationPoint[0])
                    {
                        var timestamp = navigationPoint.Timestamp;
                        // The first point in list order at or after the clicked time with valid
                        // navigation is used, and the loop stops there.
                        if (timestamp < trackingDate.Value) continue;
                        var isValid = navigationPoint.IsNavigationValid;
                        if (isValid != true) continue;
                        location = navigationPoint.Navigation.Location;
                        angle = navigationPoint.Navigation.Angle;
                        // A Movement period selects the moving icon. Any other period keeps the
                        // stopped icon and forces the angle to 0. With no matching period, the
                        // stopped icon keeps the navigation heading.
                        foreach (var period in _currentTrackPeriodsMileageStatistics?.Periods ?? new TrackPeriodMileage[0])
                        {
                            if (period.Period.Contains(trackingDate.Value))
                            {
                                if (period.PeriodType == TrackPeriodType.Movement) icon = CurrentRequest?.Unit?.UnitIconSet?.MovingIcon;
                                else angle = 0;
                                break;
                            }
                        }
                        break;
                    }
                }
                else
                {
                    TrackPeriodType? iconType;
                    // The provider gives no heading, so this path always draws the icon with angle
                    // 0.
                    location = _chartsComputedDataProvider.GetLocationByDateTime(trackingDate.Value, out iconType);
                    if (iconType == TrackPeriodType.Movement) icon = CurrentRequest?.Unit?.UnitIconSet?.MovingIcon;
                    else angle = 0;
                }
                // Nothing is drawn when no location was found or the unit has no icon for the
                // chosen state.
                if (location != null && icon != null)
                {
                    _layer.EraseIcon();
                    _layer.DrawIcon(icon.Value, location.Value, angle ?? 0);
                    // Passes the location to MapsController.SetMapCenterIfOutOfBounds after
                    // drawing the icon.
                    MapsController.Instance.SetMapCenterIfOutOfBounds(location.Value);
                }
            }
        }

        /// <summary>
        /// Creates a main chart 150 high without the range slider. Its selection range, tracking
        /// date and selection area are bound two-way to this view model, so all main charts share
        /// them. The click handler attached here is removed again in ClearCharts.
        /// </summary>
        private SensorChart CreateChartControl(ChartInfo chart)
        {
            var chartControl = new SensorChart
            {
                IsSelectionRangeSliderVisible = false,
                VerticalAxisWidth = 42,
                ChartHeight = 150,
                ChartData = chart
            };
            chartControl.SetBinding(SensorChart.SelectionRangeProperty, new Binding("SelectionRange")
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            chartControl.SetBinding(SensorChart.TrackingDateProperty, new Binding("TrackingDate")
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            chartControl.SetBinding(SensorChart.SelectionAreaXRangeProperty, new Binding("SelectionAreaXRange")
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            chartControl.MouseLeftButtonDown += OnChartMouseLeftButtonDown;
            return chartControl;
        }

        /// <summary>
        /// Creates a 30-high control that shows only the range slider. Only SelectionRange is
        /// bound, so dragging the slider changes the selection on every main chart; no click
        /// handler is attached.
        /// </summary>
        private SensorChart CreateSelectorChartControl(ChartInfo chart)
        {
            var chartControl = new SensorChart
            {
                IsChartAreaVisible = false,
                IsSelectionRangeSliderVisible = true,
                VerticalAxisWidth = 42,
                ChartHeight = 30,
                ChartData = chart
            };
            chartControl.SetBinding(SensorChart.SelectionRangeProperty, new Binding("SelectionRange")
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            return chartControl;
        }

        /// <summary>
        /// True only for integral, floating-point and decimal value types. Enums are excluded first
        /// because Type.GetTypeCode of an enum returns the code of its underlying integer type.
        /// Bool, char and DateTime fall to the default case.
        /// </summary>
        private static bool IsNumericSensor(Sensor sensor)
        {
            if (sensor?.ValueType == null) return false;
            var type = sensor.ValueType;
            if (!type.IsValueType) return false;
            if (type.IsEnum) return false;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Any code without its own case, ProcessingError included, gets the processing-error text.
        /// </summary>
        private static string ConvertErrorCodeToText(ChartsErrorCode errorCode)
        {
            switch (errorCode)
            {
                case ChartsErrorCode.Timeout:
                    return Resources.ChartController_ComputedChartErrorText_Timeout;
                case ChartsErrorCode.NotLicensed:
                    return Resources.ChartController_ComputedChartErrorText_NotLicensed;
                case ChartsErrorCode.NoData:
                    return Resources.ChartController_ComputedChartErrorText_NoData;
                default:
                    return Resources.ChartController_ComputedChartErrorText_ProcessingError;
            }
        }

        #endregion Private methods
    }
}
