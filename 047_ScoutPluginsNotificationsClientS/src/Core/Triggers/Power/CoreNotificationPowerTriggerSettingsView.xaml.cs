/*
 * Code-behind for the power settings view. ViewModel wraps DataContext, so reading it gives null
 * whenever DataContext holds anything other than the power settings view model.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Power
{
    public partial class CoreNotificationPowerTriggerSettingsView : UserControl
    {
        public CoreNotificationPowerTriggerSettingsView()
        {
            InitializeComponent();
        }

        public CoreNotificationPowerTriggerSettingsViewModel ViewModel
        {
            get { return DataContext as CoreNotificationPowerTriggerSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
