/*
 * WPF user control for the satellite trigger parameters; its ViewModel property is just its
 * DataContext, so setting one sets the other.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Satellites
{
	public partial class CoreNotificationSatellitesTriggerSettingsView : UserControl
	{
		public CoreNotificationSatellitesTriggerSettingsViewModel ViewModel
		{
			get { return DataContext as CoreNotificationSatellitesTriggerSettingsViewModel; }
			set { DataContext = value; }
		}

		public CoreNotificationSatellitesTriggerSettingsView()
		{
			InitializeComponent();
		}
	}
}
