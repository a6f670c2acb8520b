/*
 * Code-behind for the fueling settings view. ViewModel is only a typed view of DataContext:
 * assigning it sets the binding source.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.FuelingDefueling
{
    /// <summary>
    /// Interaction logic for CoreNotificationFuelingDefuelingTriggerSettingsView.xaml
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", 
                     "SA1401:FieldsMustBePrivate", 
                     Justification = "Reviewed. Suppression is OK here.")]
    public partial class CoreNotificationFuelingDefuelingTriggerSettingsView : UserControl
    {
        public CoreNotificationFuelingDefuelingTriggerSettingsViewModel ViewModel
        {
            get
            {
                // Returns null when DataContext holds anything other than this view model type.
                return DataContext as CoreNotificationFuelingDefuelingTriggerSettingsViewModel;
            }

            set
            {
                DataContext = value;
            }
        }

        public CoreNotificationFuelingDefuelingTriggerSettingsView()
        {
            InitializeComponent();
        }
    }
}
