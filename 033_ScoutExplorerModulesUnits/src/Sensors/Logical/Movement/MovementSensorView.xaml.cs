/*
 * Code-behind that types the data context as a movement sensor view model and, on Loaded, has it
 * refresh its sensor entries.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Movement
{
	/// <summary>
	/// Interaction logic for MovementSensorView.xaml
	/// </summary>
	public partial class MovementSensorView : UserControl
	{
        public MovementSensorView()
        {
            this.InitializeComponent();

            Loaded += OnLoaded;
        }

        public MovementSensorViewModel Model
        {
            get { return DataContext as MovementSensorViewModel; }
            set { DataContext = value; }
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            // Model is null unless the data context is a MovementSensorViewModel by this point.
            Model.UpdateSensors();
        }
	}
}
