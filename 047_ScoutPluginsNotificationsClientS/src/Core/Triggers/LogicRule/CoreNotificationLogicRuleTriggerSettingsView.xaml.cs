/*
 * Code-behind for the logic-rule settings view. ViewModel reads and writes DataContext and gives
 * null when DataContext holds another type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.LogicRule
{
    public partial class CoreNotificationLogicRuleTriggerSettingsView : UserControl
    {
        public CoreNotificationLogicRuleTriggerSettingsView()
        {
            InitializeComponent();
        }

        public CoreNotificationLogicRuleTriggerSettingsViewModel ViewModel
        {
            get { return DataContext as CoreNotificationLogicRuleTriggerSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
