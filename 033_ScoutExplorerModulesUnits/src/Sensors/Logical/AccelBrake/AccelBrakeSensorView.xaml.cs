/*
 * WPF user control for the acceleration/braking logical sensor. Its Model property is a typed view
 * of DataContext: setting it replaces the data context, and reading it gives null when the context
 * is another type.
 */
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AccelBrake
{
    /// <summary>
    /// Interaction logic for AccelBrakeSensorView.xaml
    /// </summary>
    public partial class AccelBrakeSensorView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]public AccelBrakeSensorView() 
        {
            InitializeComponent();
        }

        public AccelBrakeSensorViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get { return DataContext as AccelBrakeSensorViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]set { DataContext = value; }
        }
    }
}
