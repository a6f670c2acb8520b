/*
 * Code-behind for the geofence-group dialog view. It provides fixed dialog layout settings and a
 * typed accessor over DataContext for the dialog's view model.
 */
using System.Windows.Controls;

using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Manager.Geofences
{
    /// <summary>
    /// Interaction logic for EditGeofenceGroupView.xaml
    /// </summary>
    public partial class EditGeofenceGroupView : UserControl, IDialogView
    {
        private readonly DialogViewSetttings _viewSettings;

        public EditGeofenceGroupView()
        {
            this.InitializeComponent();

            // Built once per view, and ViewSettings returns this same instance. It hides the line
            // and uses 14 for side, top and button padding.
            _viewSettings = new DialogViewSetttings()
            {
                IsScoutLineVisible = false,
                ContentSidePadding = 14,
                ContentTopPadding = 14,
                ButtonsPadding = 14
            };
        }

        internal GeofenceDialogs.GeofenceGroupDialogViewModel Model
        {
            get
            {
                // The as cast yields null when DataContext holds any other type.
                return this.DataContext as GeofenceDialogs.GeofenceGroupDialogViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public DialogViewSetttings ViewSettings
        {
            get
            {
                return _viewSettings;
            }
        }
    }
}
