/*
 * Code-behind for the distance-passed settings view. The ViewModel property is a typed wrapper
 * over DataContext, so reading it yields null when DataContext holds any other type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.DistancePassed
{
    public partial class CoreNotificationDistancePassedTriggerSettingsView : UserControl
    {
        public CoreNotificationDistancePassedTriggerSettingsView()
        {
            InitializeComponent();
        }

        public CoreNotificationDistancePassedTriggerSettingsViewModel ViewModel
        {
            get { return DataContext as CoreNotificationDistancePassedTriggerSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
