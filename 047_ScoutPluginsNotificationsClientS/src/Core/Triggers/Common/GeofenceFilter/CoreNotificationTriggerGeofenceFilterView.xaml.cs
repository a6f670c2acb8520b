/*
 * A WPF user control for the geofence filter of a notification trigger, whose view model is kept
 * in and read back from its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter
{   
   /// <summary>
   /// Interaction logic for CoreNotificationTriggerGeofenceFilterView.xaml
   /// </summary>
   public partial class CoreNotificationTriggerGeofenceFilterView : UserControl
   {       
       public CoreNotificationTriggerGeofenceFilterViewModel ViewModel
       {
           // Because of the "as" cast, this returns null when DataContext is unset or holds
           // another type.
           get { return DataContext as CoreNotificationTriggerGeofenceFilterViewModel; }
           set { DataContext = value; }
       }
       
       public CoreNotificationTriggerGeofenceFilterView()
       {
           // Loads the layout defined in the paired XAML file.
           InitializeComponent();
       }               
   }
}
