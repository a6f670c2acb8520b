/*
 * Code-behind for the fuel/defuel settings editor; it only loads the layout defined in its markup.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.CustomReports.Settings
{
    /// <summary>
    /// Interaction logic for FuelDefuelSettingsView.xaml
    /// </summary>
    public partial class FuelDefuelSettingsView : UserControl
    {
        public FuelDefuelSettingsView()
        {
            InitializeComponent();
        }
    }
}
