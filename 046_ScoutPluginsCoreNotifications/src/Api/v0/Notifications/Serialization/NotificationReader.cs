/*
 * Decodes the notification types from the binary stream format, mirroring NotificationWriter field
 * for field. Each explicit interface Read leaves the null marker and version framing to the
 * stream, then dispatches on the version to a V1 routine, and only version 1 is accepted. The V1
 * routines read fields in a fixed order and hand the nested trigger and scenario to shared
 * readers. Any change to field order must therefore be made here and in the writer together, or
 * every later field is read from the wrong bytes.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Scenarios.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Triggers.Serialization;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Notifications.Api.v0.Notifications.Serialization
{
    /// <summary>
    /// All five reader interfaces are implemented explicitly, so these reads are reachable only
    /// through the interface types, as in the registrations made by the repository.
    /// </summary>
    public class NotificationReader : ICustomReader<NotificationDto>, ICustomReader<NotificationResponse>, ICustomReader<NotificationPreviewCollectionResponse>, ICustomReader<NotificationPreviewRoleCollectionResponse>, ICustomReader<NotificationStatusRequest>
    {
        /// <summary>
        /// Static, so one trigger reader and one scenario reader serve every instance of this
        /// class.
        /// </summary>
        private static readonly NotificationTriggerReader TriggerReader = new NotificationTriggerReader();

        private static readonly NotificationScenarioReader ScenarioReader = new NotificationScenarioReader();

        /// <summary>
        /// ReadNullableClassWithVersion is given a callback that receives the version byte found in
        /// the stream. Null handling is left to the stream.
        /// </summary>
        NotificationResponse ICustomReader<NotificationResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadNotificationResponse);
        }

        NotificationDto ICustomReader<NotificationDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadNotification);
        }

        NotificationPreviewCollectionResponse ICustomReader<NotificationPreviewCollectionResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadPreviewCollectionResponse);
        }

        NotificationPreviewRoleCollectionResponse ICustomReader<NotificationPreviewRoleCollectionResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadPreviewRoleCollectionResponse);
        }

        NotificationStatusRequest ICustomReader<NotificationStatusRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadNotificationStatusRequest);
        }

        /// <summary>
        /// Version 1 is the only known layout. Any other value, for example 2 from a newer writer,
        /// throws SerializationException instead of guessing the layout.
        /// </summary>
        private static NotificationResponse ReadNotificationResponse(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadNotificationResponseV1(stream);
            throw new SerializationException();
        }
        
        private static NotificationDto ReadNotification(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadNotificationV1(stream);
            throw new SerializationException();
        }

        private static NotificationPreviewCollectionResponse ReadPreviewCollectionResponse(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadPreviewCollectionResponseV1(stream);
            throw new SerializationException();
        }
        
        private static NotificationPreviewRoleCollectionResponse ReadPreviewRoleCollectionResponse(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadPreviewRoleCollectionResponseV1(stream);
            throw new SerializationException();
        }

        private static NotificationStatusRequest ReadNotificationStatusRequest(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadNotificationStatusRequestV1(stream);
            throw new SerializationException();
        }

        #region Read V1

        /// <summary>
        /// Field order is success flag, then error text, then the notification behind a null
        /// marker. The nested notification has no version of its own, matching WriteNullableClass
        /// in the writer, so ReadNotificationV1 is called directly.
        /// </summary>
        private static NotificationResponse ReadNotificationResponseV1(DeserializationStream stream)
        {
            var isSuccess = stream.ReadBoolean();
            var errorText = stream.ReadString();
            var notification = stream.ReadNullableClass(ReadNotificationV1);

            return new NotificationResponse(isSuccess, notification, errorText);
        }
        
        /// <summary>
        /// The trigger and scenario are read after the three scalar fields, each by its own reader,
        /// continuing from the same stream position.
        /// </summary>
        private static NotificationDto ReadNotificationV1(DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            var isEnabled = stream.ReadBoolean();
            var trigger = TriggerReader.Read(stream);
            var scenario = ScenarioReader.Read(stream);

            return new NotificationDto(
                id,
                name,
                isEnabled,
                trigger,
                scenario);
        }

        private static NotificationPreviewCollectionResponse ReadPreviewCollectionResponseV1(DeserializationStream stream)
        {
            var isSuccess = stream.ReadBoolean();
            var errorText = stream.ReadString();

            // The writer never sends a null list; it sends a null list as zero elements. This
            // therefore receives an empty collection when the sender's list was null.
            var notifications = stream.ReadNullableCollection(ReadPreviewV1);

            return new NotificationPreviewCollectionResponse(isSuccess, notifications, errorText);
        }

        private static NotificationPreviewRoleCollectionResponse ReadPreviewRoleCollectionResponseV1(DeserializationStream stream)
        {
            var isSuccess = stream.ReadBoolean();
            var errorText = stream.ReadString();

            var notifications = stream.ReadNullableCollection(ReadPreviewRoleV1);

            return new NotificationPreviewRoleCollectionResponse(isSuccess, notifications, errorText);
        }
        
        private static NotificationPreviewDto ReadPreviewV1(DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            var isEnabled = stream.ReadBoolean();
            var triggerTypeId = stream.ReadGuid();
            
            return new NotificationPreviewDto(
                id,
                name,
                isEnabled,
                triggerTypeId);
        }

        /// <summary>
        /// This is ReadPreviewV1 plus one trailing byte cast to PositionRole. The cast does not
        /// check that the byte names a defined member.
        /// </summary>
        private static NotificationPreviewRoleDto ReadPreviewRoleV1(DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            var isEnabled = stream.ReadBoolean();
            var triggerTypeId = stream.ReadGuid();
            var role = (PositionRole) stream.ReadByte();

            return new NotificationPreviewRoleDto(
                id,
                name,
                isEnabled,
                triggerTypeId,
                role);
        }

        /// <summary>
        /// Mirrors WriteNotificationStatusRequest: the id, then the flag.
        /// </summary>
        private static NotificationStatusRequest ReadNotificationStatusRequestV1(DeserializationStream stream)
        {
            var notificationId = stream.ReadInt32();
            var isEnabled = stream.ReadBoolean();

            return new NotificationStatusRequest(notificationId, isEnabled);
        }


        #endregion
    }
}
