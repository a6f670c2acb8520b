/*
 * Code-behind for the double setting view; its constructor only loads the control's XAML content.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    public partial class DoubleSettingView : UserControl
    {
        public DoubleSettingView()
        {
            InitializeComponent();
        }
    }
}
