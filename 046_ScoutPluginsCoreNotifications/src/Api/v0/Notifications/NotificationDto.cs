/*
 * Immutable data carriers for the notification API: a full notification with its trigger and
 * scenario, lighter preview rows for lists, response envelopes with a success flag and error text,
 * and a request that toggles the enabled flag. Every field is readonly and is set once by a
 * constructor that stores its arguments as given, with no validation. Null names, lists or nested
 * objects therefore pass through unchanged and are dealt with by the serializers.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Notifications.Api.v0.Scenarios;
using Scout.Plugins.Core.Notifications.Api.v0.Triggers;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Notifications.Api.v0.Notifications
{
    /// <summary>
    /// The full definition, used by create, by update and inside NotificationResponse.
    /// NotificationId is always part of its serialized form, including on create.
    /// </summary>
    public class NotificationDto
    {
        public readonly int NotificationId;

        public readonly string Name;

        public readonly bool IsEnabled;

        public readonly NotificationTriggerDto Trigger;

        public readonly NotificationScenarioDto Scenario;

        public NotificationDto(
            int notificationId,
            string name,
            bool isEnabled,
            NotificationTriggerDto trigger,
            NotificationScenarioDto scenario)
        {
            NotificationId = notificationId;
            Name = name;
            IsEnabled = isEnabled;
            Trigger = trigger;
            Scenario = scenario;
        }
    }

    /// <summary>
    /// Nothing here ties IsSuccess to ErrorText or Notifications, so any combination can be
    /// constructed, including success with a null list.
    /// </summary>
    public class NotificationPreviewCollectionResponse
    {
        public readonly bool IsSuccess;

        public readonly string ErrorText;

        public readonly IReadOnlyList<NotificationPreviewDto> Notifications;

        /// <summary>
        /// errorText comes last here and defaults to null, but on the wire it is written and read
        /// before the list.
        /// </summary>
        public NotificationPreviewCollectionResponse(bool isSuccess, IReadOnlyList<NotificationPreviewDto> notifications, string errorText = null)
        {
            IsSuccess = isSuccess;
            ErrorText = errorText;
            Notifications = notifications;
        }
    }

    /// <summary>
    /// A summary row without trigger or scenario bodies; TriggerTypeId identifies only the kind of
    /// trigger.
    /// </summary>
    public class NotificationPreviewDto
    {
        public readonly int NotificationId;

        public readonly string Name;

        public readonly bool IsEnabled;

        public readonly Guid TriggerTypeId;

        public NotificationPreviewDto(int notificationId, string name, bool isEnabled, Guid triggerTypeId)
        {
            NotificationId = notificationId;
            Name = name;
            IsEnabled = isEnabled;
            TriggerTypeId = triggerTypeId;
        }
    }

    public class NotificationPreviewRoleCollectionResponse
    {
        public readonly bool IsSuccess;

        public readonly string ErrorText;

        public readonly IReadOnlyList<NotificationPreviewRoleDto> Notifications;

        public NotificationPreviewRoleCollectionResponse(bool isSuccess, IReadOnlyList<NotificationPreviewRoleDto> notifications, string errorText = null)
        {
            IsSuccess = isSuccess;
            ErrorText = errorText;
            Notifications = notifications;
        }
    }

    /// <summary>
    /// A preview row plus Role. Role travels as a single byte, so only PositionRole values from 0
    /// to 255 survive a round trip.
    /// </summary>
    public class NotificationPreviewRoleDto
    {
        public readonly int NotificationId;

        public readonly string Name;

        public readonly bool IsEnabled;

        public readonly Guid TriggerTypeId;

        public readonly PositionRole Role;

        public NotificationPreviewRoleDto(int notificationId, string name, bool isEnabled, Guid triggerTypeId, PositionRole role)
        {
            NotificationId = notificationId;
            Name = name;
            IsEnabled = isEnabled;
            TriggerTypeId = triggerTypeId;
            Role = role;
        }
    }

    /// <summary>
    /// Returned by GetNotification. Notification may be null, and the serializers carry that as a
    /// null marker.
    /// </summary>
    public sealed class NotificationResponse
    {
        public readonly bool IsSuccess;

        public readonly string ErrorText;

        public readonly NotificationDto Notification;

        public NotificationResponse(bool isSuccess, NotificationDto notification, string errorText = null)
        {
            IsSuccess = isSuccess;
            ErrorText = errorText;
            Notification = notification;
        }
    }

    /// <summary>
    /// The body of SetNotificationStatus: the target id and the new enabled value.
    /// </summary>
    public class NotificationStatusRequest
    {
        public readonly int NotificationId;

        public readonly bool IsEnabled;

        public NotificationStatusRequest(int notificationId, bool isEnabled)
        {
            NotificationId = notificationId;
            IsEnabled = isEnabled;
        }
    }
}
