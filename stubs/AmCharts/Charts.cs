// Stands in for the amCharts WPF chart control (AmCharts.Windows): a serial chart with its graphs.
// It draws nothing; it keeps the series, graphs and visible range as the code sets them.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using AmCharts.Windows.Core;

namespace AmCharts.Windows.Core
{
    public class SerialChart : Control
    {
        public static readonly DependencyProperty SeriesSourceProperty =
            DependencyProperty.Register(nameof(SeriesSource), typeof(IEnumerable), typeof(SerialChart));

        public IEnumerable SeriesSource
        {
            get { return (IEnumerable)GetValue(SeriesSourceProperty); }
            set { SetValue(SeriesSourceProperty, value); }
        }

        public string IDMemberPath { get; set; }

        public object FirstVisibleSeriesItem { get; set; }

        public object LastVisibleSeriesItem { get; set; }

        public Collection<SerialGraph> Graphs { get; } = new Collection<SerialGraph>();
    }

    public class SerialGraph : FrameworkElement
    {
        public static readonly DependencyProperty DataItemsSourceProperty =
            DependencyProperty.Register(nameof(DataItemsSource), typeof(IEnumerable), typeof(SerialGraph));

        public IEnumerable DataItemsSource
        {
            get { return (IEnumerable)GetValue(DataItemsSourceProperty); }
            set { SetValue(DataItemsSourceProperty, value); }
        }

        public string SeriesIDMemberPath { get; set; }

        public string ValueMemberPath { get; set; }

        public string Title { get; set; }

        // 033's calibration view hides some graphs from the legend.
        public bool IsVisibleInLegend { get; set; } = true;
    }
}

namespace AmCharts.Windows
{
    public class LineChart : SerialChart
    {
    }
}

namespace AmCharts.Windows.Line
{
    public class LineChartGraph : SerialGraph
    {
    }
}
