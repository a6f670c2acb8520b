/*
 * Immutable holder for one flag, IsTriggeringOnlyInsideGeofence, which is set once by the
 * constructor and can be read but never changed.
 */
namespace Scout.Plugins.Core.Notifications.Core.Triggers.Common
{
    public class CoreNotificationTriggerActivationFilterCondition
    {
        public readonly bool IsTriggeringOnlyInsideGeofence;


        public CoreNotificationTriggerActivationFilterCondition(bool isTriggeringOnlyInsideGeofence)
        {
            IsTriggeringOnlyInsideGeofence = isTriggeringOnlyInsideGeofence;
        }
    }
}
