/*
 * Code-behind for a WPF user control showing an arbitrary discrete sensor, where the Model
 * property reads and writes the control's DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.ArbitraryDiscrete
{
    public partial class ArbitraryDiscreteSensorView : UserControl
    {
        public ArbitraryDiscreteSensorView()
        {
            InitializeComponent();
        }

        public ArbitraryDiscreteSensorViewModel Model
        {
            // Returns null when DataContext is unset or holds another type, because the as cast
            // does not throw.
            get { return DataContext as ArbitraryDiscreteSensorViewModel; }
            set { DataContext = value; }
        }

        private void TextBlock_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
