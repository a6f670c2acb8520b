/*
 * Groups the time-based parts of a trigger filter: a timezone given by its Olson id, separate
 * date, time-of-day and weekday conditions, and two TimeSpan settings. All six values are assigned
 * once in the constructor and are read-only afterwards. Nothing here checks them, so a null
 * sub-condition or a null timezone id is kept as given.
 */
using System;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Common
{
    public class CoreNotificationTriggerTimeFilterCondition
    {
        public readonly string TimezoneOlsonId;
        public readonly CoreNotificationTriggerTimeFilterDateCondition DateCondition;
        public readonly CoreNotificationTriggerTimeFilterTimeCondition TimeCondition;
        public readonly CoreNotificationTriggerTimeFilterDaysCondition DaysCondition;
        public readonly TimeSpan NotificationAllowedInterval;
        public readonly TimeSpan MinIntervalBetweenEvents;


        public CoreNotificationTriggerTimeFilterCondition(
            string timezoneOlsonId,
            CoreNotificationTriggerTimeFilterDateCondition dateCondition,
            CoreNotificationTriggerTimeFilterTimeCondition timeCondition,
            CoreNotificationTriggerTimeFilterDaysCondition daysCondition,
            TimeSpan notificationAllowedInterval,
            TimeSpan minIntervalBetweenEvents)
        {
            TimezoneOlsonId = timezoneOlsonId;
            DateCondition = dateCondition;
            TimeCondition = timeCondition;
            DaysCondition = daysCondition;
            NotificationAllowedInterval = notificationAllowedInterval;
            MinIntervalBetweenEvents = minIntervalBetweenEvents;
        }
    }
}
