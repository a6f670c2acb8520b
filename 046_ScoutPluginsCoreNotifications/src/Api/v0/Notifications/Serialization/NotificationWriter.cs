/*
 * Encodes the notification types into the binary stream format that NotificationReader reads back.
 * Each public Write wraps its object in a nullable frame stamped with Version, then a V1 routine
 * writes the fields in a fixed order. Nested notifications reuse the same routine, and triggers
 * and scenarios go through shared writers. Null lists are replaced by empty arrays before writing,
 * so this side never puts a null list on the wire.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Scenarios.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Triggers.Serialization;

namespace Scout.Plugins.Core.Notifications.Api.v0.Notifications.Serialization
{
    public class NotificationWriter : ICustomWriter<NotificationDto>, ICustomWriter<NotificationResponse>, ICustomWriter<NotificationPreviewCollectionResponse>, ICustomWriter<NotificationPreviewRoleCollectionResponse>, ICustomWriter<NotificationStatusRequest>
    {
        /// <summary>
        /// Written into every top-level frame. NotificationReader accepts only 1, so raising this
        /// without adding a matching read branch makes every read throw SerializationException.
        /// </summary>
        public const int Version = 1;

        private static readonly NotificationTriggerWriter TriggerWriter = new NotificationTriggerWriter();

        private static readonly NotificationScenarioWriter ScenarioWriter = new NotificationScenarioWriter();

        /// <summary>
        /// The public overloads are chosen by the static type of data. A null data is handed to
        /// WriteNullableClassWithVersion, which owns the null marker.
        /// </summary>
        public void Write(SerializationStream stream, NotificationResponse data)
        {
            stream.WriteNullableClassWithVersion(
                data,
                Version,
                WriteNotificationResponse);
        }

        public void Write(SerializationStream stream, NotificationDto data)
        {
            stream.WriteNullableClassWithVersion(
                data,
                Version,
                WriteNotification);
        }

        public void Write(SerializationStream stream, NotificationPreviewCollectionResponse data)
        {
            stream.WriteNullableClassWithVersion(
                data,
                Version,
                WriteNotificationPreviewCollectionResponse);
        }

        public void Write(SerializationStream stream, NotificationPreviewRoleCollectionResponse data)
        {
            stream.WriteNullableClassWithVersion(
                data,
                Version,
                WriteNotificationPreviewRoleCollectionResponse);
        }

        public void Write(SerializationStream stream, NotificationStatusRequest data)
        {
            stream.WriteNullableClassWithVersion(
                data,
                Version,
                WriteNotificationStatusRequest);
        }

        #region Write V1

        /// <summary>
        /// Error text precedes the notification. The notification gets a null marker but no
        /// version, matching ReadNotificationResponseV1, which calls ReadNotificationV1 directly.
        /// </summary>
        private static void WriteNotificationResponse(SerializationStream stream, NotificationResponse response)
        {
            stream.Write(response.IsSuccess);
            stream.Write(response.ErrorText);

            stream.WriteNullableClass(
                response.Notification,
                WriteNotification);
        }

        /// <summary>
        /// Scalars go first, then the trigger and the scenario through their own writers.
        /// ReadNotificationV1 depends on this exact order.
        /// </summary>
        private static void WriteNotification(SerializationStream stream, NotificationDto notification)
        {
            stream.Write(notification.NotificationId);
            stream.Write(notification.Name);
            stream.Write(notification.IsEnabled);

            TriggerWriter.Write(stream, notification.Trigger);
            ScenarioWriter.Write(stream, notification.Scenario);
        }

        private static void WriteNotificationPreviewCollectionResponse(SerializationStream stream, NotificationPreviewCollectionResponse notification)
        {
            stream.Write(notification.IsSuccess);
            stream.Write(notification.ErrorText);

            // A null list is sent as zero elements, so a round trip turns null into an empty
            // collection.
            stream.WriteNullableCollection(notification.Notifications ?? new NotificationPreviewDto[0], WriteNotificationPreview);
        }

        private static void WriteNotificationPreviewRoleCollectionResponse(SerializationStream stream, NotificationPreviewRoleCollectionResponse notification)
        {
            stream.Write(notification.IsSuccess);
            stream.Write(notification.ErrorText);

            stream.WriteNullableCollection(notification.Notifications ?? new NotificationPreviewRoleDto[0], WriteNotificationPreviewRole);
        }

        private static void WriteNotificationPreview(SerializationStream stream, NotificationPreviewDto notification)
        {
            stream.Write(notification.NotificationId);
            stream.Write(notification.Name);
            stream.Write(notification.IsEnabled);
            stream.Write(notification.TriggerTypeId);
        }

        private static void WriteNotificationPreviewRole(SerializationStream stream, NotificationPreviewRoleDto notification)
        {
            stream.Write(notification.NotificationId);
            stream.Write(notification.Name);
            stream.Write(notification.IsEnabled);
            stream.Write(notification.TriggerTypeId);
            // The role is narrowed to a single byte, and ReadPreviewRoleV1 casts it back.
            stream.Write((byte)notification.Role);
        }

        /// <summary>
        /// Writes the id, then the flag, which is the order ReadNotificationStatusRequestV1
        /// expects.
        /// </summary>
        private static void WriteNotificationStatusRequest(SerializationStream stream, NotificationStatusRequest request)
        {
            stream.Write(request.NotificationId);
            stream.Write(request.IsEnabled);
        }

        #endregion
    }
}
