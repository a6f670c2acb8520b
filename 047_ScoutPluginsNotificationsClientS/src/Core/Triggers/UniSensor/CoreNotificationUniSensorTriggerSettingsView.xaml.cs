/*
 * Code-behind for the trigger parameters panel; ViewModel is only a typed view of DataContext, so
 * its getter returns null whenever DataContext holds any other type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.UniSensor
{
    public partial class CoreNotificationUniSensorTriggerSettingsView : UserControl
    {
        public CoreNotificationUniSensorTriggerSettingsView()
        {
            InitializeComponent();
        }

        public CoreNotificationUniSensorTriggerSettingsViewModel ViewModel
        {
            get => DataContext as CoreNotificationUniSensorTriggerSettingsViewModel;
            set => DataContext = value;
        }
    }
}
