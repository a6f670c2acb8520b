/*
 * Code-behind of the motor-hours settings view. ViewModel is a typed wrapper over DataContext and
 * reads null when the context holds another type of object.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.InspectionsMh
{
    public partial class CoreNotificationInspectionsMhTriggerSettingsView : UserControl
    {
        public CoreNotificationInspectionsMhTriggerSettingsViewModel ViewModel
        {
            get { return DataContext as CoreNotificationInspectionsMhTriggerSettingsViewModel; }
            set { DataContext = value; }
        }

        public CoreNotificationInspectionsMhTriggerSettingsView()
        {
            InitializeComponent();
        }
    }
}
