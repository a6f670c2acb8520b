/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.CustomReports.Settings
{
    public partial class SensorValueSettingsView : UserControl
    {
        public SensorValueSettingsView()
        {
            InitializeComponent();
        }
    }
}
