/*
 * Chart entry that wraps a ChartInfo with a title supplied by the caller. The constructor sets
 * both, and afterwards only code inside this sealed class can change them.
 */
namespace Scout.Explorer.Modules.Charts.ChartsSelector.Charts
{
    using Scout.Plugins.Core.Charts;

    public sealed class CustomChartViewModel : ChartViewModel
    {
        private ChartInfo _chart;
        public ChartInfo Chart
        {
            get { return _chart; }
            private set { _chart = value; }
        }

        public CustomChartViewModel(ChartInfo chart, string title)
            : base()
        {
            Chart = chart;
            Title = title;
        }

        private string _title;
        public override string Title
        {
            get { return _title; }
            protected set { _title = value; }
        }
    }
}
