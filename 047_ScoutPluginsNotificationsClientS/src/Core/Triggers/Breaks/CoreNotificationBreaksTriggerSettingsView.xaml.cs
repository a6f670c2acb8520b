/*
 * Code-behind for the break settings panel; ViewModel reads and writes DataContext and returns
 * null when DataContext holds something else.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Breaks
{
  public partial class CoreNotificationBreaksTriggerSettingsView : UserControl
  {
    public CoreNotificationBreaksTriggerSettingsViewModel ViewModel
    {
      get
      {
        return DataContext as CoreNotificationBreaksTriggerSettingsViewModel;
      }

      set
      {
        DataContext = value;
      }
    }

    public CoreNotificationBreaksTriggerSettingsView()
    {
      InitializeComponent();
    }
  }
}
