/*
 * Code-behind for the geofence-enter settings control. Its ViewModel property reads and writes
 * DataContext, so assigning a settings view model is what binds the XAML to it.
 */
namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Geofences
{
    using System.Windows.Controls;

    public partial class CoreNotificationGeofenceEntersSettingsView : UserControl
    {
        public CoreNotificationGeofenceEntersSettingsViewModel ViewModel
        {
            get { return DataContext as CoreNotificationGeofenceEntersSettingsViewModel; }
            set { DataContext = value; }
        }

        public CoreNotificationGeofenceEntersSettingsView()
        {
            InitializeComponent();
        }
    }
}
