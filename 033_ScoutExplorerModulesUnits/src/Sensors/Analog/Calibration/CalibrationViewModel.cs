/*
 * Edits the Adc-to-calibration table of one analog sensor of a unit and charts that sensor's
 * recorded values over a chosen period. Each table row is a CalibrationDataViewModel whose edits
 * redraw a small line graph and mark the dialog changed, and ApplyCalibrationTable turns the rows
 * into CalibrationPoints. Building the chart first applies the table and then requests sensor and
 * navigation-validation statistics for the period. The raw values are optionally mapped through
 * the table by interpolation and plotted with ignition bars, with hold-over points added where
 * navigation was invalid. Rows can be copied to and pasted from the clipboard as "adc;calibration"
 * text lines, and the dialog reports its outcome through Completed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Explorer.Modules.Units.Sensors.Analog.Calibration.Charts;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Plugins.Core.Charts;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.TrackStatistics;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.CoreStatistics.Navigation;
using Scout.Plugins.Core.CoreStatistics.Navigation.Snv;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.CoreStatistics.Ss.Analog;
using Scout.Plugins.Core.CoreStatistics.Ss.Discrete;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Statistics;
using Clipboard = System.Windows.Clipboard;
using ExternalException = System.Runtime.InteropServices.ExternalException;
using MessageBox = System.Windows.MessageBox;
using Resources = Scout.Explorer.Modules.Units.Properties.Resources;

namespace Scout.Explorer.Modules.Units.Sensors.Analog.Calibration
{
    public class CalibrationViewModel : ViewModelBase, IDialog
    {
        #region Constants

        /// <summary>
        /// Colour of the plotted sensor line; CalibrationBrush exposes the same colour to the view
        /// so the legend matches the chart.
        /// </summary>
        private static readonly ChartColorInfo CalibrationColor = new ChartColorInfo(255, 0, 0, 255);
        /// <summary>
        /// Fill of the ignition bars; IgnitionBrush gives the view the same colour.
        /// </summary>
        private static readonly ChartColorInfo IgnitionColor = new ChartColorInfo(179, 232, 240, 204);

        #endregion

        #region Data members

        /// <summary>
        /// Points used for interpolation when the chart is built in calibrated mode and the result
        /// read after OK; the constructor fills it from the sensor and ApplyCalibrationTable
        /// refreshes it from the table rows.
        /// </summary>
        private CalibrationPoint[] calibrationPoints;
        private readonly UnitViewModel _unit;
        private readonly AnalogSensor _calibrationSensor;
        private DateTime _beginDateTime;
        private bool _isBeginDateTimeValid = true;
        private DateTime _endDateTime;
        private bool _isEndDateTimeValid = true;
        private ObservableCollection<ChartMode> calibrationModes;
        private ChartMode _selectedChartMode;
        private ChartInfo _chartInfo;
        private bool _buildPressed;
        private bool _hasIgnition;
        private ObservableCollection<CalibrationDataViewModel> calibrationTable;
        private CalibrationDataViewModel _calibrationTableSelectedItem;
        private FrameworkElement _calibrationChartControl;
        /// <summary>
        /// Statistics reuse slots that RequestSensorsStatistics checks; both date setters null them
        /// so a changed period always triggers a new request.
        /// </summary>
        private SensorsStatistics _loadedSensorStatistics;
        private NavigationValidationStatistics _loadedNavigationtatistics;

        /// <summary>
        /// Digital sensor with a null number, formatted as plain values; the same instance is used
        /// to build the request and to find the ignition series in the reply, so both must stay
        /// identical.
        /// </summary>
        private readonly SensorDefinition _ignitionSensorDescriptor = new SensorDefinition(SensorType.Digital, null,
            SensorValueFormat.Value);

        #endregion

        #region Properties

        /// <summary>
        /// Set only by the three-argument constructor; it gates both copying and the paste check,
        /// so a view model built with the two-argument constructor leaves it false.
        /// </summary>
        public readonly bool CanEdit;

        private DelegateCommand addCommand;
        private DelegateCommand copyToClipboardCommand;
        private DelegateCommand pasteFromClipboardCommand;
        private DelegateCommand refreshPasteEnabilityCommand;
        private DelegateCommand<CalibrationDataViewModel> deleteCommand;
        private DelegateCommand buildChartCommand;
        private DelegateCommand okCommand;
        private DelegateCommand cancelCommand;
        private bool _isPasteEnabled;
        /// <summary>
        /// Backing field of ClipboardSubstitude.
        /// </summary>
        private static string clipboardSubstitude;

        public Brush CalibrationBrush
        {
            get
            {
                // A new brush is built on each read from the shared ChartColorInfo, so the view
                // colour cannot drift from the chart colour.
                return new SolidColorBrush(Color.FromArgb(CalibrationColor.Alpha, CalibrationColor.Red,
                    CalibrationColor.Green, CalibrationColor.Blue));
            }
        }

        public Brush IgnitionBrush
        {
            get
            {
                // Same conversion as CalibrationBrush, applied to the ignition colour.
                return new SolidColorBrush(Color.FromArgb(IgnitionColor.Alpha, IgnitionColor.Red,
                    IgnitionColor.Green, IgnitionColor.Blue));
            }
        }

        public CalibrationPoint[] CalibrationPoints
        {
            get { return calibrationPoints; }
            private set { calibrationPoints = value; }
        }

        /// <summary>
        /// Sets the period to the whole current day, from 00:00:00 to 23:59:59. It goes through the
        /// public setters, so BuildChartCommand must already exist when this runs.
        /// </summary>
        private void InitCalibrationPeriod()
        {
            DateTime now = DateTimeHelper.Now;
            BeginDateTime = now.Date;
            now = DateTimeHelper.Now;
            DateTime end = now.Date;
            // The three additions move the end from midnight to the last whole second of the same
            // day.
            end = end.AddHours(23);
            end = end.AddMinutes(59);
            end = end.AddSeconds(59);
            EndDateTime = end;
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public DateTime? BeginDateTime
        {
            // A null assignment marks the bound invalid but keeps the last good value in the
            // field; the getter hides it and reports null while the flag is down.
            get { return _isBeginDateTimeValid ? _beginDateTime : (DateTime?)null; }
            set
            {
                // Null only clears the valid flag; the stored value and the statistics cache stay
                // as they were.
                _isBeginDateTimeValid = value != null;
                if (value != null && _beginDateTime != value.Value)
                {
                    _loadedSensorStatistics = null;
                    _loadedNavigationtatistics = null;
                    _beginDateTime = value.Value;
                    // Keeps begin not after end by moving end to begin's day at end's old time of
                    // day, or to begin itself if that is still earlier. Example: with end at day 3
                    // 08:00 and begin set to day 5 10:00, day 5 08:00 is before begin, so end
                    // becomes day 5 10:00.
                    if (_beginDateTime > _endDateTime)
                    {
                        DateTime newDateTime = _beginDateTime.Date.Add(_endDateTime.TimeOfDay);
                        _endDateTime = newDateTime > _beginDateTime ? newDateTime : _beginDateTime;
                        RaisePropertyChanged("EndDateTime");
                    }
                }
                // These notifications run even when the value did not change, so validation and
                // the build command's enabled state are re-evaluated on every assignment.
                RaisePropertyChanged("BeginDateTime");
                RaisePropertyChanged("IsValid");
                BuildChartCommand.RaiseCanExecuteChanged();
            }
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public DateTime? EndDateTime
        {
            get { return _isEndDateTimeValid ? (DateTime?)_endDateTime : null; }
            set
            {
                // Mirror of the BeginDateTime setter with the roles of the two bounds swapped.
                _isEndDateTimeValid = value != null;
                if (value != null && _endDateTime != value.Value)
                {
                    _loadedSensorStatistics = null;
                    _loadedNavigationtatistics = null;
                    _endDateTime = value.Value;
                    // Moves begin to end's day at begin's old time of day, or to end itself if
                    // that is still later. Example: begin day 5 10:00 and end set to day 3 08:00
                    // give day 3 10:00, which is after end, so begin becomes day 3 08:00.
                    if (_beginDateTime > _endDateTime)
                    {
                        DateTime newDateTime = _endDateTime.Date.Add(_beginDateTime.TimeOfDay);
                        _beginDateTime = newDateTime < _endDateTime ? newDateTime : _endDateTime;
                        RaisePropertyChanged("BeginDateTime");
                    }
                }
                RaisePropertyChanged("EndDateTime");
                RaisePropertyChanged("IsValid");
                BuildChartCommand.RaiseCanExecuteChanged();
            }
        }

        public override bool IsValid
        {
            // Adds the two date flags to the base checks, so a cleared date field makes the whole
            // dialog invalid.
            get { return base.IsValid && _isBeginDateTimeValid && _isEndDateTimeValid; }
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public override string this[string columnName]
        {
            get
            {
                // Base validation messages take precedence; the date error is only returned when
                // the base has nothing to report for that column.
                string result = base[columnName];
                if (!string.IsNullOrEmpty(result)) return result;
                if (columnName == "BeginDateTime" && !_isBeginDateTimeValid)
                    return Infrastructure.Client.Properties.Resources.Validation_DateTimeError;
                if (columnName == "EndDateTime" && !_isEndDateTimeValid)
                    return Infrastructure.Client.Properties.Resources.Validation_DateTimeError;
                return null;
            }
        }

        /// <summary>
        /// Mode 0 plots raw values and mode 1 plots calibrated values; ShowChart and Calibrate test
        /// for Id 1.
        /// </summary>
        private void InitChart()
        {
            ChartModes = new ObservableCollection<ChartMode>()
            {
                new ChartMode(0, Resources.AnalogCalibration_InitialValuesOfTimeModeTitle),
                new ChartMode(1, Resources.AnalogCalibration_CalibrationValuesOfTimeModeTitle)
            };

            // Assigns the field rather than the property, so construction does not trigger
            // Calibrate and a statistics request.
            _selectedChartMode = ChartModes.FirstOrDefault();
        }

        public ObservableCollection<ChartMode> ChartModes
        {
            get { return calibrationModes; }
            private set { calibrationModes = value; }
        }

        public ChartMode SelectedChartMode
        {
            get { return _selectedChartMode; }
            // Any real change of mode rebuilds the chart at once through Calibrate, even if Build
            // was never pressed.
            set
            {
                if (_selectedChartMode == value) return;
                _selectedChartMode = value;
                RaisePropertyChanged("SelectedChartMode");
                Calibrate();
            }
        }

        public ChartInfo ChartInfo
        {
            get { return _chartInfo; }
            set
            {
                _chartInfo = value;
                RaisePropertyChanged("ChartInfo");
            }
        }

        public bool IsChartVisible
        {
            // Becomes true on the first build and is never reset, so the chart stays visible
            // afterwards.
            get { return _buildPressed; }
        }

        public bool HasIgnition
        {
            get { return _hasIgnition; }
            set
            {
                _hasIgnition = value;
                RaisePropertyChanged("HasIgnition");
            }
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private void ShowChart(ChartPoint[] calibrationPoints, ChartPoint[] ignitionPoints, NavigationPoint[] navigationPoints)
        {
            // Builds the chart model from sensor and ignition series. Each series gets an extra
            // point at every navigation point with IsNavigationValid == false, holding the last
            // real value before it, so invalid-navigation gaps are drawn flat. Example: line
            // values at times 10 and 30 with an invalid navigation point at 20 give points 10, 20
            // and 30, where 20 repeats the value at 10. It expects navigationPoints in ascending
            // timestamp order, since one index walks through them once per series.
            string yLabel = SelectedChartMode.Id == 1 ? Resources.AnalogCalibration_AdcCalibratedLabel : Resources.AnalogCalibration_AdcLabel;
            double? firstLastCalibrationValue = null;
            int navIdx = 0;
            List<ChartPoint> lineChartPoints = new List<ChartPoint>();
            foreach (ChartPoint calibrationPoint in calibrationPoints ?? new ChartPoint[0])
            {
                // No gap points are added before the first sensor value, since there is nothing to
                // hold yet; navigation points before it are simply skipped by the next pass.
                if (firstLastCalibrationValue.HasValue )
                {
                    for (; navIdx < navigationPoints.Length && navigationPoints[navIdx].Timestamp < calibrationPoint.Timestamp; navIdx++)
                    {
                        NavigationPoint pnt = navigationPoints[navIdx];
                        // A null IsNavigationValid is treated like true, so only explicit false
                        // produces a gap point.
                        if (pnt.IsNavigationValid != false) continue;
                        lineChartPoints.Add(new ChartPoint(navigationPoints[navIdx].Timestamp, firstLastCalibrationValue.Value));
                    }                    
                }
                lineChartPoints.Add(new ChartPoint(calibrationPoint.Timestamp, calibrationPoint.Value));
                firstLastCalibrationValue = calibrationPoint.Value;
            }

            // Adds gap points for invalid navigation after the last sensor value, up to the end of
            // the navigation series.
            if (firstLastCalibrationValue.HasValue)
            {
                for (; navIdx < navigationPoints.Length; navIdx++)
                {
                    NavigationPoint pnt = navigationPoints[navIdx];
                    if (pnt.IsNavigationValid != false) continue;
                    lineChartPoints.Add(new ChartPoint(navigationPoints[navIdx].Timestamp, firstLastCalibrationValue.Value));
                }                    
            }

            ChartLineInfo lineChartInfo = new ChartLineInfo
            {
                Stroke = CalibrationColor,
                Points = lineChartPoints.ToArray()
            };

            double? lastIgnitionTruePoint = null;
            // The navigation index restarts so the ignition series is walked through the
            // navigation points independently of the line series.
            navIdx = 0;
            List<ChartPoint> barPoints = new List<ChartPoint>();
            foreach (ChartPoint ignitionPoint in ignitionPoints ?? new ChartPoint[0])
            {
                if (lastIgnitionTruePoint.HasValue)
                {
                    for (; navIdx < navigationPoints.Length && navigationPoints[navIdx].Timestamp < ignitionPoint.Timestamp; navIdx++)
                    {
                        NavigationPoint pnt = navigationPoints[navIdx];
                        if (pnt.IsNavigationValid != false) continue;
                        barPoints.Add(new ChartPoint(navigationPoints[navIdx].Timestamp, lastIgnitionTruePoint.Value));
                    }
                }
                // Like the line pass, each ignition value is added to barPoints after the gap
                // markers that come before it.
                barPoints.Add(new ChartPoint(ignitionPoint.Timestamp, ignitionPoint.Value));
                lastIgnitionTruePoint = ignitionPoint.Value;
            }

            // Same trailing pass as for the line, holding the last ignition bar height.
            if (lastIgnitionTruePoint.HasValue)
            {
                for (; navIdx < navigationPoints.Length; navIdx++)
                {
                    NavigationPoint pnt = navigationPoints[navIdx];
                    if (pnt.IsNavigationValid != false) continue;
                    barPoints.Add(new ChartPoint(navigationPoints[navIdx].Timestamp, lastIgnitionTruePoint.Value));
                }
            }

            // No bar series is built when there are no ignition points; HasIgnition follows that
            // so the view can hide the ignition legend.
            ChartLineInfo barChartInfo = ignitionPoints != null && ignitionPoints.Length > 0 ? new ChartLineInfo
            {
                IsTrackable = false,
                Points = barPoints.ToArray(),
                LineType = ChartLineType.Bar,
                Thickness = 0,
                Stroke = new ChartColorInfo(0, 0, 0, 0),
                Fill = IgnitionColor
            } : null;
            HasIgnition = barChartInfo != null;

            // The x-axis range is pinned to the chosen period only when both bounds are valid;
            // otherwise the chart's own range is used.
            DateTimeRange? dateTimeRange = null;
            if (BeginDateTime != null && EndDateTime != null)
                dateTimeRange = new DateTimeRange(BeginDateTime.Value, EndDateTime.Value);

            ChartInfo chartInfo = new ChartInfo
            {
                Title = string.Empty,
                XAxisLabel = Resources.AnalogCalibration_DateLabel,
                YAxisLabel = yLabel,
                Lines = barChartInfo == null ? new[] { new ChartLineInfo(), lineChartInfo } : new[] { barChartInfo, lineChartInfo },
                IsLegendVisible = false
            };
            if (dateTimeRange != null)
                chartInfo.DateTimeRange = dateTimeRange.Value;

            ChartInfo = chartInfo;
            // Clears the busy flag set by Calibrate or OnBuildChartExecuted once the chart model
            // is published.
            IsBusy = false;
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private void InitCalibrationTable(CalibrationPoint[] points)
        {
            // CalibrationTable must already exist when this is called, since the seeding below
            // adds to it without a null check.
            if (CalibrationTable != null)
                CalibrationTable.Clear();

            // points must not be null. An empty table is seeded with the two end points (0,0) and
            // (0xFFFF,0xFFFF), an identity map over the 16-bit range. These seeded rows get the
            // same ValueChanged and PropertyChanged handlers as loaded rows.
            if (!points.Any())
            {
                foreach (CalibrationDataViewModel cdvm in new[] { new CalibrationDataViewModel(new CalibrationPoint(0, 0)), new CalibrationDataViewModel(new CalibrationPoint(0xFFFF, 0xFFFF)) })
                {
                    cdvm.ValueChanged += OnCalibrationTablePointValueChanged;
                    cdvm.PropertyChanged += OnCalibrationTablePointPropertyChanged;
                    CalibrationTable.Add(cdvm);
                }
            }
            else
            {
                // Each loaded point is wrapped in its own row view model, in the order the caller
                // passes them.
                foreach (CalibrationDataViewModel cdvm in points.Select(x => new CalibrationDataViewModel(x)))
                {
                    cdvm.ValueChanged += OnCalibrationTablePointValueChanged;
                    cdvm.PropertyChanged += OnCalibrationTablePointPropertyChanged;
                    CalibrationTable.Add(cdvm);
                }
            }

            // Draws the table graph directly, because the CollectionChanged handler is attached
            // only after this first load.
            ShowLineGraph();
        }

        public ObservableCollection<CalibrationDataViewModel> CalibrationTable
        {
            get { return calibrationTable; }
            set { calibrationTable = value; }
        }

        public CalibrationDataViewModel CalibrationTableSelectedItem
        {
            get { return _calibrationTableSelectedItem; }
            set
            {
                _calibrationTableSelectedItem = value;
                RaisePropertyChanged("CalibrationTableSelectedItem");
            }
        }

        public FrameworkElement CalibrationTableChart
        {
            get { return _calibrationChartControl; }
            set
            {
                _calibrationChartControl = value;
                RaisePropertyChanged("CalibrationTableChart");
            }
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private void OnCalibrationTablePointValueChanged(object sender, UpDownEventArgs e)
        {
            var newCalibration = sender as CalibrationDataViewModel;
            // CompatibleWith decides which rows may coexist; when any row fails it against the
            // edited row, the user is alerted and the edited Adc is stepped by one in the spin
            // direction until every row passes.
            if (newCalibration != null && CalibrationTable.Any(c => !newCalibration.CompatibleWith(c)))
            {
                DialogHelper.ShowAlertMessage(Resources.AnalogCalibration_SameValueError);

                // Stepping follows e.IsUp, so an increment that collides keeps moving up and a
                // decrement keeps moving down. Each step goes through SetNewValueToAdc, which can
                // raise further change notifications.
                do
                {
                    if (e.IsUp)
                        newCalibration.SetNewValueToAdc(newCalibration.Adc + 1);
                    else
                        newCalibration.SetNewValueToAdc(newCalibration.Adc - 1);

                } while (CalibrationTable.Any(c => !newCalibration.CompatibleWith(c)));
            }
        }

        private void OnCalibrationTableCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or clear of rows counts as an edit and redraws the table graph.
            IsChanged = true;
            ShowLineGraph();
        }

        private void OnCalibrationTablePointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Row-level edits mark the dialog changed; only changes to Adc or Calibration redraw
            // the graph.
            if (e.PropertyName == "IsChanged")
                IsChanged = true;

            if (e.PropertyName == "Adc" || e.PropertyName == "Calibration")
                ShowLineGraph();
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private void ShowLineGraph()
        {
            // The rows are sorted by Adc before plotting so the graph reads left to right whatever
            // the table order is.
            LineChartData[] data =
                CalibrationTable.Select(x => new LineChartData {XValue = x.Adc, YValue = x.Calibration})
                    .OrderBy(x => x.XValue)
                    .ToArray();
            // A fresh chart control is created on each redraw and swapped in through
            // CalibrationTableChart rather than updating the old one.
            FrameworkElement lineChart = new LineChartControl {Graph1 = {IsVisibleInLegend = false}};
            ((LineChartControl) lineChart).LoadData(data);

            CalibrationTableChart = lineChart;
            IsBusy = false;
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private void ApplyCalibrationTable()
        {
            // Copies the table rows into CalibrationPoints in table order, keeping only the first
            // row whose input value is zero. Example: rows (0,0), (0,5) and (100,50) give (0,0)
            // and (100,50).
            List<CalibrationPoint> newCalibrationPoints = new List<CalibrationPoint>();

            bool zeroTempPointAdded = false;
            foreach (CalibrationPoint point in CalibrationTable.Select(x => x.CalibrationPoint))
            {
                // An absolute difference below Double.Epsilon means the input is exactly zero.
                if (Math.Abs(point.InputValue - 0.0) < Double.Epsilon)
                {
                    if (zeroTempPointAdded)
                        continue;

                    zeroTempPointAdded = true;
                }
                newCalibrationPoints.Add(point);
            }
            CalibrationPoints = newCalibrationPoints.ToArray();
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private void RequestSensorsStatistics(Action<SensorsStatistics, NavigationValidationStatistics> callback)
        {
            if (callback == null) return;

            UnitViewModel unit = _unit;
            if (unit == null) return;

            DateTime? dateTimeNullable = BeginDateTime;
            DateTime? endDateTimeNullable = EndDateTime;

            if (!dateTimeNullable.HasValue || !endDateTimeNullable.HasValue) return;

            AnalogSensor analogSensorDefinition = _calibrationSensor;
            if (analogSensorDefinition == null) return;

            SensorsStatistics sensorStatisticses = _loadedSensorStatistics;
            NavigationValidationStatistics naviagtionStatisticses = _loadedNavigationtatistics;
            // When either slot holds a value, the callback gets the held pair and no request is
            // made.
            if (sensorStatisticses != null || naviagtionStatisticses != null)
            {
                callback.Invoke(sensorStatisticses, naviagtionStatisticses);
                return;
            }

            // The analog sensor is requested as raw values so calibration can be applied on this
            // side; ignition comes in the same sensors request.
            SensorDefinition analogSensorDescriptor = new SensorDefinition(analogSensorDefinition.SensorType, analogSensorDefinition.Number, SensorValueFormat.RawValue);
            SensorDefinition ignitionSensorDescriptor = _ignitionSensorDescriptor;
            StatisticsDefinition sensorsStatisticsDefinition = new StatisticsDefinition(CoreStatisticsId.Sensors, new SensorsStatisticsSettings(new[] { analogSensorDescriptor, ignitionSensorDescriptor }));
            StatisticsDefinition navigationStatisticsDefinition = new StatisticsDefinition(CoreStatisticsId.NavigationValidation, null);
            // The continuation runs without a captured synchronization context, so the callback
            // and any UI work it triggers may run off the dispatcher thread. A faulted or
            // cancelled task passes nulls to the callback.
            TrackStatisticsModel.Instance.RequestStatistics(unit.UnitId, new DateTimeRange(dateTimeNullable.Value, endDateTimeNullable.Value), new[] { sensorsStatisticsDefinition, navigationStatisticsDefinition }, null, null)
                .ContinueWith(
                task =>
                {
                    if (task.Exception != null || task.IsCanceled)
                    {
                        callback(null, null);
                        return;
                    }
                    // Result slot 0 is read as the sensor statistics and slot 1 as navigation
                    // validation, matching the order of the definitions sent; a short result
                    // passes null for whatever is missing.
                    if (task.Result == null || task.Result.Length < 2)
                    {
                        if (task.Result == null || task.Result.Length < 1)
                            callback(null, null);
                        else
                        {
                            callback(task.Result[0] as SensorsStatistics, null);
                        }
                    }
                    else
                        callback(task.Result[0] as SensorsStatistics,
                            task.Result[1] as NavigationValidationStatistics);
                }

                );
        }

        /// <summary>
        /// Rebuilds the chart for the current table, mode and period. The table is applied first so
        /// calibrated mode interpolates with the rows as edited, not with the last saved points.
        /// </summary>
        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private void Calibrate()
        {
            ApplyCalibrationTable();

            IsBusy = true;
            RequestSensorsStatistics(
                (sensorStatistics, navigationStatistics) =>
                {
                    try
                    {
                        // A null mode counts as raw mode.
                        Calibrate(sensorStatistics, navigationStatistics,
                            SelectedChartMode != null && SelectedChartMode.Id == 1
                        );
                    }
                    finally
                    {
                        // The finally clears the busy flag even when building the chart throws.
                        IsBusy = false;
                    }
                });
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private void Calibrate(SensorsStatistics sensorsStatistics, NavigationValidationStatistics navigationStatistics, bool isNeedToCalibrate)
        {
            // Both statistics are needed, because the gap points come from navigation validation;
            // if either is missing the user gets a no-data message and the chart is left as it
            // was.
            if (sensorsStatistics == null || navigationStatistics == null)
            {
                MessageBox.Show(Resources.CalibrationNoData);
                return;
            }

            AnalogSensor analogSensorDefinition = _calibrationSensor;
            if (analogSensorDefinition == null) return;

            SensorDefinition analogSensorDescriptor = new SensorDefinition(analogSensorDefinition.SensorType, analogSensorDefinition.Number, SensorValueFormat.RawValue);

            AnalogSensorStatistics analogSensorValues = AnalogSensorStatistics.GetSensorValues(sensorsStatistics.FindSensor(analogSensorDescriptor));
            DiscreteSensorStatistics ignitionSensorValues = DiscreteSensorStatistics.GetSensorValues(sensorsStatistics.FindSensor(_ignitionSensorDescriptor));

            List<ChartPoint> calibrationDataPoints = new List<ChartPoint>();
            List<ChartPoint> ignitionDataPoints = new List<ChartPoint>();
            // The peak starts at 1, so the ignition bars are at least 1.2 high even when every
            // value is zero or negative.
            double maxValue = 1;
            // ReSharper disable once PossibleNullReferenceException
            foreach (AnalogSensorValuePoint point in analogSensorValues.Points ?? new AnalogSensorValuePoint[0])
            {
                calibrationDataPoints.Add(new ChartPoint(point.Timestamp, point.Value));
                if (maxValue < point.Value)
                    maxValue = point.Value;
            }

            if (ignitionSensorValues != null)
            {
                foreach (DiscreteSensorValuePoint point in ignitionSensorValues.Points ?? new DiscreteSensorValuePoint[0])
                {
                    // Ignition is plotted as 1 for on and 0 for off before scaling.
                    ignitionDataPoints.Add(new ChartPoint(point.Timestamp, point.Value ? 1 : 0));
                }
            }

            // In calibrated mode each raw value is mapped through the current points. Values for
            // which GetInterpolatedValue returns null are dropped, and the peak is recomputed from
            // the calibrated values only.
            if (isNeedToCalibrate)
            {
                maxValue = 1;
                // The points are copied into a new CalibrationTable, so later edits to
                // CalibrationPoints do not affect this build.
                CalibrationTable table = new CalibrationTable(CalibrationPoints.Select(point => new CalibrationPoint(point.InputValue, point.OutputValue)));
                List<ChartPoint> newCalibrationDataPoints = new List<ChartPoint>(calibrationDataPoints.Count);

                foreach (ChartPoint point in calibrationDataPoints)
                {
                    double? calibratedValue = table.GetInterpolatedValue(point.Value);
                    if (calibratedValue.HasValue)
                    {
                        ChartPoint newPoint = new ChartPoint(point.Timestamp, calibratedValue.Value);
                        if (maxValue < newPoint.Value)
                            maxValue = newPoint.Value;
                        newCalibrationDataPoints.Add(newPoint);
                    }
                }
                calibrationDataPoints = newCalibrationDataPoints;
            }
            List<ChartPoint> newIgnitionDataPoints = new List<ChartPoint>(ignitionDataPoints.Count);
            foreach (ChartPoint point in ignitionDataPoints)
            {
                // Ignition-on points are raised to 1.2 times the plotted peak so the bars rise
                // above the sensor line, and off points stay at zero. Example: a peak of 500 gives
                // bars 600 high.
                if (Math.Abs(point.Value - 0.0) > Double.Epsilon)
                {
                    ChartPoint newPoint = new ChartPoint(point.Timestamp, point.Value * maxValue * 1.2);
                    newIgnitionDataPoints.Add(newPoint);
                }
                else
                    newIgnitionDataPoints.Add(point);
            }            

            // The navigation points are passed in as they come from the statistics, and ShowChart
            // walks them in order.
            ShowChart(calibrationDataPoints.ToArray(), newIgnitionDataPoints.ToArray(), navigationStatistics.Points);
        }

        #endregion

        #region Ctors

        /// <summary>
        /// The order matters. Commands must exist before the dialog buttons and the date setters
        /// use them, and the table must exist before it is seeded. CollectionChanged is attached
        /// only after seeding, so the initial load does not mark the dialog changed.
        /// </summary>
        public CalibrationViewModel(UnitViewModel unit, AnalogSensor calibrationSensor)
        {
            _unit = unit;
            _calibrationSensor = calibrationSensor;
            // Copies the sensor's sorted points so edits here never change the sensor's own table
            // until the caller reads CalibrationPoints.
            CalibrationPoints =
                _calibrationSensor.CalibrationTable.SortedCalibrationPoints.Select(
                    x => new CalibrationPoint(x.InputValue, x.OutputValue)).ToArray();

            InitCommands();
            InitDialogSettings(_unit, _calibrationSensor);
            CalibrationTable = new ObservableCollection<CalibrationDataViewModel>();
            InitCalibrationTable(CalibrationPoints);
            CalibrationTable.CollectionChanged += OnCalibrationTableCollectionChanged;
            InitChart();
            InitCalibrationPeriod();

            RefreshPasteEnabilityExecute();
            // The handler is static, so unsubscribing first keeps at most one subscription however
            // many dialogs are opened.
            AuthorizationController.Instance.LogoutRequestedEvent -= OnAuthorizationLogout;
            AuthorizationController.Instance.LogoutRequestedEvent += OnAuthorizationLogout;
        }

        public CalibrationViewModel(UnitViewModel unit, AnalogSensor calibrationSensor, bool canEdit)
            : this(unit, calibrationSensor)
        {
            CanEdit = canEdit;
        }

        /// <summary>
        /// On logout, clears the clipboard only when its text parses as a calibration table, so
        /// table data copied here does not remain after the session. Other clipboard content is
        /// left alone.
        /// </summary>
        private static void OnAuthorizationLogout(object sender, LogoutEventArgs e)
        {
            string clipboardText = ReadFromClipboard();
            if (string.IsNullOrEmpty(clipboardText))
                return;

            if (ConvertFromClipboardData(clipboardText) == null)
                return;

            try
            {
                // Clearing can throw when another process holds the clipboard; the failure only
                // asserts in debug builds and is otherwise ignored.
                Clipboard.Clear();
            }
            catch (Exception)
            {
                Debug.Fail(Resources.Clipboard_ClearClipboardExceptionMessage);
            }
        }

        #endregion

        #region Commands

        public DelegateCommand AddCommand
        {
            get { return addCommand; }
            private set { addCommand = value; }
        }

        public DelegateCommand CopyToClipboardCommand
        {
            get { return copyToClipboardCommand; }
            private set { copyToClipboardCommand = value; }
        }

        public DelegateCommand PasteFromClipboardCommand
        {
            get { return pasteFromClipboardCommand; }
            private set { pasteFromClipboardCommand = value; }
        }

        public DelegateCommand RefreshPasteEnabilityCommand
        {
            get { return refreshPasteEnabilityCommand; }
            private set { refreshPasteEnabilityCommand = value; }
        }

        public DelegateCommand<CalibrationDataViewModel> DeleteCommand
        {
            get { return deleteCommand; }
            private set { deleteCommand = value; }
        }

        public DelegateCommand BuildChartCommand
        {
            get { return buildChartCommand; }
            private set { buildChartCommand = value; }
        }

        public DelegateCommand OkCommand
        {
            get { return okCommand; }
            private set { okCommand = value; }
        }

        public DelegateCommand CancelCommand
        {
            get { return cancelCommand; }
            private set { cancelCommand = value; }
        }

        private void InitCommands()
        {
            OkCommand = new DelegateCommand(OnOkCommandExecuted);
            CancelCommand = new DelegateCommand(OnCancelCommandExecuted);
            AddCommand = new DelegateCommand(OnAddCommandExecuted);
            // Copy is enabled only through CanEdit, and paste only through IsPasteEnabled, which
            // RefreshPasteEnabilityExecute recomputes from the clipboard.
            CopyToClipboardCommand = new DelegateCommand(CopyToClipboardExecute, CanCopyToClipboard);
            PasteFromClipboardCommand = new DelegateCommand(PasteFromClipboardExecute, CanPasteFromClipboard);
            RefreshPasteEnabilityCommand = new DelegateCommand(RefreshPasteEnabilityExecute);
            DeleteCommand = new DelegateCommand<CalibrationDataViewModel>(OnDeleteCommandExecuted);
            BuildChartCommand = new DelegateCommand(OnBuildChartExecuted, CanOnBuildChartExecute);
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public void RefreshPasteEnabilityExecute()
        {
            if (!CanEdit)
            {
                IsPasteEnabled = false;
                return;
            }

            string clipboardText = ReadFromClipboard();
            if (string.IsNullOrEmpty(clipboardText))
            {
                IsPasteEnabled = false;
                return;
            }

            IsPasteEnabled = ConvertFromClipboardData(clipboardText) != null;
        }

        public bool IsPasteEnabled
        {
            get { return _isPasteEnabled; }
            private set
            {
                _isPasteEnabled = value;
                RaisePropertyChanged("IsPasteEnabled");
            }
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public bool CanPasteFromClipboard()
        {
            // Returns the flag last computed by RefreshPasteEnabilityExecute rather than reading
            // the clipboard on each query.
            return IsPasteEnabled;
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public void PasteFromClipboardExecute()
        {
            // Reads the clipboard again rather than trusting IsPasteEnabled, so content changed
            // since the last refresh is still checked before the table is touched.
            var table = CalibrationTable;
            if (table == null)
                return;

            string clipboardText = ReadFromClipboard();
            if (string.IsNullOrEmpty(clipboardText))
                return;

            IList<CalibrationDataViewModel> calibrationPoints = ConvertFromClipboardData(clipboardText);
            if (calibrationPoints == null)
                return;

            // Paste replaces the whole table. Pasted rows get the same ValueChanged and
            // PropertyChanged handlers as rows added by hand.
            table.Clear();
            foreach (CalibrationDataViewModel item in calibrationPoints)
                if (item != null)
                {
                    item.ValueChanged += OnCalibrationTablePointValueChanged;
                    item.PropertyChanged += OnCalibrationTablePointPropertyChanged;
                    table.Add(item);
                }
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public bool CanCopyToClipboard()
        {
            // Copying depends only on edit permission; an empty table makes the copy a no-op
            // further down.
            return CanEdit;
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public void CopyToClipboardExecute()
        {
            var table = CalibrationTable;
            if (table == null)
                return;

            // Rows are written in table order, not sorted by Adc.
            string exchangeData = ConvertToClipboardData(table.ToArray());

            if (exchangeData != null)
            {
                WriteToClipboard(exchangeData);
                // After a copy the clipboard holds valid table text, so paste becomes available
                // when editing is allowed.
                RefreshPasteEnabilityExecute();
            }
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private static string ConvertToClipboardData(IList<CalibrationDataViewModel> calibrationPoints)
        {
            if (calibrationPoints == null)
                return null;

            if (calibrationPoints.Count == 0)
                return null;

            var builder = new System.Text.StringBuilder();
            const string itemFormat = "{0};{1}";
            for (int i = 0; i < calibrationPoints.Count; i++)
            {
                if (i > 0)
                    builder.Append(Environment.NewLine);
                builder.AppendFormat(itemFormat, calibrationPoints[i].Adc, calibrationPoints[i].Calibration);
            }
            return builder.ToString();
        }

        private static IList<CalibrationDataViewModel> ConvertFromClipboardData(string clipboardData)
        {
            if (string.IsNullOrEmpty(clipboardData))
                return null;

            // Blank lines, including a trailing newline, are removed before counting, so they do
            // not cause a mismatch.
            var lines = clipboardData.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            var points = new List<CalibrationDataViewModel>(lines.Length);

            foreach (var line in lines)
            {
                if (line == null)
                    break;

                // Empty fields are dropped too, so ";5" yields one value and fails the length
                // check.
                var valuesString = line.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                if (valuesString.Length != 2)
                    break;

                double adc;
                if (!double.TryParse(valuesString[0], out adc))
                    break;

                double calibration;
                if (!double.TryParse(valuesString[1], out calibration))
                    break;

                points.Add(new CalibrationDataViewModel(new CalibrationPoint(adc, calibration)));
            }

            // Any early break leaves fewer rows than lines, which rejects the whole text rather
            // than pasting part of it.
            if (lines.Length != points.Count)
                return null;

            return (points.Count == 0) ? null : points;
        }

        private static void WriteToClipboard(string data)
        {
            try
            {
                // Exceptions are caught by type, and every branch ends up in HandleException,
                // which does nothing outside debug builds.
                Clipboard.SetDataObject(data);
            }
            catch (ArgumentNullException e)
            {
                HandleException(e);
            }
            catch (ExternalException e)
            {
                HandleException(e);
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        private static string ReadFromClipboard()
        {
            try
            {
                IDataObject iData = Clipboard.GetDataObject();
                if (iData == null)
                    return null;

                // Only text content counts; other clipboard formats are treated as empty.
                if (iData.GetDataPresent(DataFormats.Text))
                    return (String)iData.GetData(DataFormats.Text);
                return null;
            }
            catch (Exception e)
            {
                HandleException(e);
                return null;
            }
        }

        private static string ClipboardSubstitude
        {
            get { return clipboardSubstitude; }
            set { clipboardSubstitude = value; }
        }

        /// <summary>
        /// Conditional on DEBUG, so release builds remove the calls and clipboard failures pass
        /// silently.
        /// </summary>
        [Conditional("DEBUG")]
        private static void HandleException(Exception e)
        {
            Debug.Fail(e.Message, e.ToString());
        }

        #endregion

        #region Commands' handlers

        private void OnOkCommandExecuted()
        {
            // Without changes the dialog closes with a false result and CalibrationPoints is not
            // refreshed. With changes the user is asked to confirm; Yes applies the table and
            // closes with true, and No leaves the dialog open.
            if (!IsChanged)
            {
                EventHandler<DialogResultEventArgs> handler = Completed;
                if (handler != null)
                    handler(this, new DialogResultEventArgs(false));
            }
            else
            {
                string title = Resources.AnalogCalibration_ApplyQuestion_Title;
                DialogHelper.ShowQuestion(Resources.AnalogCalibration_ApplyQuestion_Text, result =>
                {
                    if (result == true)
                    {
                        ApplyCalibrationTable();
                        EventHandler<DialogResultEventArgs> handler = Completed;
                        if (handler != null)
                            handler(this, new DialogResultEventArgs(true));
                    }
                }, MessageButtons.YesNo, title);
            }
        }

        private void OnCancelCommandExecuted()
        {
            // Cancel reports a null result, separate from the false result that OK gives when
            // nothing changed.
            EventHandler<DialogResultEventArgs> handler = Completed;
            if (handler != null)
                handler(this, new DialogResultEventArgs(null));
        }

        private void OnAddCommandExecuted()
        {
            // New rows start at (0,0); ValueChanged then keeps later Adc edits apart from the
            // other rows.
            var newPoint = new CalibrationDataViewModel(new CalibrationPoint(0, 0));
            newPoint.ValueChanged += OnCalibrationTablePointValueChanged;
            newPoint.PropertyChanged += OnCalibrationTablePointPropertyChanged;
            CalibrationTable.Add(newPoint);

            // The collection handler has already set IsChanged and redrawn the graph, so this
            // assignment repeats it.
            IsChanged = true;
        }

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        private void OnDeleteCommandExecuted(CalibrationDataViewModel dataViewModel)
        {
            if (dataViewModel == null)
                return;
            // After removal, the selection moves to the row now at the same index, or to the last
            // row if the removed row was last, or to null if the table is empty. Example: removing
            // index 2 of three rows leaves two, so index 1 is selected.
            int idx = CalibrationTable.IndexOf(dataViewModel);
            CalibrationTable.Remove(dataViewModel);
            if (idx >= CalibrationTable.Count)
                idx = CalibrationTable.Count - 1;
            CalibrationTableSelectedItem = idx >= 0 ? CalibrationTable.ElementAt(idx) : null;
            // Handlers are detached so a removed row can no longer mark the dialog changed or
            // redraw the graph.
            dataViewModel.PropertyChanged -= OnCalibrationTablePointPropertyChanged;
            dataViewModel.ValueChanged -= OnCalibrationTablePointValueChanged;

            IsChanged = true;
        }

        private void OnBuildChartExecuted()
        {
            // Without a selected mode nothing happens, including the busy flag.
            if (SelectedChartMode != null)
            {
                IsBusy = true;
                _buildPressed = true;
                RaisePropertyChanged("IsChartVisible");
                Calibrate();
            }
        }

        private bool CanOnBuildChartExecute()
        {
            // The command is enabled only while both dates are valid; the date setters raise
            // CanExecuteChanged to keep this current.
            return BeginDateTime != null && EndDateTime != null;
        }

        #endregion

        #region IDialog

        private void InitDialogSettings(UnitViewModel unit, Sensor calibrationSensor)
        {
            // The buttons bind to OkCommand and CancelCommand, so InitCommands must run before
            // this.
            DialogButton[] buttons = new DialogButton[]
                {
                    DialogButton.CreateOkButton(OkCommand, true),
                    DialogButton.CreateCancelButton(CancelCommand, true)
                };
            // The header names the unit, its terminal serial and the sensor number.
            string title = Resources.AnalogCalibration_Title + ": " +
                           Resources.Calibration_ObjectTitle + " = " + unit.Name + "; " +
                           Resources.Calibration_TerminalTitle + " = " + unit.TerminalSerialId + "; " +
                           Resources.Calibration_AnalogNumberTitle + " = " + calibrationSensor.Number;
            FooterSettings = new DialogFooterSettings(buttons);
            HeaderSettings = new DialogHeaderSettings(title);
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; private set; }

        public DialogFooterSettings FooterSettings { get; private set; }

        #endregion
    }
}
