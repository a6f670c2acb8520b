/*
 * Immutable holder of a nullable safe-driving profile id and a read-only set of speed profile ids,
 * both stored exactly as the constructor receives them.
 */
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Common
{
    public class CoreNotificationTriggerSafeDrivingCondition
    {
        public readonly int? SafeDrivingProfileId;
        public readonly IReadOnlySet<int> SpeedProfileIds;


        public CoreNotificationTriggerSafeDrivingCondition(int? safeDrivingProfileId, IReadOnlySet<int> speedProfileIds)
        {
            SafeDrivingProfileId = safeDrivingProfileId;
            SpeedProfileIds = speedProfileIds;
        }
    }
}
