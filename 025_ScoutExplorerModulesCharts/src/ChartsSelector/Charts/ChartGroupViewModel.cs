/*
 * Describes one titled group of charts that the chart selector shows as a parent node. It holds
 * the group's charts in an observable collection that starts empty, and a font weight that is
 * chosen once when the group is built.
 */
namespace Scout.Explorer.Modules.Charts.ChartsSelector.Charts
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using Scout.Infrastructure.Client;

    public class ChartGroupViewModel : ViewModelBase
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            protected set { _title = value; }
        }

        private readonly FontWeight _fontWeight;
        public FontWeight FontWeight
        {
            get { return _fontWeight; }
        }

        private readonly ObservableCollection<ChartViewModel> _charts;
        public ObservableCollection<ChartViewModel> Charts
        {
            get { return _charts; }
        }

        public ChartGroupViewModel(string groupName, bool isBold = false, bool containsCustomCharts = false)
        {
            Title = groupName;
            _charts = new ObservableCollection<ChartViewModel>();
            // The weight is Bold only when isBold is true and Normal otherwise, and the readonly
            // field keeps it fixed after construction.
            _fontWeight = isBold ? FontWeights.Bold : FontWeights.Normal;
        }
    }
}
