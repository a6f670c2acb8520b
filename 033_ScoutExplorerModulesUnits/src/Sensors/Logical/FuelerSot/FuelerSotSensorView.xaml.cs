/*
 * WPF view that exposes its DataContext as the sensor view model and asks that model to update its
 * sensors once the control is loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelerSot
{
    /// <summary>
    /// Interaction logic for FuelerSotSensorView.xaml
    /// </summary>
    internal partial class FuelerSotSensorView : UserControl
    {

        public FuelerSotSensorViewModel Model
        {
            // Yields null when DataContext is unset or holds another type.
            get { return DataContext as FuelerSotSensorViewModel; }
            set { DataContext = value; }
        }
        public FuelerSotSensorView()
        {
            InitializeComponent();
            this.Loaded += (sender, args) =>
            {
                // Model must be assigned before Loaded fires, because this dereferences it.
                Model.UpdateSensors();
            };
        }

    }
}
