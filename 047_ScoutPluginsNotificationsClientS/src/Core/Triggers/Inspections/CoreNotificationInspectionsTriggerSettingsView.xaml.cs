/*
 * Code-behind of the inspections settings view. ViewModel reads and writes DataContext, and the
 * getter gives null when the context holds another type of object.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Inspections
{
    public partial class CoreNotificationInspectionsTriggerSettingsView : UserControl
    {
        public CoreNotificationInspectionsTriggerSettingsViewModel ViewModel
        {
            get { return DataContext as CoreNotificationInspectionsTriggerSettingsViewModel; }
            set { DataContext = value; }
        }

        public CoreNotificationInspectionsTriggerSettingsView()
        {
            InitializeComponent();
        }
    }
}
