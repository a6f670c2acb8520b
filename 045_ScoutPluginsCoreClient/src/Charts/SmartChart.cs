/*
 * Shows time-series lines in a Telerik RadCartesianChart, with a range slider that picks the
 * visible time window, and redraws the lines at a density matched to the plot width. Setting
 * ChartData calls SetChart, which builds one series per line and resets the slider to a fully
 * selected 0–1000 scale. Resample then turns the slider selection into a from/to window, clips
 * each line's points to that window and min/max-samples them, sets the axis ticks, and redraws the
 * tracking and indicator lines. Slider drags, Ctrl+wheel, right-button drag selection and external
 * SelectionRange changes all move the slider selection and then call Resample. Resample does
 * nothing until the control has first had a non-zero size, and it shares _currentRange with
 * OnSelectionRangeChanged so that its own write-back of SelectionRange is not applied a second
 * time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Scout.Infrastructure;
using Scout.Plugins.Core.Charts;
using Telerik.Charting;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using Point = System.Windows.Point;

namespace Scout.Plugins.Core.Client.Charts
{
    /// <summary>
    /// Interaction logic for SmartChart.xaml
    /// </summary>
    public partial class SmartChart : INotifyPropertyChanged
    {
        #region Dependency properties

        /// <summary>
        /// Every new value rebuilds all series through OnChartDataChanged and SetChart, so this
        /// property is the only way data enters the chart.
        /// </summary>
        public static readonly DependencyProperty ChartDataProperty
            = DependencyProperty.Register(
                "ChartData",
                typeof (ChartInfo),
                typeof (SmartChart),
                new PropertyMetadata(null, OnChartDataChanged));

        public ChartInfo ChartData
        {
            get {  return GetValue(ChartDataProperty) as ChartInfo;  }
            set {  SetValue(ChartDataProperty, value);  }
        }

        public static readonly DependencyProperty SelectionRangeProperty
         = DependencyProperty.Register(
             "SelectionRange",
             typeof (DateTimeRange?),
             typeof (SmartChart),
             new PropertyMetadata(null, OnSelectionRangeChanged));

        /// <summary>
        /// The visible time window. When it is unset, the getter reports the full ChartData range,
        /// so callers get a range whenever data exists. Setting it moves the slider through
        /// OnSelectionRangeChanged.
        /// </summary>
        public DateTimeRange? SelectionRange
        {
            get
            {
                DateTimeRange? range = GetValue(SelectionRangeProperty) as DateTimeRange?;
                if (!range.HasValue)
                {
                    return ChartData?.DateTimeRange;
                }

                return range;
            }
            set { SetValue(SelectionRangeProperty, value); }
        }

        /// <summary>
        /// The time the trackball is currently on. Each change redraws the tracking line and
        /// recomputes TrackingPoints.
        /// </summary>
        public static readonly DependencyProperty TrackingDateProperty
            = DependencyProperty.Register(
                "TrackingDate",
                typeof(DateTime?),
                typeof(SmartChart),
                new PropertyMetadata(null, OnTrackingDateChanged));

        public static readonly DependencyProperty TrackingLineStrokeProperty
            = DependencyProperty.Register(
                "TrackingLineStroke",
                typeof (Brush),
                typeof (SmartChart),
                new PropertyMetadata(new SolidColorBrush(Colors.Blue)));

        public static readonly DependencyProperty TrackingLineStrokeThicknessProperty
            = DependencyProperty.Register(
                "TrackingLineStrokeThickness",
                typeof (double),
                typeof (SmartChart),
                new PropertyMetadata(1.0));

        /// <summary>
        /// Uses the same callback as TrackingDate, so switching the line on or off redraws it or
        /// removes it at once.
        /// </summary>
        public static readonly DependencyProperty ShowTrackingLineProperty
            = DependencyProperty.Register(
                "ShowTrackingLine",
                typeof (bool),
                typeof (SmartChart),
                new PropertyMetadata(true, OnTrackingDateChanged));

        public static readonly DependencyProperty TrackingPointsThicknessProperty
            = DependencyProperty.Register(
                "TrackingPointsThickness",
                typeof(double),
                typeof(SmartChart),
                new PropertyMetadata(10.0));

        /// <summary>
        /// Has no change callback. CreateLineSeries reads it only when it picks a trackball
        /// template, so a change reaches only series built by the next SetChart.
        /// </summary>
        public static readonly DependencyProperty ShowTrackingPointsProperty
            = DependencyProperty.Register(
                "ShowTrackingPoints",
                typeof(bool),
                typeof(SmartChart),
                new PropertyMetadata(true));

        public static readonly DependencyProperty IndicatorStrokeProperty
            = DependencyProperty.Register(
                "IndicatorStroke",
                typeof (Brush),
                typeof (SmartChart),
                new PropertyMetadata(new SolidColorBrush(Colors.Red)));

        /// <summary>
        /// Date of a separate marker line drawn with IndicatorStroke. The line is redrawn when this
        /// changes, on every Resample and on every real resize.
        /// </summary>
        public static readonly DependencyProperty IndicatorDateProperty
            = DependencyProperty.Register(
                "IndicatorDate",
                typeof (DateTime?),
                typeof (SmartChart),
                new PropertyMetadata(null, OnIndicatorDateChanged));

        public static readonly DependencyProperty IndicatorStrokeThicknessProperty
            = DependencyProperty.Register(
                "IndicatorStrokeThickness",
                typeof(double),
                typeof(SmartChart),
                new PropertyMetadata(1.0));

        public static readonly DependencyProperty SelectionRangeSliderVisibilityProperty
         = DependencyProperty.Register(
             "SelectionRangeSliderVisibility",
             typeof (Visibility),
             typeof (SmartChart),
             new PropertyMetadata(Visibility.Visible));


        public static readonly DependencyProperty ChartAreaVisibilityProperty
            = DependencyProperty.Register(
                "ChartAreaVisibility",
                typeof(Visibility),
                typeof(SmartChart),
                new PropertyMetadata(Visibility.Visible));


        /// <summary>
        /// Registered without metadata, so it defaults to 0, which OnLineSeriesLayoutUpdated treats
        /// as needing no left padding.
        /// </summary>
        public static readonly DependencyProperty VerticalAxisWidthProperty
            = DependencyProperty.Register(
                "VerticalAxisWidth",
                typeof(double),
                typeof(SmartChart));

        #endregion

        #region Dependency property wrappers

        public DateTime? TrackingDate
        {
            get { return GetValue(TrackingDateProperty) as DateTime?; }
            set { SetValue(TrackingDateProperty, value); }
        }

        public Brush TrackingLineStroke
        {
            get { return GetValue(TrackingLineStrokeProperty) as Brush; }
            set { SetValue(TrackingLineStrokeProperty, value); }
        }

        public double TrackingLineStrokeThickness
        {
            get { return (double) GetValue(TrackingLineStrokeThicknessProperty); }
            set { SetValue(TrackingLineStrokeThicknessProperty, value); }
        }

        public bool ShowTrackingLine
        {
            get { return (bool) GetValue(ShowTrackingLineProperty); }
            set { SetValue(ShowTrackingLineProperty, value); }
        }

        public double TrackingPointsThickness
        {
            get { return (double) GetValue(TrackingPointsThicknessProperty); }
            set { SetValue(TrackingPointsThicknessProperty, value); }
        }

        public bool ShowTrackingPoints
        {
            get { return (bool) GetValue(ShowTrackingPointsProperty); }
            set { SetValue(ShowTrackingPointsProperty, value); }
        }

        public DateTime? IndicatorDate
        {
            get { return GetValue(IndicatorDateProperty) as DateTime?; }
            set { SetValue(IndicatorDateProperty, value); }
        }

        public Brush IndicatorStroke
        {
            get { return GetValue(IndicatorStrokeProperty) as Brush; }
            set { SetValue(IndicatorStrokeProperty, value); }
        }

        public double IndicatorStrokeThickness
        {
            get { return (double) GetValue(IndicatorStrokeThicknessProperty); }
            set { SetValue(IndicatorStrokeThicknessProperty, value); }
        }

        public Visibility SelectionRangeSliderVisibility
        {
            get { return (Visibility) GetValue(SelectionRangeSliderVisibilityProperty); }
            set { SetValue(SelectionRangeSliderVisibilityProperty, value); }
        }

        public Visibility ChartAreaVisibility
        {
            get { return (Visibility) GetValue(ChartAreaVisibilityProperty); }
            set { SetValue(ChartAreaVisibilityProperty, value); }
        }

        public double VerticalAxisWidth
        {
            get { return (double) GetValue(VerticalAxisWidthProperty); }
            set { SetValue(VerticalAxisWidthProperty, value); }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Mirrors the series built by SetChart, in the order they were added, together with the
        /// brushes each series received.
        /// </summary>
        private SmartChartLineInfo[] _chartLines;
        private SmartChartPointInfo[] _trackingPoints;
        private bool _isEmpty;
        /// <summary>
        /// The last window computed by Resample. OnSelectionRangeChanged compares incoming ranges
        /// against it so that Resample's own write to SelectionRange is ignored.
        /// </summary>
        private DateTimeRange? _currentRange;
        /// <summary>
        /// Set by any slider selection change and cleared on the next left-button release, so a
        /// drag resamples once at its end rather than at every step.
        /// </summary>
        private bool _selectionChanged;
        /// <summary>
        /// Stays false until Loaded or SizeChanged sees a size of at least 1×1. Resample does
        /// nothing before then, because sampling depends on the plot width.
        /// </summary>
        private bool _wasLoaded;
        /// <summary>
        /// Number of sampling buckets per line, taken from the plot area width in pixels on each
        /// Resample.
        /// </summary>
        private int _threshold;
        private readonly ChartTrackBallBehavior _trackBallBehavior;
        /// <summary>
        /// These hold the trackball settings saved when a right-button selection starts. They are
        /// restored when the selection ends, because the trackball is hidden during the drag.
        /// </summary>
        private bool _showTrackInfo;
        private bool _showIntersactionPoints;

        /// <summary>
        /// These lines are kept on Canvas so the next update can remove them before it draws new
        /// ones.
        /// </summary>
        private FrameworkElement _trackingLine;
        private FrameworkElement _indicatorLine;

        #endregion Private members

        #region Class-specific classes

        /// <summary>
        /// Pairs a source line with the stroke and fill brushes its series was given, so consumers
        /// of ChartLines see the colors that are actually drawn.
        /// </summary>
        public class SmartChartLineInfo
        {
            public ChartLineInfo Line { get; set; }
            public Brush Stroke { get; set; }
            public Brush Fill { get; set; }
        }

        /// <summary>
        /// Item type bound to each series through the "Value" and "Timestamp" property names.
        /// MinValue is filled only for tracking points where several samples share the tracked
        /// time.
        /// </summary>
        public class SmartChartPoint
        {
            public DateTime Timestamp { get; set; }
            public double Value { get; set; }
            public double? MinValue { get; set; }

            public SmartChartPoint(DateTime timestamp, double value, double? minValue = null)
            {
                Timestamp = timestamp;
                Value = value;
                MinValue = minValue;
            }
        }

        /// <summary>
        /// One tracked value per trackable line, published through TrackingPoints.
        /// </summary>
        public class SmartChartPointInfo
        {
            public SmartChartLineInfo Line { get; set; }
            public SmartChartPoint Data { get; set; }
        }

        #endregion Class-specific classes

        #region Constructor

        /// <summary>
        /// Wires up the size, mouse and slider events, then adds a trackball behavior whose
        /// TrackInfoUpdated is the only place inside this class that sets TrackingDate. Clipping is
        /// turned off on ChartView, and each series also sets ClipToPlotArea to false.
        /// </summary>
        public SmartChart()
        {
            InitializeComponent();

            Loaded += OnLoaded;
            SizeChanged += OnSizeChanged;
            MouseLeave += OnMouseLeave;

            // Need this, when user stops slider selection drag outside the control
            Slider.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnSliderMouseLeftButtonUp), true);

            Slider.SelectionChanged += OnSliderSelectionChanged;
            // Registered with handledEventsToo set to true, so Ctrl+wheel still reaches
            // OnMouseWheel after a child element has already handled the wheel event.
            AddHandler(MouseWheelEvent, new MouseWheelEventHandler(OnMouseWheel), true);

            _trackBallBehavior = new ChartTrackBallBehavior
            {
                ShowTrackInfo = true,
                ShowIntersectionPoints = true,
            };
            _trackBallBehavior.TrackInfoUpdated += OnTrackInfoUpdated;
            ChartView.Behaviors.Add(_trackBallBehavior);
            ChartView.ClipToBounds = false;
            ChartView.Clip = null;

            // These match the behavior's initial flags, so a restore that happens before any
            // right-button press keeps both flags on.
            _showIntersactionPoints = true;
            _showTrackInfo = true;
		}


        /// <summary>
        /// Maps a mouse position to a time and a value in chart terms, or returns null for negative
        /// coordinates, no range, or a non-linear vertical axis. For example, with PlotAreaClip
        /// X=50 and Width=500, a mouse X of 300 gives an offset of 0.5, which falls at 10:00 in a
        /// 08:00–12:00 range. With clip Y=10 and Height=200, a mouse Y of 60 gives 1 − 0.25 = 0.75,
        /// which is 75 on a 0–100 axis.
        /// </summary>
        public ChartPoint? GetPoint(MouseButtonEventArgs eventArgs)
        {
            RadCartesianChart chartView = ChartView;
            if (eventArgs == null || chartView == null)
            {
                return null;
            }

            Point e = eventArgs.GetPosition(chartView);
            // Only negative coordinates are rejected. Positions to the right of or below the plot
            // area give offsets above 1, and therefore times and values outside the range.
            if (e.X < 0 || e.Y < 0)
            {
                return null;
            }

            // X axis
            double xMax = chartView.PlotAreaClip.Width;

            // SelectionRange falls back to the full data range, so the mapping follows the window
            // that is currently displayed.
            DateTimeRange? xRange = SelectionRange;
            if (xRange == null)
            {
                return null;
            }

            double xValueOffset = (e.X - chartView.PlotAreaClip.X) / xMax;
            double xRangeDuration = (xRange.Value.End - xRange.Value.Begin).TotalHours;
            DateTime ts = xRange.Value.Begin.AddHours(xRangeDuration * xValueOffset);

            // Y axis
            double yMax = chartView.PlotAreaClip.Height;
            // Screen Y grows downward, so the offset is inverted to give 0 at the bottom of the
            // plot and 1 at the top.
            double yValueOffset = 1.0 - (e.Y - chartView.PlotAreaClip.Y) / yMax;

            LinearAxis vertical = chartView.VerticalAxis as LinearAxis;
            if (vertical == null)
            {
                return null;
            }

            double yMin = vertical.ActualRange.Minimum;
            double yMax2 = vertical.ActualRange.Maximum;

            double v = yMin + (yMax2 - yMin)*yValueOffset;

            return new ChartPoint(ts, v);
        }

        /// <summary>
        /// If no right-button selection is in progress, this only clears the tracking. Otherwise
        /// the pointer left in the middle of a drag, so the selection is applied as a zoom and the
        /// trackball flags saved at its start are restored.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (!SelectionAreaXRange.HasValue)
            {
                TrackingDate = null;
                return;
            }

            Zoom(SelectionAreaXRange);
            _trackBallBehavior.ShowIntersectionPoints = _showIntersactionPoints;
            _trackBallBehavior.ShowTrackInfo = _showTrackInfo;
        }

		/// <summary>
		/// Selects the whole data range. The SelectionRange callback then stretches the slider over
		/// its full scale and resamples, unless that range equals _currentRange.
		/// </summary>
		public void ResetSelection()
	    {
		    ChartInfo chartData = ChartData;
			SelectionRange = chartData?.DateTimeRange;
		}

        #endregion Constructor

        #region Private methods

        /// <summary>
        /// A null new value still reaches SetChart, which clears the series and marks the chart as
        /// empty.
        /// </summary>
        private static void OnChartDataChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            SmartChart chart = obj as SmartChart;
            if (chart == null)
            {
                return;
            }

            ChartInfo chartData = e.NewValue as ChartInfo;

            chart.SetChart(chartData);
        }

		/// <summary>
		/// Converts a time range into slider positions using its fraction of the full data range.
		/// For example, data from 00:00 to 10:00 and a range of 02:00–06:00 give 0.2 and 0.6, which
		/// is 200–600 on the 0–1000 scale that SetChart sets.
		/// </summary>
		private static void OnSelectionRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			SmartChart chart = obj as SmartChart;
			if (chart == null)
			{
				return;
			}

            DateTimeRange? range = e.NewValue as DateTimeRange?;
		    // A null range is ignored, and that includes the reset that SetChart performs.
		    if (range == null)
		    {
                return;
            }

		    // Resample writes SelectionRange = _currentRange. This check stops that write from
		    // mapping back onto the slider and calling Resample again.
		    if (chart._currentRange != null && chart._currentRange.Equals(range))
		    {
		        return;
		    }

			ChartInfo chartData = chart.ChartData;
			if (chartData == null)
			{
				return;
			}

            DateTimeRange actualRange = chartData.DateTimeRange;

            DateTime begin = actualRange.Begin;
            DateTime end = actualRange.End;
            // A zero or inverted data span would make the fractions below divide by zero or run
            // backwards.
            if (begin >= end)
            {
                return;
            }

            double totalMilliseconds = (end - begin).TotalMilliseconds;
			double startPercent = (range.Value.Begin - begin).TotalMilliseconds / totalMilliseconds;
			double endPercent = (range.Value.End - begin).TotalMilliseconds / totalMilliseconds;

			// The fractions are scaled by the slider span alone. SetChart sets Minimum to 0, so
			// the products equal slider positions.
			double startValue = (chart.Slider.Maximum - chart.Slider.Minimum) * startPercent;
			double endValue = (chart.Slider.Maximum - chart.Slider.Minimum) * endPercent;

            // A range that ends before it begins is ignored, and the slider is left unchanged.
            if (startValue > endValue)
            {
                return;
            }

			// Resample is called directly here, so the chart follows at once instead of waiting
			// for a slider mouse release.
			chart.Slider.Selection = new SelectionRange<double>(startValue, endValue);
			chart.Resample();
		}

        /// <summary>
        /// Also serves ShowTrackingLine, so toggling it redraws the line and refreshes
        /// TrackingPoints.
        /// </summary>
        private static void OnTrackingDateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            SmartChart chart = obj as SmartChart;
            if (chart == null)
            {
                return;
            }

            chart.UpdateTrackingLine();
            chart.UpdateTrackingPoints();
        }

        private static void OnIndicatorDateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            SmartChart chart = obj as SmartChart;
            chart?.UpdateIndicator();
        }

        /// <summary>
        /// Clears the series, SelectionRange and ChartLines first, so a null or pointless ChartInfo
        /// leaves a blank chart with IsEmpty set. Data counts as empty when no line has any points,
        /// even if lines exist. Otherwise this builds one series per non-null line, records each
        /// series' brushes, pins the axis to the full range, resets the slider to 0–1000 fully
        /// selected, and resamples.
        /// </summary>
        private void SetChart(ChartInfo chartData)
        {
            ChartView.Series.Clear();
            // With SelectionRange cleared, its getter falls back to the new data's full range. The
            // change callback ignores this null.
            SelectionRange = null;
            ChartLines = new SmartChartLineInfo[0];

            if (chartData?.Lines == null || chartData.Lines.Length == 0)
            {
                IsEmpty = true;
                return;
            }

            bool empty = true;
            // Stops at the first line that has at least one point.
            foreach (ChartLineInfo l in chartData.Lines)
            {
                if (l?.Points == null || l.Points.Length == 0)
                {
                    continue;
                }

                empty = false;
                break;
            }

            IsEmpty = empty;

            if (empty)
            {
                return;
            }

            DateTimeRange range = chartData.DateTimeRange;

            // The axis first spans the whole data range. Resample narrows it to the selected
            // window once the control has been sized.
            var dateTimeContinuousAxis = ChartView.HorizontalAxis as DateTimeContinuousAxis;
            if (dateTimeContinuousAxis != null)
            {
                dateTimeContinuousAxis.Minimum = range.Begin;
                dateTimeContinuousAxis.Maximum = range.End;
            }

            var lines = new List<SmartChartLineInfo>();

            foreach (ChartLineInfo line in chartData.Lines)
            {
                if (line == null)
                {
                    continue;
                }

                CartesianSeries series = CreateLineSeries(line);
                if (series == null)
                {
                    continue;
                }

                var chartLineInfo = new SmartChartLineInfo
                {
                    Line = line
                };

                var strokedSeries = series as IStrokedSeries;
                if (strokedSeries != null)
                {
                    chartLineInfo.Stroke = strokedSeries.Stroke;   
                }

                var filledSeries = series as IFilledSeries;
                if (filledSeries != null)
                {
                    chartLineInfo.Fill = filledSeries.Fill;
                }

                lines.Add(chartLineInfo);

                ChartView.Series.Add(series);
            }

            ChartLines = lines.ToArray();

            // The slider works on a fixed 0–1000 scale. Times are always derived from fractions of
            // this scale, never from the slider values directly.
            Slider.Minimum = 0;
			Slider.Maximum = 1000;
			Slider.Selection = new SelectionRange<double>(Slider.Minimum, Slider.Maximum);

			// Before the first sized load this does nothing, and OnLoaded or OnSizeChanged
			// performs the first resample instead.
			Resample();
        }

        /// <summary>
        /// A line with a Fill color becomes an area series filled with that color. Any other line
        /// becomes a plain line series. The title, stroke and thickness come from the line, and Tag
        /// keeps the ChartLineInfo so UpdateTrackingPoints can match each series back to its line.
        /// Data arrives later as SmartChartPoint lists from Resample, which is why the bindings use
        /// property names.
        /// </summary>
        private CartesianSeries CreateLineSeries(ChartLineInfo line)
        {
            if (line == null)
            {
                return null;
            }

            CategoricalStrokedSeries series;
            if (line.Fill.HasValue)
            {
                series = new AreaSeries
                {
                    Fill = new SolidColorBrush(Color.FromArgb(line.Fill.Value.Alpha, line.Fill.Value.Red,
                    line.Fill.Value.Green, line.Fill.Value.Blue))
                };
            }
            else
            {
                series = new LineSeries();
            }

            series.DisplayName = line.Title;
            series.Tag = line;

            series.Stroke = new SolidColorBrush(Color.FromArgb(line.Stroke.Alpha, line.Stroke.Red,
                line.Stroke.Green, line.Stroke.Blue));

            series.StrokeThickness = line.Thickness;

            series.ValueBinding = new PropertyNameDataPointBinding("Value");
            series.CategoryBinding = new PropertyNameDataPointBinding("Timestamp");

            series.ClipToPlotArea = false;

            // The template is chosen once, here. Later changes to ShowTrackingPoints do not alter
            // existing series.
            series.TrackBallTemplate = line.IsTrackable && ShowTrackingPoints
                ? Resources["TrackBallTemplate"] as DataTemplate
                : Resources["TrackBallEmptyTemplate"] as DataTemplate;

            // Every layout pass of every series re-aligns the padding and the slider margins.
            series.LayoutUpdated += OnLineSeriesLayoutUpdated;

            return series;
        }

        /// <summary>
        /// Keeps the plot area starting at least VerticalAxisWidth from the left, using OffsetRect
        /// as padding, and lines the slider up under the plot area.
        /// </summary>
        private void OnLineSeriesLayoutUpdated(object sender, EventArgs e)
        {
            // With the chart area collapsed there is no plot area to measure. The slider is
            // therefore inset by the axis width on the left and by half of it on the right.
            if (ChartAreaVisibility == Visibility.Collapsed)
            {
                double actualWidth = VerticalAxisWidth;

                OffsetRect.Width = actualWidth;

                Slider.Margin = new Thickness(actualWidth, Slider.Margin.Top, actualWidth/2.0,
                    Slider.Margin.Bottom);

                return;
            }

            double width = VerticalAxisWidth;
            if (width <= 0)
            {
                OffsetRect.Width = 0;
                return;
            }
            
            // For example, with VerticalAxisWidth 60 and the plot area starting at X=40,
            // OffsetRect becomes 20 wide. When the plot area already starts at or beyond that
            // width, the padding is removed.
            if (ChartView.PlotAreaClip.X < width)
            {
                OffsetRect.Width = Math.Max(0, width - ChartView.PlotAreaClip.X);

                // UpdateLayout re-measures at once with the new padding. If it throws an
                // OverflowException, the padding is dropped.
                try
                {
                    UpdateLayout();
                }
                catch (OverflowException)
                {
                    OffsetRect.Width = 0;
                }
            }
            else
            {
                OffsetRect.Width = 0;
            }

            // The right margin is the space between the plot area's right edge and the chart's
            // right edge, so the slider track spans exactly the plot width. For example,
            // ActualWidth 600, clip X 50 and Width 500 give margins of 50 and 50.
            double sliderMarginLeft = ChartView.PlotAreaClip.X;
            double sliderMarginRight = ChartView.ActualWidth - ChartView.PlotAreaClip.Width - ChartView.PlotAreaClip.X;

            Slider.Margin = new Thickness(sliderMarginLeft, Slider.Margin.Top, sliderMarginRight, Slider.Margin.Bottom);
        }

        /// <summary>
        /// The main redraw, run after every slider change. It turns the slider selection into a
        /// time window, stores it in _currentRange and publishes it as SelectionRange, then picks
        /// the axis tick unit. Next it clips each line's points to the window with synthetic edge
        /// points, samples them to the plot width and assigns them as ItemsSource. Finally it
        /// redraws the tracking line, the tracking points and the indicator.
        /// </summary>
        private void Resample()
        {
            if (!_wasLoaded)
            {
                return;
            }

            ChartInfo dta = ChartData;
            if (dta == null)
            {
                return;
            }

            if (IsEmpty)
            {
                // No need to slice, because we don't have any points at all
                return;
            }

            DateTimeRange range = dta.DateTimeRange;

            DateTime begin = range.Begin;
            double totalMilliseconds = (range.End - begin).TotalMilliseconds;

            // For example, with a 10-hour data span and a slider selection of 200–600 on 0–1000,
            // from is begin+2h and to is begin+6h.
            TimeSpan fromSpan = TimeSpan.FromMilliseconds(totalMilliseconds * (Slider.Selection.Start - Slider.Minimum) / (Slider.Maximum - Slider.Minimum));
            TimeSpan toSpan = TimeSpan.FromMilliseconds(totalMilliseconds * (Slider.Selection.End - Slider.Minimum) / (Slider.Maximum - Slider.Minimum));

            DateTime from = begin + fromSpan;
            DateTime to = begin + toSpan;

            // A zero or inverted window is widened to one second, so the axis range is never
            // empty.
            if (to <= from)
            {
                to = from.AddSeconds(1);
            }

            _currentRange = new DateTimeRange(from, to);
            SelectionRange = _currentRange;

            TimeSpan duration = to - from;
            
            // One sampling bucket per pixel of plot width.
            _threshold = (int)ChartView.PlotAreaClip.Width;

            TimeInterval stepUnit;
            double step;
            string format;


            // w is the number of 80-pixel label slots across the chart, and step spreads the
            // window over those slots. For example, ActualWidth 800 gives w=10. A 4-hour window
            // then uses the Hour unit with step ceil(4/10)=1, a 30-day window uses Day with step
            // 3, and a 200-day window uses Month with step ceil(200/50/10)=1.
            double w = ChartView.ActualWidth/80;
            if (duration.TotalDays > 50)
            {
                stepUnit = TimeInterval.Month;
                step = Math.Ceiling(duration.TotalDays/50/w);
                format = "MM.yyyy";
            }
            else if (duration.TotalDays > 1)
            {
                stepUnit = TimeInterval.Day;
                step = Math.Ceiling(duration.TotalDays/w);
                format = "dd.MM.yy";
            }
            else if (duration.TotalHours > 1)
            {
                stepUnit = TimeInterval.Hour;
                step = Math.Ceiling(duration.TotalHours/w);
                format = "HH:mm";
            }
            else if (duration.TotalMinutes > 1)
            {
                stepUnit = TimeInterval.Minute;
                step = Math.Ceiling(duration.TotalMinutes/w);
                format = "HH:mm:ss";
            }
            else
            {
                stepUnit = TimeInterval.Second;
                step = Math.Ceiling(duration.TotalSeconds/w);
                format = "HH:mm:ss";
            }

            // The step is always at least 1, so ticks keep advancing even on very narrow charts.
            step = Math.Max(1, Math.Ceiling(step));


            var dateTimeContinuousAxis = ChartView.HorizontalAxis as DateTimeContinuousAxis;
            if (dateTimeContinuousAxis != null)
            {
                dateTimeContinuousAxis.Minimum = from;
                dateTimeContinuousAxis.Maximum = to;
                dateTimeContinuousAxis.LabelFitMode = AxisLabelFitMode.MultiLine;
                dateTimeContinuousAxis.MajorStepUnit = stepUnit;
                dateTimeContinuousAxis.MajorStep = step;
                dateTimeContinuousAxis.LabelFormat = format;
            }

            // Lines and series are paired by position, up to the shorter of the two lists.
            for (int i = 0; i < dta.Lines.Length && i < ChartView.Series.Count; i++)
            {
                ChartLineInfo line = dta.Lines[i];
                CartesianSeries chartSeries = ChartView.Series[i];

                if (line == null || chartSeries == null || line.Points == null)
                {
                    continue;
                }

                var filteredSourcePoints = new List<ChartPoint>(line.Points.Length);

                for (int j = 0; j < line.Points.Length; j++)
                {
                    ChartPoint p = line.Points[j];
                    // Points earlier than the window are dropped.
                    if (p.Timestamp < from)
                    {
                        // Preselection
                        continue;
                    }

                    // A point equal to the last kept point is skipped.
                    if (filteredSourcePoints.Count > 0 
                        && p.Equals(filteredSourcePoints[filteredSourcePoints.Count - 1]))
                    {
                        continue;
                    }

                    // At the first point past the window, the loop stops. If points were kept, the
                    // last one is earlier than to, and this is not the final source point, a point
                    // at to is added carrying the last kept value, so the line reaches the right
                    // edge at its last level. Source points after this one are never examined.
                    if (p.Timestamp > to)
                    {
                        // Postselection
                        if (filteredSourcePoints.Count <= 0)
                        {
                            break;
                        }

                        if (filteredSourcePoints[filteredSourcePoints.Count - 1].Timestamp >= to)
                        {
                            break;
                        }

                        if (j >= line.Points.Length - 1)
                        {
                            break;
                        }

                        filteredSourcePoints.Add(
                            new ChartPoint(to, filteredSourcePoints[filteredSourcePoints.Count - 1].Value));
                        break;
                    }

                    // When the first kept point lies strictly inside the window, a point at from
                    // carrying the previous source value is inserted, so the line starts at the
                    // left edge. For example, source points (09:00, 4) and (11:00, 6) with from at
                    // 10:00 give (10:00, 4) followed by (11:00, 6).
                    if (filteredSourcePoints.Count == 0 && p.Timestamp > from && j > 0)
                    {
                        filteredSourcePoints.Add(new ChartPoint(from, line.Points[j - 1].Value));
                    }

                    filteredSourcePoints.Add(p);
                }

                // Step lines also receive corner points from AddStepPoints during sampling.
                var steps = line.LineType == ChartLineType.Steps;
                var points = SamplePoints(filteredSourcePoints, _threshold, steps: steps);
                var newPoints = new List<SmartChartPoint>(points.Count);
                foreach (ChartPoint p in points)
                {
                    newPoints.Add(new SmartChartPoint(p.Timestamp, p.Value));
                }

                // Each Resample assigns a fresh list. UpdateTrackingPoints reads it back as an
                // IList<SmartChartPoint>.
                chartSeries.ItemsSource = newPoints;
            }

            // The pixel positions of the tracking and indicator lines depend on the new window, so
            // they are redrawn last.
            UpdateTrackingLine();
            UpdateTrackingPoints();
            UpdateIndicator();
        }

        /// <summary>
        /// Builds a vertical line across the plot area at the x position of date within the current
        /// slider window, or returns null when date lies outside that window. The window is
        /// recomputed from the slider as in Resample, but without the one-second widening.
        /// ChartData must be non-null, and both callers check this first. For example, with a
        /// window of 08:00–12:00, a date of 09:00 gives 0.25, and with clip X 50 and Width 400 the
        /// line sits at x=150.
        /// </summary>
        private Line CreateDateLine(DateTime date)
        {
            DateTimeRange fullRange = ChartData.DateTimeRange;
            double fullDuration = fullRange.Duration.TotalMilliseconds;

            TimeSpan fromSpan = TimeSpan.FromMilliseconds(fullDuration * (Slider.Selection.Start - Slider.Minimum) / (Slider.Maximum - Slider.Minimum));
            TimeSpan toSpan = TimeSpan.FromMilliseconds(fullDuration * (Slider.Selection.End - Slider.Minimum) / (Slider.Maximum - Slider.Minimum));

            DateTime from = fullRange.Begin + fromSpan;
            DateTime to = fullRange.Begin + toSpan;

            if (date < from || date > to)
            {
                return null;
            }

            TimeSpan duration = to - from;
            double percentagePointInFilteredRange = 0;
            // A zero-length window puts the line at the plot's left edge instead of dividing by
            // zero.
            if (Math.Abs(duration.TotalMilliseconds - 0) > double.Epsilon)
            {
                percentagePointInFilteredRange = (date - from).TotalMilliseconds / duration.TotalMilliseconds;
            }

            double percentPointInPlotArea = ChartView.PlotAreaClip.Width * percentagePointInFilteredRange;
            double xPointInPlotArea = ChartView.PlotAreaClip.X + percentPointInPlotArea;

            double y1 = ChartView.PlotAreaClip.Y;
            double y2 = ChartView.PlotAreaClip.Y + ChartView.PlotAreaClip.Height;
            // NaN coordinates are replaced by 0, so the Line always receives numeric positions.
            if (double.IsNaN(xPointInPlotArea))
            {
                xPointInPlotArea = 0;
            }

            if (double.IsNaN(y1))
            {
                y1 = 0;
            }

            if (double.IsNaN(y2))
            {
                y2 = 0;
            }

            return new Line {X1 = xPointInPlotArea, Y1 = y1, X2 = xPointInPlotArea, Y2 = y2};
        }

        /// <summary>
        /// For each trackable series, this picks the sampled point at TrackingDate, or the one just
        /// before it, and publishes the results as TrackingPoints. The result is null when the
        /// chart is empty, the date is unset or there are no series, and an empty array when
        /// ChartLines is null.
        /// </summary>
        private void UpdateTrackingPoints()
        {
            DateTime? dt = TrackingDate;
            PresenterCollection<CartesianSeries> chartSeries = ChartView.Series;

            if (IsEmpty || dt == null
                || chartSeries == null || chartSeries.Count == 0)
            {
                TrackingPoints = null;
                return;
            }

            var lines = ChartLines;

            if (lines == null)
            {
                TrackingPoints = new SmartChartPointInfo[0];
                return;
            }

            var points = new List<SmartChartPointInfo>();

            foreach (var series in chartSeries)
            {
                if (series == null) continue;

                SmartChartLineInfo lineInfo = null;

                // Matches by reference against the ChartLineInfo that CreateLineSeries stored in
                // Tag.
                foreach (var line in lines)
                {
                    if (line != null && line.Line == series.Tag)
                    {
                        lineInfo = line;
                        break;
                    }
                }

                if (lineInfo?.Line == null || !lineInfo.Line.IsTrackable)
                {
                    continue;
                }

                // Line series may have either ItemsSource with concrete point collection
                // or ItemsSource has an expression binding
                var srcPoints = series.ItemsSource as IList<SmartChartPoint>;

                if (srcPoints == null)
                {
                    continue;
                }

                SmartChartPoint p = null;

                double? minValue = null;
                // Finds the first point at or after dt. If that point is strictly later and is not
                // the first point, it steps back to the previous one. If even the first point is
                // later than dt, the first point is used.
                for (int i = 0; i < srcPoints.Count; i ++)
                {
                    if (srcPoints[i].Timestamp < dt.Value)
                    {
                        continue;
                    }

                    if (i > 0 && srcPoints[i].Timestamp > dt.Value)
                    {
                        i--;
                    }

                    double minV = srcPoints[i].Value;
                    double maxV = srcPoints[i].Value;
                    int minIndex = i, maxIndex = i;

                    // Following points whose timestamp equals dt exactly, such as a min/max pair
                    // from sampling, are folded together. The highest becomes the value and the
                    // lowest becomes MinValue when they differ. For example, points at 10:00 with
                    // values 3, 7 and 5 give a value of 7 and a MinValue of 3.
                    while (i < srcPoints.Count-1 && srcPoints[i+1].Timestamp == dt.Value)
                    {
                        // Aggregation: Show only minimum and maximum points
                        i++;

                        if (srcPoints[i].Value > maxV)
                        {
                            maxV = srcPoints[i].Value;
                            maxIndex = i;
                        }

                        if (srcPoints[i].Value < minV)
                        {
                            minV = srcPoints[i].Value;
                            minIndex = i;
                        }
                    }

                    if (minIndex == maxIndex)
                    {
                        minValue = null;
                    }
                    else
                    {
                        minValue = srcPoints[minIndex].Value;
                    }

                    p = srcPoints[maxIndex];
                    break;
                }

                // p stays null when every point is earlier than dt, and then this series
                // contributes nothing.
                if (p != null)
                {
                    var pointInfo = new SmartChartPointInfo()
                    {
                        Line = lineInfo,
                        Data = new SmartChartPoint(p.Timestamp, p.Value, minValue)
                    };

                    points.Add(pointInfo);
                }
            }

            TrackingPoints = points.ToArray();
        }

        /// <summary>
        /// Removes the previous tracking line. It draws a new one only when ShowTrackingLine is
        /// set, data is present and not empty, TrackingDate is set and the date lies inside the
        /// window. Stroke and thickness are bound to the chart's properties, so changing them
        /// restyles the drawn line without a rebuild.
        /// </summary>
        private void UpdateTrackingLine()
        {
            FrameworkElement line = _trackingLine;
            if (line != null && Canvas.Children.Contains(line))
            {
                Canvas.Children.Remove(line);
            }

            if (!ShowTrackingLine)
            {
                return;
            }

            if (ChartData == null)
            {
                return;
            }

            if (IsEmpty)
            {
                return;
            }

            DateTime? date = TrackingDate;
            if (date == null)
            {
                return;
            }

            Line l = CreateDateLine(date.Value);

            if (l == null)
            {
                return;
            }

            l.SetBinding(Shape.StrokeProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(TrackingLineStrokeProperty)
            });

            l.SetBinding(Shape.StrokeThicknessProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(TrackingLineStrokeThicknessProperty)
            });

            _trackingLine = l;
            Canvas.Children.Add(l);
        }

        /// <summary>
        /// Works like UpdateTrackingLine but has no show/hide toggle. It is also called on every
        /// real resize, because the line's x position depends on the plot width.
        /// </summary>
        private void UpdateIndicator()
        {
            FrameworkElement el = _indicatorLine;
            if (el != null && Canvas.Children.Contains(el))
            {
                Canvas.Children.Remove(el);
            }

            if (ChartData == null)
            {
                return;
            }

            if (IsEmpty)
            {
                return;
            }

            DateTime? date = IndicatorDate;
            if (date == null)
            {
                return;
            }

            Line l = CreateDateLine(date.Value);

            if (l == null)
            {
                return;
            }

            l.SetBinding(Shape.StrokeProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(IndicatorStrokeProperty)
            });

            l.SetBinding(Shape.StrokeThicknessProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(IndicatorStrokeThicknessProperty)
            });

            _indicatorLine = l;
            Canvas.Children.Add(l);
        }

        #endregion Private methods

        #region Private event handlers

        /// <summary>
        /// Only sets the flag. The resample waits for the left-button release.
        /// </summary>
        private void OnSliderSelectionChanged(object sender, RadRoutedEventArgs e)
        {
            _selectionChanged = true;
        }

        /// <summary>
        /// Resamples at most once per drag, and only when the selection actually moved.
        /// </summary>
        private void OnSliderMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!_selectionChanged)
            {
                return;
            }

            _selectionChanged = false;

            Resample();
        }

        /// <summary>
        /// Ctrl+wheel zooms the slider selection around the cursor. Wheel up shrinks the width by a
        /// factor of 1.5, wheel down widens it by 1.5, and the cursor's relative position inside
        /// the selection stays fixed before clamping to the slider scale.
        /// </summary>
        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Zooming means CTRL + MouseWheel => Selection shrink / expand
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                return;
            }

            double w = ChartView.PlotAreaClip.Width;
            if (w <= 0)
            {
                return;
            }


            // Marked as handled before the position check, so a Ctrl+wheel over the control is
            // consumed even when the cursor is left of it.
            e.Handled = true;

            Point cursorPosition = e.GetPosition(ChartView);
            if (cursorPosition.X < 0)
            {
                return;
            }

            double p = (cursorPosition.X - ChartView.PlotAreaClip.X) / w;


            double start = Slider.Selection.Start;
            double width = Slider.Selection.End - start;

            // For example, with start 200, width 400, the cursor at the middle (p=0.5) and wheel
            // up, the new width is 266.67, the new start is 200+200−133.33=266.67 and the end is
            // 533.33, so the cursor stays at 0.5 of the selection.
            double factor = e.Delta > 0 ? 1.0/1.50 : 1.5;
            double newWidth = width * factor;

            double newStart = start + width * p - newWidth*p;
            // An overflow past Maximum shifts the selection back so its width is kept. Only a
            // width larger than the whole scale ends up clamped at both ends.
            if (newStart < Slider.Minimum)
            {
                newStart = Slider.Minimum;
            }

            double newEnd = newStart + newWidth;
            if (newEnd > Slider.Maximum)
            {
                newEnd = Slider.Maximum;
                newStart = newEnd - newWidth;

                if (newStart < Slider.Minimum)
                {
                    newStart = Slider.Minimum;
                }
            }

            Slider.Selection = new SelectionRange<double>(newStart, newEnd);
            Resample();
        }

        /// <summary>
        /// The first display with a real size triggers the initial Resample. A Loaded event at zero
        /// size leaves this to OnSizeChanged.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ActualWidth < 1 || ActualHeight < 1)
            {
                return;
            }

            if (_wasLoaded)
            {
                return;
            }

            _wasLoaded = true;
            Resample();
        }

        /// <summary>
        /// Every real resize moves the indicator line, but only the first one resamples. Later
        /// resizes keep the sample density and axis step from the last Resample.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ActualWidth < 1 || ActualHeight < 1)
            {
                return;
            }

            UpdateIndicator();

            if (_wasLoaded)
            {
                return;
            }

            _wasLoaded = true;
            Resample();
        }

        /// <summary>
        /// The closest point's category is its Timestamp, through the CategoryBinding set in
        /// CreateLineSeries. When there is no closest point, TrackingDate is cleared.
        /// </summary>
        private void OnTrackInfoUpdated(object sender, TrackBallInfoEventArgs e)
        {
            DateTime? date = null;

            CategoricalDataPoint dataPoint = e.Context.ClosestDataPoint?.DataPoint as CategoricalDataPoint;
            if (dataPoint != null)
            {
                date = (DateTime?) dataPoint.Category;
            }

            TrackingDate = date;
        }

        #endregion Private event handlers

        #region INotifyPropertyChanged implrmentation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raising PropertyChanged Event
        /// </summary>
        /// <param name="propertyName"></param>
        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region INotifyChangedChart
        /// <summary>
        /// Set only by SetChart. PropertyChanged lets bound UI follow each rebuild.
        /// </summary>
        public SmartChartLineInfo[] ChartLines
        {
            get { return _chartLines; }
            private set
            {
                _chartLines = value;
                RaisePropertyChanged("ChartLines");
            }
        }

        /// <summary>
        /// Null means nothing is being tracked, while an empty array means tracking ran without any
        /// line information.
        /// </summary>
        public SmartChartPointInfo[] TrackingPoints
        {
            get { return _trackingPoints; }
            private set
            {
                _trackingPoints = value;
                RaisePropertyChanged("TrackingPoints");
            }
        }

        /// <summary>
        /// Set by SetChart. While it is true, Resample, the tracking updates and the indicator all
        /// skip their work.
        /// </summary>
        public bool IsEmpty
        {
            get { return _isEmpty; }
            private set
            {
                _isEmpty = value;
                RaisePropertyChanged("IsEmpty");
            }
        }

        #endregion

        #region Selection Range

        private static void SelectionAreaXRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SmartChart chart = d as SmartChart;
            chart?.RedrawSelectionArea();
        }

        /// <summary>
        /// Pixel offsets of the right-button drag selection, in PlotGrid coordinates plus
        /// OffsetRect.Width. It is non-null while a drag is in progress, and Zoom clears it.
        /// </summary>
        public static readonly DependencyProperty SelectionAreaXRangeProperty
         = DependencyProperty.Register(
             "SelectionAreaXRange",
             typeof (SmartChartSelectionRange?),
             typeof (SmartChart),
             new PropertyMetadata(null, SelectionAreaXRangeChanged));

        public SmartChartSelectionRange? SelectionAreaXRange
        {
            get { return GetValue(SelectionAreaXRangeProperty) as SmartChartSelectionRange?; }
            set { SetValue(SelectionAreaXRangeProperty, value); }
        }

        /// <summary>
        /// Places the SelectionArea rectangle between the two offsets after taking off the
        /// OffsetRect padding, so it works for drags in either direction. A null range collapses
        /// it.
        /// </summary>
        public void RedrawSelectionArea()
        {
            SmartChartSelectionRange? selectionAreaXRange = SelectionAreaXRange;
            if (!selectionAreaXRange.HasValue)
            {
                SelectionArea.Visibility = Visibility.Collapsed;
                SelectionArea.Width = 0;
                return;
            }

            double sx1 = selectionAreaXRange.Value.SelectionBeginOffset - OffsetRect.Width;
            double sx2 = selectionAreaXRange.Value.SelectionEndOffset - OffsetRect.Width;

            if (sx2 > sx1)
            {
                Thickness m = SelectionArea.Margin;
                SelectionArea.Margin = new Thickness(sx1, m.Top, m.Right, m.Bottom);
                SelectionArea.Width = sx2 - sx1;
            }
            else
            {
                Thickness m = SelectionArea.Margin;
                SelectionArea.Margin = new Thickness(sx2, m.Top, m.Right, m.Bottom);
                SelectionArea.Width = sx1 - sx2;
            }

            SelectionArea.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// A right-button press starts a selection with begin equal to end at the cursor, moved to
        /// the plot area's left edge if the cursor is left of it. The trackball flags are saved,
        /// then hidden while dragging.
        /// </summary>
        private void _chartView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (ChartView.PlotAreaClip.Width <= 0)
            {
                return;
            }

            e.Handled = true;

            Point pt = e.GetPosition(PlotGrid);
            double offset = pt.X < ChartView.PlotAreaClip.X ? ChartView.PlotAreaClip.X : pt.X;
            offset += OffsetRect.Width;

            SelectionAreaXRange = new SmartChartSelectionRange(offset, offset);

            _showIntersactionPoints = _trackBallBehavior.ShowIntersectionPoints;
            _showTrackInfo = _trackBallBehavior.ShowTrackInfo;

            _trackBallBehavior.ShowIntersectionPoints = false;
            _trackBallBehavior.ShowTrackInfo = false;
        }

        /// <summary>
        /// Extends the selection end only while the pointer is horizontally inside the plot area.
        /// Moves outside it are ignored, so the end stays at the last inside position.
        /// </summary>
        private void _chartView_MouseMove(object sender, MouseEventArgs e)
        {
            SmartChartSelectionRange? selectionAreaXRange = SelectionAreaXRange;
            if (!selectionAreaXRange.HasValue)
            {
                return;
            }

            if (e == null)
            {
                return;
            }

            Point pt = e.GetPosition(PlotGrid);

            if (pt.X < ChartView.PlotAreaClip.X || pt.X > ChartView.PlotAreaClip.Right)
            {
                return;
            }

            SelectionAreaXRange = new SmartChartSelectionRange(selectionAreaXRange.Value.SelectionBeginOffset,
                pt.X + OffsetRect.Width);
        }

        /// <summary>
        /// The release point sets the end without being clamped to the plot area. Zoom then applies
        /// the selection, and the saved trackball flags are restored.
        /// </summary>
        private void _chartView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            SmartChartSelectionRange? selectionAreaXRange = SelectionAreaXRange;
            if (!selectionAreaXRange.HasValue)
            {
                return;
            }

            if (e == null)
            {
                return;
            }

            e.Handled = true;

            Point pt = e.GetPosition(PlotGrid);

            selectionAreaXRange = new SmartChartSelectionRange(selectionAreaXRange.Value.SelectionBeginOffset,
                pt.X + OffsetRect.Width);

			Zoom(selectionAreaXRange);
			_trackBallBehavior.ShowIntersectionPoints = _showIntersactionPoints;
			_trackBallBehavior.ShowTrackInfo = _showTrackInfo;
        }

        /// <summary>
        /// Converts a pixel selection into a new slider selection inside the current one. Negative
        /// offsets or zero width, as from a click without a drag, only clear the selection.
        /// Reversed drags are swapped first. For example, a plot width w of 500, a selection
        /// starting 100 px into the plot and 250 px wide, and a slider selection of 200–600 give a
        /// proportion of 0.5 and a new width of 200. The new start is 200+400×0.2=280, so the
        /// selection becomes 280–480.
        /// </summary>
        private void Zoom(SmartChartSelectionRange? xSmartChartSelectionRange)
        {
            if (!xSmartChartSelectionRange.HasValue)
            {
                return;
            }

            if (xSmartChartSelectionRange.Value.SelectionBeginOffset < 0
                || xSmartChartSelectionRange.Value.SelectionEndOffset < 0
                || Math.Abs(xSmartChartSelectionRange.Value.SelectionEndOffset - xSmartChartSelectionRange.Value.SelectionBeginOffset) < double.Epsilon)
            {
                SelectionAreaXRange = null;
                return;
            }

            double w = ChartView.PlotAreaClip.Width;
            if (w <= 0)
            {
                SelectionAreaXRange = null;
                return;
            }

            if (xSmartChartSelectionRange.Value.SelectionBeginOffset > xSmartChartSelectionRange.Value.SelectionEndOffset)
            {
                xSmartChartSelectionRange = new SmartChartSelectionRange(
                    xSmartChartSelectionRange.Value.SelectionEndOffset,
                    xSmartChartSelectionRange.Value.SelectionBeginOffset);
            }

            double sx1 = xSmartChartSelectionRange.Value.SelectionBeginOffset - OffsetRect.Width;
            double sx2 = xSmartChartSelectionRange.Value.SelectionEndOffset - OffsetRect.Width;

            // SelectionRange and SelectionStart here are the slider's own current selection width
            // and start.
            double sliderRange = Slider.SelectionRange;
            double rangeProportion = (sx2 - sx1) / w;
            double newSliderRange = sliderRange * rangeProportion;

            double fromProportion = (sx1 - ChartView.PlotAreaClip.X)/w;

            double newSliderSelectionStart = Slider.SelectionStart + sliderRange * fromProportion;
            if (newSliderSelectionStart < Slider.Minimum)
            {
                newSliderSelectionStart = Slider.Minimum;
            }

            // The same clamping as in OnMouseWheel keeps the width when the selection runs past
            // Maximum.
            double newSliderSelectionEnd = newSliderSelectionStart + newSliderRange;
            if (newSliderSelectionEnd > Slider.Maximum)
            {
                newSliderSelectionEnd = Slider.Maximum;
                newSliderSelectionStart = newSliderSelectionEnd - newSliderRange;

                if (newSliderSelectionStart < Slider.Minimum)
                {
                    newSliderSelectionStart = Slider.Minimum;
                }
            }
            
            Slider.Selection = new SelectionRange<double>(newSliderSelectionStart, newSliderSelectionEnd);
            // Clearing the selection hides the rectangle through SelectionAreaXRangeChanged.
            SelectionAreaXRange = null;

            Resample();
        }

        #endregion

        #region Sampling

        /// <summary>
        /// Sampling, keeps the minimum and maximum point of every time bucket
        /// </summary>
        /// <param name="sourcePoints">Source dataset to sample down.</param>
        /// <param name="threshold">The number of points to sample to.</param> 
        /// <returns>Resampled dataset.</returns> 
        private static IList<ChartPoint> SamplePoints(IList<ChartPoint> sourcePoints,
            int threshold, bool steps = false)
        {
            // Fewer than three points are returned unchanged, and a threshold below 3 keeps only
            // the endpoints. Otherwise the span is cut into threshold buckets of equal duration,
            // and each bucket is reduced by Sampling. For example, 10 hours over 500 buckets gives
            // 72-second buckets.
            if (sourcePoints.Count < 3)
            {
                return sourcePoints;
            }

            ChartPoint first = sourcePoints[0];
            ChartPoint tail = sourcePoints[sourcePoints.Count - 1];
            if (threshold < 3)
            {
                // Threshold must be > 0 and we should have at least three points to sample
                return new[] {first, tail};
            }

            var totalRange = tail.Timestamp - first.Timestamp;
            var samplePeriod = TimeSpan.FromMilliseconds(totalRange.TotalMilliseconds/threshold);
            // A zero span, where every timestamp is equal, returns the points unchanged.
            if (samplePeriod <= TimeSpan.Zero)
            {
                // Max < Min
                return sourcePoints;
            }

            int index = 0;
            // Only a capacity hint. Integer division makes it 0 when there are fewer points than
            // buckets.
            var roughBucketSize = sourcePoints.Count/threshold*2; // * 2 = Approx bucket size plus max/min points!

            var sampledPoints = new List<ChartPoint>();
            // Records each point's source index, keyed by ChartPoint equality, so AddStepPoints
            // can find the source point just before a sampled one.
            var sourceIndexBySampledPoint = new Dictionary<ChartPoint, int>();

            // A point exactly on a bucket boundary goes into the earlier bucket because of the <=
            // test. The loop runs while sampleStart <= tail, so the last point is always included,
            // and empty buckets add nothing.
            for (var sampleStart = first.Timestamp; sampleStart <= tail.Timestamp; sampleStart += samplePeriod)
            {
                var bucket = new List<ChartPoint>(roughBucketSize);

                // Find bucket
                var sampleEnd = sampleStart + samplePeriod;
                while ((index < sourcePoints.Count) && (sourcePoints[index].Timestamp <= sampleEnd))
                {
                    var p = sourcePoints[index];
                    sourceIndexBySampledPoint[p] = index;
                    bucket.Add(p);
                    index++;
                }

                var samples = Sampling(bucket);
                if (samples.Count > 0)
                {
                    sampledPoints.AddRange(samples);
                }
            }

            if (steps)
            {
                return AddStepPoints(sampledPoints, sourcePoints, sourceIndexBySampledPoint, samplePeriod);
            }

            return sampledPoints;
        }

        /// <summary>
        /// Reduces a bucket to at most two points, its lowest and its highest in source order, or
        /// to one point when their values are equal.
        /// </summary>
        private static IList<ChartPoint> Sampling(IList<ChartPoint> points)
        {
            if (points.Count == 0)
            {
                return new ChartPoint[] {};
            }

            if (points.Count == 1)
            {
                // No sets to compare => To resample process
                return new[] {points[0]};
            }

            if (points.Count == 2)
            {
                if (Math.Abs(points[0].Value - points[1].Value) < double.Epsilon)
                {
                    return new[] { points[0] }; // No sense to duplicate two points with same Y
                }

                return new[] { points[0], points[1] }; // No sense to sample two points
            }

            // indexMax ends on the lowest value and indexMin on the highest, and min and max below
            // take them in that way. Because the comparisons are strict, ties keep the earliest
            // index.
            int indexMax = 0, indexMin = 0;

            for (int i = 0; i < points.Count; i ++)
            {
                if (points[i].Value < points[indexMax].Value)
                {
                    indexMax = i;
                }

                if (points[i].Value > points[indexMin].Value)
                {
                    indexMin = i;
                }
            }

            var min = points[indexMax];
            var max = points[indexMin];
            if (Math.Abs(max.Value - min.Value) < double.Epsilon)
            {
                // All values are same
                return new[] { min };
            }

            // Keeps the two points in time order. For example, values 5, 9, 2 give indexMin=1 (9)
            // and indexMax=2 (2), so the result is [9, 2].
            if (indexMin <= indexMax)
            {
                return new[] {max, min};
            }

            return new[] { min, max };
        }

        /// <summary>
        /// Turns sampled points into a staircase. Between two points with different values it adds
        /// a corner at the later point's time carrying the earlier value, so the line runs flat and
        /// then vertical. For example, (10:00, 5) and (10:05, 8) become (10:00, 5), (10:05, 5),
        /// (10:05, 8). The last point is appended after the loop.
        /// </summary>
        private static IList<ChartPoint> AddStepPoints(IList<ChartPoint> points, 
            IList<ChartPoint> sourcePoints,
            Dictionary<ChartPoint, int> sourceIndexBySampledPoint,
            TimeSpan samplePeriod)
        {
            var newPoints = new List<ChartPoint>(points.Count*2);
            for (int i = 0; i < points.Count-1; i ++)
            {
                var p1 = points[i];
                var p2 = points[i + 1];
                newPoints.Add(p1);

                if (Math.Abs(p2.Value - p1.Value) <= double.Epsilon)
                {
                    // No sense for step, when value didn't change
                    continue;
                }

                // When two sampled points are more than a sample period apart, the source point
                // just before p2 is checked. If it already has p2's value, the rise happened at
                // that earlier time. For example, (10:00, 5), then (10:30, 8) with a source point
                // (10:20, 8) gives (10:00, 5), (10:20, 5), (10:20, 8), and then the next pass adds
                // (10:30, 8).
                if (p2.Timestamp - p1.Timestamp > samplePeriod)
                {
                    int index = sourceIndexBySampledPoint[p2];
                    var p3 = sourcePoints[index - 1];

                    if (Math.Abs(p2.Value - p3.Value) <= double.Epsilon)
                    {
                        // Three points - step must go down in the middle
                        var newMiddlePoint = new ChartPoint(p3.Timestamp, p1.Value);
                        newPoints.Add(newMiddlePoint);
                        newPoints.Add(p3);

                        continue;
                    }
                }

                var pointsBoundary = new ChartPoint(p2.Timestamp, p1.Value);
                newPoints.Add(pointsBoundary);
            }

            var tail = points[points.Count - 1];
            newPoints.Add(tail);
            return newPoints;
        }
        #endregion
	}
}
