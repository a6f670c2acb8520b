/*
 * Code-behind for the movement and parkings summary settings editor; it does nothing beyond
 * loading the layout defined in its markup.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.CustomReports.Settings
{
    /// <summary>
    /// Interaction logic for MovementAndParkingsSummarySettingsView.xaml
    /// </summary>
    public partial class MovementAndParkingsSummarySettingsView : UserControl
    {
        public MovementAndParkingsSummarySettingsView()
        {
            InitializeComponent();
        }
    }
}
