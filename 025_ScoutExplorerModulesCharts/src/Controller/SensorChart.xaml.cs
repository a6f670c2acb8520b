/*
 * A partial WPF control that wraps an inner chart element named Chart and exposes its state as
 * plain properties. Most properties forward directly to Chart. SelectionRange, TrackingDate,
 * SelectionAreaXRange and NoDataText are instead dependency properties stored on this control
 * itself, so they can take part in WPF binding and styling. The constructor loads the XAML first,
 * then fills NoDataText from resources.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Explorer.Modules.Charts.Properties;
using Scout.Infrastructure;
using Scout.Plugins.Core.Charts;
using Scout.Plugins.Core.Client.Charts;

namespace Scout.Explorer.Modules.Charts.Controller
{
	/// <summary>
	/// Interaction logic for SensorChart.xaml
	/// </summary>
	public partial class SensorChart
	{
		public bool IsSelectionRangeSliderVisible
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Chart.SelectionRangeSliderVisibility == Visibility.Visible; }

			// True maps to Visible and false to Collapsed, so a hidden slider takes no layout
			// space; the getter reports true only for Visible.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { Chart.SelectionRangeSliderVisibility = value ? Visibility.Visible : Visibility.Collapsed; }
		}

		public double ChartHeight
		{
			// Returns 0.0 while the chart is empty, even if a height was set; otherwise it reads
			// the Height declared on FrameworkElement.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Chart.IsEmpty ? 0.0 : ((FrameworkElement) Chart).Height; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { Chart.Height = value; }
		}

		public bool IsChartAreaVisible
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Chart.ChartAreaVisibility == Visibility.Visible; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The header area is shown and hidden together with the chart area, but the getter
				// checks only the chart area.
				Chart.ChartAreaVisibility = value ? Visibility.Visible : Visibility.Collapsed;
				HeaderArea.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public string NoDataText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return GetValue(NoDataTextProperty) as string; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(NoDataTextProperty, value); }
		}

		public DateTime? IndicatorDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Chart.IndicatorDate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { Chart.IndicatorDate = value; }
		}

		public DateTime? TrackingDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (DateTime?) GetValue(TrackingDateProperty); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(TrackingDateProperty, value); }
		}

		public ChartInfo ChartData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Chart.ChartData; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { Chart.ChartData = value; }
		}

		public bool IsEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Chart.IsEmpty; }
		}

		public double VerticalAxisWidth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Chart.VerticalAxisWidth; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { Chart.VerticalAxisWidth = value; }
		}

		public DateTimeRange? SelectionRange
		{
			// A stored null falls back to the full DateTimeRange of ChartData, and to null when
			// ChartData is null too; for example, setting SelectionRange to null makes the getter
			// return ChartData.DateTimeRange again.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (GetValue(SelectionRangeProperty) as DateTimeRange?) ?? ChartData?.DateTimeRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(SelectionRangeProperty, value); }
		}

		public SmartChartSelectionRange? SelectionAreaXRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return GetValue(SelectionAreaXRangeProperty) as SmartChartSelectionRange?; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue(SelectionAreaXRangeProperty, value); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetSelection()
		{
			Chart.ResetSelection();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SensorChart()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so the resource text replaces whatever NoDataText
			// value the loaded XAML left, including the null default.
			NoDataText = Properties.Resources.SensorChart_NoDataText;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChartPoint? GetPoint(System.Windows.Input.MouseButtonEventArgs eventArgs)
		{
			// A null argument returns null without reaching Chart, and Chart?. also yields null
			// when Chart is null.
			if (eventArgs == null)
				return null;

			return Chart?.GetPoint(eventArgs);
		}

		/// <summary>
		/// All four properties are registered with a null default, so their wrappers return null
		/// until a value is set, except SelectionRange, which then falls back to the ChartData
		/// range.
		/// </summary>
		public static DependencyProperty SelectionRangeProperty = DependencyProperty.Register(nameof(SelectionRange), typeof(DateTimeRange?), typeof(SensorChart), new PropertyMetadata(null));
		public static DependencyProperty TrackingDateProperty = DependencyProperty.Register(nameof(TrackingDate), typeof(DateTime?), typeof(SensorChart), new PropertyMetadata(null));
		public static DependencyProperty SelectionAreaXRangeProperty = DependencyProperty.Register(nameof(SelectionAreaXRange), typeof(SmartChartSelectionRange?), typeof(SensorChart), new PropertyMetadata(null));
		public static DependencyProperty NoDataTextProperty = DependencyProperty.Register(nameof(NoDataText), typeof(string), typeof(SensorChart), new PropertyMetadata(null));
	}
}
