/*
 * Code-behind for the geofence-exit settings control. Its ViewModel property is a typed view of
 * DataContext, so setting it binds the XAML to that view model.
 */
namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Geofences
{
    using System.Windows.Controls;

    public partial class CoreNotificationGeofenceExitsSettingsView : UserControl
    {
        public CoreNotificationGeofenceExitsSettingsView()
        {
            InitializeComponent();
        }

        public CoreNotificationGeofenceExitsSettingsViewModel ViewModel
        {
            get { return DataContext as CoreNotificationGeofenceExitsSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
