using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Notifications;
using Scout.Plugins.Core.Notifications.Api.v0.Notifications.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Triggers;
using Scout.Plugins.Core.Notifications.Core;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Speed;
using Scout.Plugins.Core.Notifications.Triggers;
using Xunit;

namespace Scout.Tests.Notifications
{
    /// <summary>
    /// A notification rule as the editor saves it: its trigger condition is written by the
    /// serializer registered for the trigger type and travels as an embedded block.
    /// </summary>
    [Collection("Notification trigger types")]
    public class NotificationTriggerSerializationTests
    {
        static NotificationTriggerSerializationTests()
        {
            CoreNotificationTriggerTypes.Register();
        }

        private static NotificationDto RoundTrip(NotificationDto notification)
        {
            var data = CustomSerializer.Instance.Serialize<NotificationDto>(new NotificationWriter(), notification);
            return CustomSerializer.Instance.Deserialize<NotificationDto>(new NotificationReader(), data);
        }

        [Fact]
        public void SpeedRuleRoundTripsWithItsFilters()
        {
            var condition = new CoreNotificationTriggerSpeedAllowedCondition(
                new CoreNotificationTriggerMinEventDurationCondition(TimeSpan.FromSeconds(30)),
                new CoreNotificationTriggerSafeDrivingCondition(5, new ReadOnlySet<int>(new[] { 8 })),
                new CoreNotificationTriggerUnitFilterCondition(CoreNotificationTriggerUnitFilterConditionMode.Groups, new[] { 3, 4 }),
                new CoreNotificationTriggerTimeFilterCondition("Europe/Moscow", null,
                    new CoreNotificationTriggerTimeFilterTimeCondition(CoreNotificationTriggerTimeFilterConditionMode.Inside, TimeSpan.FromHours(8), TimeSpan.FromHours(20)),
                    null, TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(1)));

            var read = RoundTrip(new NotificationDto(17, "Превышение", true,
                new NotificationTriggerDto(CoreNotificationTriggerTypes.SpeedAllowed, condition), null));

            Assert.Equal(17, read.NotificationId);
            Assert.Equal("Превышение", read.Name);
            Assert.True(read.IsEnabled);
            Assert.Equal(CoreNotificationTriggerTypes.SpeedAllowed, read.Trigger.TriggerType);
            var speed = Assert.IsType<CoreNotificationTriggerSpeedAllowedCondition>(read.Trigger.Condition);
            Assert.Equal(TimeSpan.FromSeconds(30), speed.MinEventDuration.Duration);
            Assert.Equal(5, speed.SafeDrivingFilter.SafeDrivingProfileId);
            Assert.Equal(new[] { 8 }, speed.SafeDrivingFilter.SpeedProfileIds);
            Assert.Equal(CoreNotificationTriggerUnitFilterConditionMode.Groups, speed.UnitFilter.Mode);
            Assert.Equal(new[] { 3, 4 }, speed.UnitFilter.Ids);
            Assert.Equal("Europe/Moscow", speed.TimeFilter.TimezoneOlsonId);
            Assert.Equal(TimeSpan.FromHours(20), speed.TimeFilter.TimeCondition.EndTime);
            Assert.Equal(TimeSpan.FromMinutes(10), speed.TimeFilter.NotificationAllowedInterval);
        }

        [Fact]
        public void ConditionOfAnUnknownTriggerTravelsAsItsBytesAndCannotBeBuiltAnew()
        {
            var unknown = Guid.NewGuid();

            var read = RoundTrip(new NotificationDto(1, "x", false,
                new NotificationTriggerDto(unknown, new NotificationTriggerRawCondition(new byte[] { 5, 6 })), null));

            Assert.Equal(unknown, read.Trigger.TriggerType);
            Assert.Equal(new byte[] { 5, 6 }, Assert.IsType<NotificationTriggerRawCondition>(read.Trigger.Condition).Data);
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => RoundTrip(new NotificationDto(1, "x", false,
                new NotificationTriggerDto(unknown, new CoreNotificationTriggerSpeedAllowedCondition(null, null, null, null)), null)));
        }
    }
}
