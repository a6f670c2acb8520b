/*
 * Code-behind for the accident settings panel; ViewModel reads and writes DataContext and returns
 * null when DataContext holds another type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Accidents
{
  public partial class CoreNotificationAccidentsTriggerSettingsView : UserControl
  {
    public CoreNotificationAccidentsTriggerSettingsView()
    {
      InitializeComponent();
    }

    public CoreNotificationAccidentsTriggerSettingsViewModel ViewModel
    {
      get { return DataContext as CoreNotificationAccidentsTriggerSettingsViewModel; }
      set { DataContext = value; }
    }
  }
}
