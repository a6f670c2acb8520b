/*
 * Immutable date range condition made of a mode value plus begin and end DateTime values, stored
 * without any check on their order or DateTimeKind.
 */
using System;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Common
{
    public class CoreNotificationTriggerTimeFilterDateCondition
    {
        public readonly CoreNotificationTriggerTimeFilterConditionMode Mode;
        public readonly DateTime BeginDate;
        public readonly DateTime EndDate;


        public CoreNotificationTriggerTimeFilterDateCondition(CoreNotificationTriggerTimeFilterConditionMode mode, DateTime beginDate, DateTime endDate)
        {
            Mode = mode;
            BeginDate = beginDate;
            EndDate = endDate;
        }
    }
}
