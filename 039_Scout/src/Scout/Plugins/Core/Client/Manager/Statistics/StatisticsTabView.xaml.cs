/*
 * Code-behind for the statistics tab view; its constructor only loads the XAML-defined content.
 */
using Scout.Plugins.Core.Client.Manager.Statistics;
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public partial class StatisticTabView
    {
        public StatisticTabView()
        {
            InitializeComponent();
        }
    }
}
