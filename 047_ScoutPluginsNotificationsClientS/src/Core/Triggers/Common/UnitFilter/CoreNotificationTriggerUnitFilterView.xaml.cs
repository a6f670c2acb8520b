/*
 * Code-behind for the unit filter view; it only loads its XAML and exposes the DataContext as a
 * typed view model.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Notifications;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter
{
  /// <summary>
  /// Interaktionslogik für CoreNotificationTriggerUnitFilterView.xaml
  /// </summary>
  public partial class CoreNotificationTriggerUnitFilterView : UserControl
  {
    /// <summary>
    /// Returns null whenever the DataContext is not of this view model type.
    /// </summary>
    public CoreNotificationTriggerUnitFilterViewModel ViewModel
    {
      get { return this.DataContext as CoreNotificationTriggerUnitFilterViewModel; }
      set { this.DataContext = value; }
    }

    public CoreNotificationTriggerUnitFilterView()
    {
      this.InitializeComponent();
    }
  }
}
