/*
 * Code-behind for a WPF engine coolant temperature sensor control, which loads its markup and
 * reads and writes its view model through DataContext.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.EngineCoolantTemperature
{
    public partial class EngineCoolantTemperatureSensorView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EngineCoolantTemperatureSensorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting Model replaces DataContext; the getter returns null for any other context type.
        /// </summary>
        public EngineCoolantTemperatureSensorViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as EngineCoolantTemperatureSensorViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }
    }
}
