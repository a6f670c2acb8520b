// Stands in for Telerik UI for WPF: RadCartesianChart with its axes, series, data points and
// track-ball behavior. The chart holds its axes, series and behaviors; it draws nothing.
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Charting;
using Telerik.Windows.Controls.ChartView;

namespace Telerik.Charting
{
    public enum TimeInterval
    {
        Year,
        Quarter,
        Month,
        Week,
        Day,
        Hour,
        Minute,
        Second,
        Millisecond
    }

    public class DataPoint
    {
    }

    public class CategoricalDataPoint : DataPoint
    {
        public object Category { get; set; }

        public double? Value { get; set; }
    }

    public struct ValueRange<T>
    {
        public ValueRange(T minimum, T maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public T Minimum { get; }

        public T Maximum { get; }
    }
}

namespace Telerik.Windows.Controls
{
    public class RadCartesianChart : Control
    {
        public static readonly DependencyProperty HorizontalAxisProperty =
            DependencyProperty.Register("HorizontalAxis", typeof(CartesianAxis), typeof(RadCartesianChart));

        public static readonly DependencyProperty VerticalAxisProperty =
            DependencyProperty.Register("VerticalAxis", typeof(CartesianAxis), typeof(RadCartesianChart));

        public RadCartesianChart()
        {
            Series = new PresenterCollection<CartesianSeries>();
            Behaviors = new ChartBehaviorCollection();
        }

        public CartesianAxis HorizontalAxis
        {
            get { return (CartesianAxis)GetValue(HorizontalAxisProperty); }
            set { SetValue(HorizontalAxisProperty, value); }
        }

        public CartesianAxis VerticalAxis
        {
            get { return (CartesianAxis)GetValue(VerticalAxisProperty); }
            set { SetValue(VerticalAxisProperty, value); }
        }

        public PresenterCollection<CartesianSeries> Series { get; private set; }

        public ChartBehaviorCollection Behaviors { get; private set; }

        /// <summary>The plot area within the chart; the whole chart, as no axes take room here.</summary>
        public Rect PlotAreaClip
        {
            get { return new Rect(0, 0, ActualWidth, ActualHeight); }
        }
    }
}

namespace Telerik.Windows.Controls.ChartView
{
    public class PresenterCollection<T> : ObservableCollection<T>
    {
    }

    public enum AxisLabelFitMode
    {
        None,
        MultiLine,
        Rotate
    }

    public abstract class CartesianAxis : Control
    {
    }

    public class LinearAxis : CartesianAxis
    {
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(LinearAxis), new PropertyMetadata(double.NegativeInfinity));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(LinearAxis), new PropertyMetadata(double.PositiveInfinity));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public ValueRange<double> ActualRange
        {
            get { return new ValueRange<double>(Minimum, Maximum); }
        }
    }

    public class DateTimeContinuousAxis : CartesianAxis
    {
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(DateTime), typeof(DateTimeContinuousAxis));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(DateTime), typeof(DateTimeContinuousAxis));

        public static readonly DependencyProperty LabelFitModeProperty =
            DependencyProperty.Register("LabelFitMode", typeof(AxisLabelFitMode), typeof(DateTimeContinuousAxis));

        public static readonly DependencyProperty MajorStepUnitProperty =
            DependencyProperty.Register("MajorStepUnit", typeof(TimeInterval), typeof(DateTimeContinuousAxis));

        public static readonly DependencyProperty MajorStepProperty =
            DependencyProperty.Register("MajorStep", typeof(double), typeof(DateTimeContinuousAxis));

        public static readonly DependencyProperty LabelFormatProperty =
            DependencyProperty.Register("LabelFormat", typeof(string), typeof(DateTimeContinuousAxis));

        public DateTime Minimum
        {
            get { return (DateTime)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public DateTime Maximum
        {
            get { return (DateTime)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public AxisLabelFitMode LabelFitMode
        {
            get { return (AxisLabelFitMode)GetValue(LabelFitModeProperty); }
            set { SetValue(LabelFitModeProperty, value); }
        }

        public TimeInterval MajorStepUnit
        {
            get { return (TimeInterval)GetValue(MajorStepUnitProperty); }
            set { SetValue(MajorStepUnitProperty, value); }
        }

        public double MajorStep
        {
            get { return (double)GetValue(MajorStepProperty); }
            set { SetValue(MajorStepProperty, value); }
        }

        public string LabelFormat
        {
            get { return (string)GetValue(LabelFormatProperty); }
            set { SetValue(LabelFormatProperty, value); }
        }
    }

    public abstract class DataPointBinding
    {
    }

    public class PropertyNameDataPointBinding : DataPointBinding
    {
        public PropertyNameDataPointBinding(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; set; }
    }

    public interface IStrokedSeries
    {
        Brush Stroke { get; set; }

        double StrokeThickness { get; set; }
    }

    public interface IFilledSeries
    {
        Brush Fill { get; set; }
    }

    public abstract class CartesianSeries : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(CartesianSeries));

        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register("DisplayName", typeof(string), typeof(CartesianSeries));

        public static readonly DependencyProperty ClipToPlotAreaProperty =
            DependencyProperty.Register("ClipToPlotArea", typeof(bool), typeof(CartesianSeries), new PropertyMetadata(true));

        public static readonly DependencyProperty TrackBallTemplateProperty =
            DependencyProperty.Register("TrackBallTemplate", typeof(DataTemplate), typeof(CartesianSeries));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        public bool ClipToPlotArea
        {
            get { return (bool)GetValue(ClipToPlotAreaProperty); }
            set { SetValue(ClipToPlotAreaProperty, value); }
        }

        public DataTemplate TrackBallTemplate
        {
            get { return (DataTemplate)GetValue(TrackBallTemplateProperty); }
            set { SetValue(TrackBallTemplateProperty, value); }
        }
    }

    public abstract class CategoricalSeriesBase : CartesianSeries
    {
        public DataPointBinding ValueBinding { get; set; }

        public DataPointBinding CategoryBinding { get; set; }
    }

    public abstract class CategoricalStrokedSeries : CategoricalSeriesBase, IStrokedSeries
    {
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(CategoricalStrokedSeries));

        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(CategoricalStrokedSeries), new PropertyMetadata(1.0));

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }
    }

    public class LineSeries : CategoricalStrokedSeries
    {
    }

    public class AreaSeries : CategoricalStrokedSeries, IFilledSeries
    {
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(AreaSeries));

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }
    }

    public abstract class ChartBehavior : DependencyObject
    {
    }

    public class ChartBehaviorCollection : ObservableCollection<ChartBehavior>
    {
    }

    public class DataPointInfo
    {
        public DataPoint DataPoint { get; set; }
    }

    public class ChartDataContext
    {
        public DataPointInfo ClosestDataPoint { get; set; }
    }

    public class TrackBallInfoEventArgs : RadRoutedEventArgs
    {
        public TrackBallInfoEventArgs(ChartDataContext context)
        {
            Context = context;
        }

        public ChartDataContext Context { get; private set; }
    }

    public class ChartTrackBallBehavior : ChartBehavior
    {
        public bool ShowTrackInfo { get; set; }

        public bool ShowIntersectionPoints { get; set; }

        public event EventHandler<TrackBallInfoEventArgs> TrackInfoUpdated;
    }
}
