using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter
{
    /// <summary>
    /// Wraps the geofence view model and its view into one NotificationTriggerViewPage. It also
    /// exposes the resulting condition.
    /// </summary>
    public class CoreNotificationTriggerGeofenceFilterPage
    {
        public NotificationTriggerViewPage Page { get; }
        private readonly CoreNotificationTriggerGeofenceFilterViewModel _viewModel;

        /// <summary>
        /// By default the page offers both inside and outside modes, and at least one zone must be
        /// selected. Both flags are passed straight to the view model.
        /// </summary>
        public CoreNotificationTriggerGeofenceFilterPage(CoreNotificationTriggerGeofenceFilterCondition initialCondition, bool isOnlyInside = false, bool requiredAtLeastOneSelected = true)
        {
            var viewModel = new CoreNotificationTriggerGeofenceFilterViewModel(initialCondition, isOnlyInside, requiredAtLeastOneSelected);
            var view = new CoreNotificationTriggerGeofenceFilterView { ViewModel = viewModel };

            _viewModel = viewModel;
            // The same viewModel instance is kept for GetGeofencesCondition, so the result
            // reflects what was edited on this page.
            Page = new NotificationTriggerViewPage(Resources.CommonTrigger_GeofenceFilter_Title, view, viewModel);
        }

        /// <summary>
        /// A page in multi mode offers the outside modes beside the inside ones; otherwise only the
        /// inside modes. At least one zone must be selected.
        /// </summary>
        public CoreNotificationTriggerGeofenceFilterPage(CoreNotificationTriggerGeofenceFilterCondition initialCondition, bool isMultiMode)
            : this(initialCondition, isOnlyInside: !isMultiMode)
        {
        }

        /// <summary>
        /// Собирает значения всех полей в объект CoreNotificationTriggerGeofenceFilterCondition.
        /// </summary>
        /// <returns>Значения всех полей.</returns>
        public CoreNotificationTriggerGeofenceFilterCondition GetGeofencesCondition()
        {
            return _viewModel.GetGeofencesCondition();
        }
    }
}
