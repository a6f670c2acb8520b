/*
 * Code-behind for the time span setting view; its constructor just loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    public partial class TimeSpanSettingView : UserControl
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public TimeSpanSettingView()
        {
            InitializeComponent();
        }
    }
}
