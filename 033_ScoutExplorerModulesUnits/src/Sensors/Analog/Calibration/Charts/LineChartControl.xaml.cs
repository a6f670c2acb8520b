/*
 * Plots a line chart of X/Y points. LoadData binds one sequence to both the chart's series and its
 * graph, matching items by XValue and plotting YValue. Title reads and writes the graph's title,
 * and ShowAll clears the chart's visible range.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Analog.Calibration.Charts
{
    public class LineChartData
    {
        public double XValue { get; set; }
        public double YValue { get; set; }

    }

    /// <summary>
    /// Interaction logic for LineChartControl.xaml
    /// </summary>
    public partial class LineChartControl : UserControl
    {
        public LineChartControl()
        {
            InitializeComponent();
        }
        public void LoadData(IEnumerable<LineChartData> data)
        {
            // Sharing one binding keeps the chart series and the graph items on the same sequence,
            // so their XValue ids line up.
            var b = new Binding() { Source = data };
            this.Chart1.SetBinding(AmCharts.Windows.Core.SerialChart.SeriesSourceProperty, b);
            this.Chart1.IDMemberPath = "XValue";


            this.Graph1.SetBinding(AmCharts.Windows.Core.SerialGraph.DataItemsSourceProperty, b);
            this.Graph1.SeriesIDMemberPath = "XValue";
            this.Graph1.ValueMemberPath = "YValue";
        }
        public string Title
        {
            get { return Graph1.Title; }
            set { Graph1.Title = value; }

        
        }
        public void ShowAll()
        {
            
            // Both bounds are cleared together, so neither end of the visible range stays fixed.
            this.Chart1.FirstVisibleSeriesItem = null;
            this.Chart1.LastVisibleSeriesItem = null;
        }

    }
}
