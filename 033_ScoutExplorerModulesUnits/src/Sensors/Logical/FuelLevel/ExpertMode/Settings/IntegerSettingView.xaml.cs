/*
 * Code-behind for the integer setting view; its constructor only loads the control's XAML content.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    public partial class IntegerSettingView : UserControl
    {
        public IntegerSettingView()
        {
            InitializeComponent();
        }
    }
}
