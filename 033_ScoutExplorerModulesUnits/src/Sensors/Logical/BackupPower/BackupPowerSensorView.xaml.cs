/*
 * Code-behind for a WPF user control whose view model is kept in its DataContext; when the control
 * has loaded, it asks that view model to refresh its sensors.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BackupPower
{
    /// <summary>
    /// Interaction logic for BackupPowerSensorView.xaml
    /// </summary>
    public partial class BackupPowerSensorView : UserControl
    {
        public BackupPowerSensorViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as BackupPowerSensorViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BackupPowerSensorView()
        {
            InitializeComponent();
            // Model must already hold a BackupPowerSensorViewModel when Loaded fires, since it
            // returns null for any other DataContext.
            Loaded += (sender, args) => Model.UpdateSensors();
        }
    }
}
