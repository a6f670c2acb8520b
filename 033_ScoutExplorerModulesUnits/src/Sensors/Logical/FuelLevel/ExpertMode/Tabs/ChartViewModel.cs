/*
 * Builds two fuel-level charts from processing and statistics data: one for a processing stage
 * chosen by index, and one for the final output. Each public redraw method runs the chart assembly
 * on the thread pool. It then assigns the result to a property that raises PropertyChanged, so
 * bindings only see complete ChartInfo objects. Each build stacks layers into one Lines array:
 * filled period rectangles from 0 up to the tank volume, the raw input line, the processed volume
 * line and two-point event segments. The visual settings decide which rectangle layers are built
 * and what alpha most layers get, and the static ColorSettings instance supplies the RGB values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Charts;
using Scout.Plugins.Core.CoreStatistics.Smm;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.Fuel;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using Scout.Plugins.Core.Fuel.Contracts.Storage;
using MotorPeriod = Scout.Plugins.Core.CoreStatistics.Smm.MotorPeriod;
using MotorPeriodType = Scout.Plugins.Core.CoreStatistics.Smm.MotorPeriodType;
using TrackPeriod = Scout.Plugins.Core.CoreStatistics.Stp.TrackPeriod;
using TrackPeriodType = Scout.Plugins.Core.CoreStatistics.Stp.TrackPeriodType;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Tabs
{
    /// <summary>
    /// Exposes two chart data objects, a period and a time value for binding. Every public setter
    /// shown raises PropertyChanged. ChartSettings is the exception: it is set only in the
    /// constructor.
    /// </summary>
    internal class ChartViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the five setting objects of _visualSettings so they can be listed together. Only
        /// the constructor assigns it.
        /// </summary>
        private ObservableCollection<ChartSettingViewModel> _chartSettings;
        /// <summary>
        /// Read by both chart builders on a thread-pool thread. The lambdas read the field when
        /// they run, so a replacement through VisualSettings reaches any build whose lambda has not
        /// started yet.
        /// </summary>
        private FuelChartVisualSettings _visualSettings;

        /// <summary>
        /// One instance shared by every view model of this type; the charts take their RGB values
        /// from it.
        /// </summary>
        private static readonly ColorSettings ColorSettings = new ColorSettings();

        /// <summary>
        /// Chart for the stage picked by index in the redraw calls.
        /// </summary>
        private ChartInfo _selectedChartData;
        /// <summary>
        /// Chart for the final output; only RedrawAllChartsAsync rebuilds it.
        /// </summary>
        private ChartInfo _finalChartData;
        /// <summary>
        /// Nothing here computes this value; the redraw methods only save it and write it back
        /// around a rebuild.
        /// </summary>
        private DateTimeRange? _selectedPeriod;
        private DateTime? _trackingDataTime;

        public ObservableCollection<ChartSettingViewModel> ChartSettings
        {
            get { return _chartSettings; }
            private set { _chartSettings = value; }
        }

        public FuelChartVisualSettings VisualSettings
        {
            get { return _visualSettings; }
            set
            {
                _visualSettings = value;
                RaisePropertyChanged(() => VisualSettings);
            }
        }

        public ChartInfo SelectedChartData
        {
            get { return _selectedChartData; }
            private set
            {
                _selectedChartData = value;
                RaisePropertyChanged(() => SelectedChartData);
            }
        }

        public ChartInfo FinalChartData
        {
            get { return _finalChartData; }
            private set
            {
                _finalChartData = value;
                RaisePropertyChanged(() => FinalChartData);
            }
        }

        public DateTimeRange? SelectedPeriod
        {
            get { return _selectedPeriod; }
            set
            {
                _selectedPeriod = value;
                RaisePropertyChanged(() => SelectedPeriod);
            }
        }

        public DateTime? TrackingDateTime
        {
            get { return _trackingDataTime; }
            set
            {
                _trackingDataTime = value;
                RaisePropertyChanged(() => TrackingDateTime);
            }
        }

        /// <summary>
        /// The settings are built first because the collection below is filled from their members.
        /// </summary>
        public ChartViewModel()
        {
            _visualSettings = CreateVisualSettings();
            // The order of this collection is separate from the layer order in the Lines array.
            ChartSettings = new ObservableCollection<ChartSettingViewModel>(
                new[]
                {
                    _visualSettings.RawPointVisualSettings,
                    _visualSettings.AllowingSensorVisualSettings,
                    _visualSettings.TrackPeriodsVisualSettings,
                    _visualSettings.MotorPeriodsVisualSettings,
                    _visualSettings.IxvozoVisualSettings
                }
            );
        }

        /// <summary>
        /// Builds the stage chart and then the final chart, one after the other, each on the thread
        /// pool. The final build starts only after SelectedChartData has been set. When
        /// preserveCurrentSelection is false, SelectedPeriod keeps whatever value it has after both
        /// assignments.
        /// </summary>
        public async Task RedrawAllChartsAsync(StatisticsData statisticsData, ProcessingData processingData, int index, bool preserveCurrentSelection)
        {
            // Captured before any await, so the value present at call time is the one restored,
            // even if SelectedPeriod changes while the builds run.
            DateTimeRange? selectedPeriod = SelectedPeriod;

            SelectedChartData = await BuildSelectedChartInfoAsync(statisticsData, processingData, index);
            FinalChartData = await BuildFinalChartInfoAsync(statisticsData, processingData);

            if (preserveCurrentSelection)
                SelectedPeriod = selectedPeriod;
        }

        /// <summary>
        /// Rebuilds only the stage chart and leaves FinalChartData untouched. The saved period is
        /// always written back, which raises PropertyChanged for it again after the new chart is
        /// set.
        /// </summary>
        public async Task RedrawCurrentChartAsync(StatisticsData statisticsData, ProcessingData processingData, int index)
        {
            DateTimeRange? selectedPeriod = SelectedPeriod;

            SelectedChartData = await BuildSelectedChartInfoAsync(statisticsData, processingData, index);
            SelectedPeriod = selectedPeriod;
        }

        private Task<ChartInfo> BuildSelectedChartInfoAsync(StatisticsData statisticsData, ProcessingData processingData, int index)
        {
            // Task.Run moves the CPU work off the calling thread. The caller's await resumes on
            // its synchronization context, if it has one, before the property is assigned.
            return Task.Run(() => BuildChartInfo(_visualSettings, statisticsData, processingData, index));
        }

        /// <summary>
        /// No stage index is passed because the final chart reads only the algorithm output.
        /// </summary>
        private Task<ChartInfo> BuildFinalChartInfoAsync(StatisticsData statisticsData, ProcessingData processingData)
        {
            return Task.Run(() => BuildFinalChartInfo(_visualSettings, statisticsData, processingData));
        }

        /// <summary>
        /// Builds the chart for one stage. Index 0 shows the detection data. Any index n above 0
        /// shows StageData[n - 1] and overlays the events of the stage before it at a fixed alpha.
        /// Any exception during the build goes to ExceptionPolicy, and an empty LineGraph chart is
        /// returned instead.
        /// </summary>
        private static ChartInfo BuildChartInfo(FuelChartVisualSettings visualSettings, StatisticsData statisticsData, ProcessingData processingData, int index)
        {
            try
            {
                // A null processing result yields a ChartInfo with no lines; unlike the exception
                // path, Type is not set here.
                if (processingData == null)
                    return new ChartInfo();

                var input = processingData.Input;
                var output = processingData.Output;
                var debugLog = processingData.DebugLog;
                // Upper edge of every period rectangle; the lower edge is passed as 0.
                var tankVolumeL = processingData.TankParameters.TankVolumeL;
                int i = index;


                FuelStorageData stageData;
                FuelStorageData previousStageData = null;
                // Worked cases: index 3 shows StageData[2] with StageData[1] as the previous
                // stage. Index 1 shows StageData[0] with the detection data as the previous stage.
                // Index 0 shows the detection data with no previous stage. The detection data is
                // wrapped in a new FuelStorageData so it can be handled like a stage.
                if (i == 0)
                {
                    stageData = new FuelStorageData(0, debugLog.DetectionData.Points, debugLog.DetectionData.Events);
                }
                else
                {
                    stageData = debugLog.StageData[i - 1];
                    previousStageData = i > 1 ? debugLog.StageData[i - 2] : new FuelStorageData(0, debugLog.DetectionData.Points, debugLog.DetectionData.Events);
                }

                // Copies the stage points in their stored order, with the timestamp as X and the
                // volume in litres as Y.
                var fuelPoints = new List<ChartPoint>(stageData.Points.Count);
                foreach (var fuelPoint in stageData.Points)
                {
                    fuelPoints.Add(new ChartPoint(fuelPoint.Timestamp, fuelPoint.VolumeL));
                }

                DateTimeRange inputPeriod = input.Period;

                // Main volume line of the stage: no fill, thickness 1, and the alpha taken from
                // its setting.
                ChartLineInfo ixvozoLine = new ChartLineInfo()
                {
                    Points = fuelPoints.ToArray(),
                    LineType = ChartLineType.Line,
                    Fill = null,
                };
                {
                    byte opacity = OpacityToAlphaChannel(visualSettings.IxvozoVisualSettings.Opacity);
                    ixvozoLine.Stroke = new ChartColorInfo(opacity, ColorSettings.IxvozoFuelColor.R, ColorSettings.IxvozoFuelColor.G, ColorSettings.IxvozoFuelColor.B);
                    ixvozoLine.Thickness = 1;
                }

                // A rectangle layer is built only when its setting is visible; otherwise an empty
                // array keeps the AddRange calls below uniform. statisticsData is read only by the
                // track and motor layers, so it is not touched when both are hidden.
                IReadOnlyList<ChartLineInfo> trackPeriodRects = visualSettings.TrackPeriodsVisualSettings.IsVisible
                    ? DrawTrackPeriods(statisticsData, visualSettings.TrackPeriodsVisualSettings.Opacity, 0, tankVolumeL)
                    : new ChartLineInfo[0];

                IReadOnlyList<ChartLineInfo> motorPeriodRects = visualSettings.MotorPeriodsVisualSettings.IsVisible
                    ? DrawMotorPeriods(statisticsData, visualSettings.MotorPeriodsVisualSettings.Opacity, 0, tankVolumeL)
                    : new ChartLineInfo[0];

                IReadOnlyList<ChartLineInfo> allowingSensorRects = visualSettings.AllowingSensorVisualSettings.IsVisible
                    ? DrawAllowingSensor(processingData.Input, visualSettings.AllowingSensorVisualSettings.Opacity, 0, tankVolumeL)
                    : new ChartLineInfo[0];

                // The raw line is built whatever its setting's visibility; only its alpha comes
                // from the setting. range receives the span of the raw points, or null when there
                // are none.
                ChartLineInfo rawPointsinfo = DrawRawPoints(processingData, visualSettings.RawPointVisualSettings.Opacity, out var range);

                int eventsCount = output.Events.Count;
                // Only an initial capacity; the list grows as the allowing-sensor rectangles and
                // the event lines are added.
                var result = new List<ChartLineInfo>(trackPeriodRects.Count + motorPeriodRects.Count + eventsCount + 2);

                // Lines go in this fixed order: track, motor and allowing-sensor rectangles, raw
                // line, stage line, stage events, then previous-stage events.
                result.AddRange(trackPeriodRects);
                result.AddRange(motorPeriodRects);
                result.AddRange(allowingSensorRects);
                if (rawPointsinfo != null)
                    result.Add(rawPointsinfo);
                result.Add(ixvozoLine);

                // Each event becomes a straight segment from its begin volume at the period start
                // to its end volume at the period end. The segment has thickness 3 and is not
                // trackable.
                foreach (FuelEvent fuelEvent in stageData.Events)
                {
                    var p1 = new ChartPoint(fuelEvent.Period.Begin, fuelEvent.BeginVolumeL);
                    var p2 = new ChartPoint(fuelEvent.Period.End, fuelEvent.EndVolumeL);

                    ChartLineInfo eventLine = new ChartLineInfo()
                    {
                        Points = new[] { p1, p2 },
                        LineType = ChartLineType.Line,
                        Fill = null,
                        Thickness = 3,
                        IsTrackable = false
                    };

                    // Fueling and defueling get colors at full opacity; in the stage chart,
                    // defueling uses the candidate color. Other event types leave Stroke
                    // unassigned.
                    switch (fuelEvent.EventType)
                    {
                        case FuelEventType.Fueling:
                            eventLine.Stroke = new ChartColorInfo(ColorSettings.FuelingColor.R, ColorSettings.FuelingColor.G, ColorSettings.FuelingColor.B);
                            break;
                        case FuelEventType.Defueling:
                            eventLine.Stroke = new ChartColorInfo(ColorSettings.DefuelingCandidateColor.R, ColorSettings.DefuelingCandidateColor.G, ColorSettings.DefuelingCandidateColor.B);
                            break;
                    }

                    result.Add(eventLine);
                }

                // previous stagedata
                if (previousStageData != null)
                {
                    // Previous-stage events use the same geometry but a fixed alpha of 100 out of
                    // 255, which no setting changes.
                    foreach (FuelEvent fuelEvent in previousStageData.Events)
                    {
                        var p1 = new ChartPoint(fuelEvent.Period.Begin, fuelEvent.BeginVolumeL);
                        var p2 = new ChartPoint(fuelEvent.Period.End, fuelEvent.EndVolumeL);

                        ChartLineInfo eventLine = new ChartLineInfo()
                        {
                            Points = new[] { p1, p2 },
                            LineType = ChartLineType.Line,
                            Fill = null,
                            Thickness = 3,
                            IsTrackable = false
                        };

                        switch (fuelEvent.EventType)
                        {
                            case FuelEventType.Fueling:
                                eventLine.Stroke = new ChartColorInfo(100, ColorSettings.FuelingColor.R, ColorSettings.FuelingColor.G, ColorSettings.FuelingColor.B);
                                break;
                            case FuelEventType.Defueling:
                                eventLine.Stroke = new ChartColorInfo(100, ColorSettings.DefuelingCandidateColor.R, ColorSettings.DefuelingCandidateColor.G, ColorSettings.DefuelingCandidateColor.B);
                                break;
                        }

                        result.Add(eventLine);
                    }
                }

                // The X span comes from the raw points when there are any, and falls back to the
                // input period otherwise.
                var chartInfo = new ChartInfo()
                {
                    Lines = result.ToArray(),
                    Type = ChartType.LineGraph,
                    DateTimeRange = range ?? inputPeriod,
                    IsLegendVisible = true
                };
                return chartInfo;
            }
            catch (Exception exc)
            {
                // The exception goes to the shared policy instead of propagating from here, and
                // execution then falls through to the fallback chart below.
                ExceptionPolicy.Instance.HandleException(exc);
            }

            // Fallback after an exception: a LineGraph with no lines.
            return new ChartInfo()
            {
                Type = ChartType.LineGraph
            };
        }

        /// <summary>
        /// Builds the final-output chart with the same layers as BuildChartInfo. The volume line
        /// comes from output.Points and the events from output.Events, and there is no
        /// previous-stage overlay.
        /// </summary>
        private static ChartInfo BuildFinalChartInfo(FuelChartVisualSettings visualSettings, StatisticsData statisticsData, ProcessingData processingData)
        {
            try
            {
                if (processingData == null)
                    return new ChartInfo();

                var input = processingData.Input;
                var output = processingData.Output;
                var tankVolumeL = processingData.TankParameters.TankVolumeL;


                // output.Points takes the place of the stage points used in the stage chart.
                var fuelPoints = new List<ChartPoint>(output.Points.Count);
                foreach (var fuelPoint in output.Points)
                {
                    fuelPoints.Add(new ChartPoint(fuelPoint.Timestamp, fuelPoint.VolumeL));
                }

                DateTimeRange inputPeriod = input.Period;

                ChartLineInfo ixvozoLine = new ChartLineInfo()
                {
                    Points = fuelPoints.ToArray(),
                    LineType = ChartLineType.Line,
                    Fill = null,
                };
                {
                    byte opacity = OpacityToAlphaChannel(visualSettings.IxvozoVisualSettings.Opacity);
                    ixvozoLine.Stroke = new ChartColorInfo(opacity, ColorSettings.IxvozoFuelColor.R, ColorSettings.IxvozoFuelColor.G, ColorSettings.IxvozoFuelColor.B);
                    ixvozoLine.Thickness = 1;
                }

                IReadOnlyList<ChartLineInfo> trackPeriodRects = visualSettings.TrackPeriodsVisualSettings.IsVisible
                    ? DrawTrackPeriods(statisticsData, visualSettings.TrackPeriodsVisualSettings.Opacity, 0, tankVolumeL)
                    : new ChartLineInfo[0];

                IReadOnlyList<ChartLineInfo> motorPeriodRects = visualSettings.MotorPeriodsVisualSettings.IsVisible
                    ? DrawMotorPeriods(statisticsData, visualSettings.MotorPeriodsVisualSettings.Opacity, 0, tankVolumeL)
                    : new ChartLineInfo[0];

                IReadOnlyList<ChartLineInfo> allowingSensorRects = visualSettings.AllowingSensorVisualSettings.IsVisible
                    ? DrawAllowingSensor(processingData.Input, visualSettings.AllowingSensorVisualSettings.Opacity, 0, tankVolumeL)
                    : new ChartLineInfo[0];

                ChartLineInfo rawPointsinfo = DrawRawPoints(processingData, visualSettings.RawPointVisualSettings.Opacity, out var range);

                int eventsCount = output.Events.Count;
                var result = new List<ChartLineInfo>(trackPeriodRects.Count + motorPeriodRects.Count + eventsCount + 2);

                result.AddRange(trackPeriodRects);
                result.AddRange(motorPeriodRects);
                result.AddRange(allowingSensorRects);
                if (rawPointsinfo != null)
                    result.Add(rawPointsinfo);

                result.Add(ixvozoLine);

                foreach (FuelEvent fuelEvent in output.Events)
                {
                    var p1 = new ChartPoint(fuelEvent.Period.Begin, fuelEvent.BeginVolumeL);
                    var p2 = new ChartPoint(fuelEvent.Period.End, fuelEvent.EndVolumeL);

                    ChartLineInfo eventLine = new ChartLineInfo()
                    {
                        Points = new[] { p1, p2 },
                        LineType = ChartLineType.Line,
                        Fill = null,
                        Thickness = 3,
                        IsTrackable = false
                    };

                    switch (fuelEvent.EventType)
                    {
                        case FuelEventType.Fueling:
                            eventLine.Stroke = new ChartColorInfo(ColorSettings.FuelingColor.R, ColorSettings.FuelingColor.G, ColorSettings.FuelingColor.B);
                            break;
                        // The final chart uses DefuelingEventColor where the stage chart uses
                        // DefuelingCandidateColor; fueling has the same color in both.
                        case FuelEventType.Defueling:
                            eventLine.Stroke = new ChartColorInfo(ColorSettings.DefuelingEventColor.R, ColorSettings.DefuelingEventColor.G, ColorSettings.DefuelingEventColor.B);
                            break;
                    }

                    result.Add(eventLine);
                }

                // Same range rule as the stage chart: the raw point span first, the input period
                // second.
                var chartInfo = new ChartInfo()
                {
                    Lines = result.ToArray(),
                    Type = ChartType.LineGraph,
                    DateTimeRange = range ?? inputPeriod,
                    IsLegendVisible = true
                };
                return chartInfo;
            }
            catch (Exception exc)
            {
                ExceptionPolicy.Instance.HandleException(exc);
            }

            return new ChartInfo()
            {
                Type = ChartType.LineGraph
            };
        }

        /// <summary>
        /// Returns the opacity unchanged, so setting values are used directly as alpha bytes from 0
        /// to 255. Every setting-driven alpha in this class passes through here.
        /// </summary>
        private static byte OpacityToAlphaChannel(byte opacity)
        {
            return opacity;
        }

        /// <summary>
        /// Draws filled rectangles in DisallowingColor from minValue to maxValue. The
        /// FuelAlgorithmInput parameter is named statisticsData here.
        /// </summary>
        private static IReadOnlyList<ChartLineInfo> DrawAllowingSensor(FuelAlgorithmInput statisticsData, byte opacity, double minValue, double maxValue)
        {
            byte a = OpacityToAlphaChannel(opacity);
            var color = new ChartColorInfo(a, ColorSettings.DisallowingColor.R, ColorSettings.DisallowingColor.G, ColorSettings.DisallowingColor.B);
            // With no allowing periods at all, the whole input period is shaded as one rectangle.
            if (statisticsData.AllowingPeriods.Count == 0)
            {
                return new[]
                {
                    new ChartLineInfo
                    {
                        IsTrackable = false,
                        LineType = ChartLineType.Line,
                        Stroke = color,
                        Fill = color,
                        Points = new[]
                        {
                            new ChartPoint(statisticsData.Period.Begin, minValue),
                            new ChartPoint(statisticsData.Period.Begin, maxValue),
                            new ChartPoint(statisticsData.Period.End, maxValue),
                            new ChartPoint(statisticsData.Period.End, minValue)
                        },
                    }
                };
            }

            var result = new List<ChartLineInfo>(statisticsData.AllowingPeriods.Count);
            foreach (var allowingPeriod in statisticsData.AllowingPeriods)
            {
                // Otherwise only periods whose Allows is false get a rectangle. If every period
                // allows, the result is an empty list, not the full-period rectangle.
                if (!allowingPeriod.Allows)
                {
                    var chartInfo = new ChartLineInfo
                    {
                        IsTrackable = false,
                        LineType = ChartLineType.Line,
                        Stroke = color,
                        Fill = color,
                        Points = new[]
                        {
                            new ChartPoint(allowingPeriod.Period.Begin, minValue),
                            new ChartPoint(allowingPeriod.Period.Begin, maxValue),
                            new ChartPoint(allowingPeriod.Period.End, maxValue),
                            new ChartPoint(allowingPeriod.Period.End, minValue)
                        },
                    };
                    result.Add(chartInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// Draws one filled rectangle per motor period, colored by its type, with the given opacity
        /// applied to every rectangle.
        /// </summary>
        private static IReadOnlyList<ChartLineInfo> DrawMotorPeriods(StatisticsData statisticsData, byte opacity, double minValue, double maxValue)
        {
            // An empty period array yields an empty list.
            var motorPeriods = new List<ChartLineInfo>(statisticsData.MotorModesStatistics.Periods.Length);
            foreach (MotorPeriod motorPeriod in statisticsData.MotorModesStatistics.Periods)
            {
                var color = GetMotorPeriodColor(motorPeriod.PeriodType);
                var chartColor = new ChartColorInfo(OpacityToAlphaChannel(opacity), color.R, color.G, color.B);

                // The corners go up the start edge, across the top and down the end edge, so with
                // Fill set the shape covers the period from minValue to maxValue. Example: a
                // period 10:00–10:30 with a 200 L tank gives (10:00, 0), (10:00, 200), (10:30,
                // 200), (10:30, 0).
                ChartLineInfo motorRectPath = new ChartLineInfo
                {
                    IsTrackable = false,
                    LineType = ChartLineType.Line,
                    Stroke = chartColor,
                    Fill = chartColor,
                    Points = new[]
                    {
                        new ChartPoint(motorPeriod.Period.Begin, minValue),
                        new ChartPoint(motorPeriod.Period.Begin, maxValue),
                        new ChartPoint(motorPeriod.Period.End, maxValue),
                        new ChartPoint(motorPeriod.Period.End, minValue)
                    },
                };

                motorPeriods.Add(motorRectPath);
            }
            return motorPeriods;
        }

        /// <summary>
        /// Maps motor period types to colors; any value not named in the switch falls back to
        /// UnknownColor.
        /// </summary>
        private static System.Windows.Media.Color GetMotorPeriodColor(MotorPeriodType periodType)
        {
            switch (periodType)
            {
                case MotorPeriodType.Unknown:
                    return ColorSettings.UnknownColor;

                case MotorPeriodType.Movement:
                    return ColorSettings.MotorMovementColor;
                case MotorPeriodType.ActiveWorkMovement:
                    return ColorSettings.MotorWorkloadMovementColor;
                case MotorPeriodType.TralMovement:
                    return ColorSettings.MotorTralMovementColor;

                case MotorPeriodType.Parking:
                    return ColorSettings.MotorParkingColor;
                case MotorPeriodType.IdleParking:
                    return ColorSettings.MotorIdleParkingColor;
                case MotorPeriodType.ActiveWorkParking:
                    return ColorSettings.MotorWorkloadParkingColor;

                // StableSpeedMovement shares the plain movement color, so both types look the same
                // on the chart.
                case MotorPeriodType.StableSpeedMovement:
                    return ColorSettings.MotorMovementColor;
                case MotorPeriodType.Break:
                    return ColorSettings.MotorBreakColor;

                // Tracking periods are shown like unknown ones.
                case MotorPeriodType.Tracking:
                    return ColorSettings.UnknownColor;
            }
            return ColorSettings.UnknownColor;
        }

        /// <summary>
        /// Same rectangle building as DrawMotorPeriods, applied to track periods and their own
        /// color map.
        /// </summary>
        private static IReadOnlyList<ChartLineInfo> DrawTrackPeriods(StatisticsData statisticsData, byte opacity, double minValue, double maxValue)
        {
            var trackPeriods = new List<ChartLineInfo>(statisticsData.TrackPeriodStatistics.Periods.Length);
            foreach (TrackPeriod trackPeriod in statisticsData.TrackPeriodStatistics.Periods)
            {
                var color = GetTrackPeriodColor(trackPeriod.PeriodType);
                var chartColor = new ChartColorInfo(OpacityToAlphaChannel(opacity), color.R, color.G, color.B);

                ChartLineInfo trackRectPath = new ChartLineInfo
                {
                    IsTrackable = false,
                    LineType = ChartLineType.Line,
                    Stroke = chartColor,
                    Fill = chartColor,
                    Points = new[]
                    {
                        new ChartPoint(trackPeriod.Period.Begin, minValue),
                        new ChartPoint(trackPeriod.Period.Begin, maxValue),
                        new ChartPoint(trackPeriod.Period.End, maxValue),
                        new ChartPoint(trackPeriod.Period.End, minValue)
                    },
                };

                trackPeriods.Add(trackRectPath);
            }
            return trackPeriods;
        }

        /// <summary>
        /// Movement, parking and break have their own colors; Unknown, Tracking and any unlisted
        /// value use UnknownColor.
        /// </summary>
        private static System.Windows.Media.Color GetTrackPeriodColor(TrackPeriodType periodType)
        {
            switch (periodType)
            {
                case TrackPeriodType.Unknown:
                    return ColorSettings.UnknownColor;

                case TrackPeriodType.Movement:
                    return ColorSettings.MovementColor;
                case TrackPeriodType.Parking:
                    return ColorSettings.ParkingColor;
                case TrackPeriodType.Break:
                    return ColorSettings.BreakColor;
                case TrackPeriodType.Tracking:
                    return ColorSettings.UnknownColor;
            }
            return ColorSettings.UnknownColor;
        }

        /// <summary>
        /// Builds the raw input line and reports its time span through range. It always returns a
        /// line object, with an empty Points array when there are no raw points.
        /// </summary>
        private static ChartLineInfo DrawRawPoints(ProcessingData processingData, byte opacity, out DateTimeRange? range)
        {
            range = null;

            var points = processingData.Input;

            var trackingPoints = new List<ChartPoint>(points.RawFuelPoints.Count);
            // The span runs from the first to the last raw point as stored, so it matches the
            // data's extent only when RawFuelPoints is in time order. For example, points at
            // 08:00, 09:15 and 12:40 give 08:00–12:40.
            if (points.RawFuelPoints.Count > 0)
                range = new DateTimeRange(points.RawFuelPoints[0].Timestamp, points.RawFuelPoints[points.RawFuelPoints.Count - 1].Timestamp);

            foreach (RawFuelPoint rawFuelPoint in points.RawFuelPoints)
            {
                trackingPoints.Add(new ChartPoint(rawFuelPoint.Timestamp, rawFuelPoint.VolumeL));
            }

            // Raw line: no fill, thickness 1, RawFuelColor with the alpha from its setting.
            ChartLineInfo trackingLine = new ChartLineInfo()
            {
                Points = trackingPoints.ToArray(),
                LineType = ChartLineType.Line,
                Fill = null,
                Stroke = new ChartColorInfo(OpacityToAlphaChannel(opacity), ColorSettings.RawFuelColor.R, ColorSettings.RawFuelColor.G, ColorSettings.RawFuelColor.B),
                Thickness = 1,
            };

            return trackingLine;
        }

        /// <summary>
        /// Creates the five layer settings with their labels. The first and last are created with
        /// true and 255, and the middle three with false and 100.
        /// </summary>
        private FuelChartVisualSettings CreateVisualSettings()
        {
            var result = new FuelChartVisualSettings(new ChartSettingViewModel("Выбранные точки", true, 255),
                new ChartSettingViewModel("Режим \"Запрет\" датчика разрешения", false, 100),
                new ChartSettingViewModel("Периоды трека", false, 100),
                new ChartSettingViewModel("Периоды двигателя", false, 100),
                new ChartSettingViewModel("Восстановленный реальный датчик", true, 255));

            return result;
        }
    }
}
