/*
 * Code-behind for the parking settings view. ViewModel reads and writes DataContext and gives null
 * when DataContext holds another type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Parkings
{
    public partial class CoreNotificationParkingsTriggerSettingsView : UserControl
    {
        public CoreNotificationParkingsTriggerSettingsViewModel ViewModel
        {
            get { return DataContext as CoreNotificationParkingsTriggerSettingsViewModel; }
            set { DataContext = value; }
        }

        public CoreNotificationParkingsTriggerSettingsView()
        {
            InitializeComponent();
        }
    }
}
