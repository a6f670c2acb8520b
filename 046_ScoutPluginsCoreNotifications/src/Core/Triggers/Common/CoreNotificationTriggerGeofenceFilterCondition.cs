/*
 * Immutable pairing of a geofence filter mode with a read-only set of geofence ids; the
 * constructor stores the caller's set reference as given.
 */
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Common
{
    public class CoreNotificationTriggerGeofenceFilterCondition
    {
        public readonly CoreNotificationTriggerGeofenceFilterConditionMode Mode;
        public readonly IReadOnlySet<int> Ids;


        public CoreNotificationTriggerGeofenceFilterCondition(CoreNotificationTriggerGeofenceFilterConditionMode mode, IReadOnlySet<int> ids)
        {
            Mode = mode;
            Ids = ids;
        }
    }
}
