using System.Windows.Controls;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Speed
{
    /// <summary>
    /// Defines a control that is used for setting up speed profiles for speeding definances.
    /// </summary>
    public partial class CoreNotificationSpeedDefiancesSettingsView : UserControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the view model used by this instance.
        /// </summary>
        public CoreNotificationSpeedDefiancesSettingsViewModel ViewModel
        {
            // The view model is the DataContext itself, so the getter returns null whenever the
            // DataContext holds another type.
            get { return DataContext as CoreNotificationSpeedDefiancesSettingsViewModel; }
            // Setting the DataContext rebinds every binding in the view to the new view model.
            set { DataContext = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new instance of the <see cref="CoreNotificationSpeedDefiancesSettingsView"/>-class.
        /// </summary>
        public CoreNotificationSpeedDefiancesSettingsView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
