/*
 * Hosts the grid of discrete sensors and sends each delete button click to the view model's delete
 * command. The click handler checks that the button, its sensor model, the view model and the
 * command all exist, and that the command allows the deletion, before running it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Scout.Explorer.Modules.Units.Sensors.Discrete
{
    public partial class DiscreteSensorsView : UserControl
    {
        public DiscreteSensorsViewModel Model
        {
            get { return this.DataContext as DiscreteSensorsViewModel; }
            set { this.DataContext = value; }
        }

        public DiscreteSensorsView()
        {
            InitializeComponent();
            this.Loaded += DiscreteSensorsViewLoaded;
        }

        void DiscreteSensorsViewLoaded(object sender, RoutedEventArgs e)
        {
            // Once loaded, the grid's width is bound to this control's actual width, so the grid
            // follows the control as it resizes.
            DataGrid.SetBinding(WidthProperty, new Binding("ActualWidth") { Source = this });
        }


        private void DeleteSensorButtonClick(object sender, RoutedEventArgs e)
        {
            var deleteButton = sender as FrameworkElement;

            if (deleteButton == null)
                return;

            // The clicked button's data context must be a discrete sensor model; any other context
            // is ignored.
            var sensorModel = deleteButton.DataContext as DiscreteSensorViewModel;

            if (sensorModel == null)
                return;

            if (Model == null)
                return;

            if (Model.DeleteCommand == null)
                return;

            if (Model.DeleteCommand.CanExecute(sensorModel))
            {
                Model.DeleteCommand.Execute(sensorModel);
            }
        }
    }
}
