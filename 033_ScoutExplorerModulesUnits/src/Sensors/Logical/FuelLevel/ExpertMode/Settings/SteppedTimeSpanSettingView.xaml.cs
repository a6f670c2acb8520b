/*
 * Code-behind for the stepped time span setting view; its constructor only loads the markup
 * through InitializeComponent.
 */
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    public partial class SteppedTimeSpanSettingView : UserControl
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SteppedTimeSpanSettingView()
        {
            InitializeComponent();
        }
    }
}
