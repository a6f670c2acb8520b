/*
 * Code-behind for the open-cover control. Model reads and writes the DataContext as an
 * OpenCoverSensorViewModel, and on Loaded the view calls UpdateSensors so the sensor entries
 * re-raise their notifications.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.OpenCover
{
    public partial class OpenCoverView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OpenCoverView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        public OpenCoverSensorViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as OpenCoverSensorViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            // DataContext must already hold an OpenCoverSensorViewModel when the control loads;
            // otherwise Model is null here.
            Model.UpdateSensors();
        }
    }
}
