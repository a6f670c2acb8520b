/*
 * Calls the notification management HTTP service through one proxy. The constructor binds the
 * proxy to that service's base URI and registers binary readers and writers for every request and
 * response type the methods below exchange. Each public method is then a single proxy call: reads
 * go to read-only method URIs, and changes go to write-only ones. The four serializer instances
 * are shared by all the registrations for the lifetime of the repository.
 */
using System;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Notifications.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.Notifications.Api.v0.Notifications
{
    #region Repository

    public class HttpNotificationManagementRepository : INotificationManagementRepository
    {
        /// <summary>
        /// Created once in the constructor and used by every call. It also holds the serializer
        /// registrations, so any new type sent or received here must be registered on it before
        /// use.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        public HttpNotificationManagementRepository(ScoutHttpConnection connection)
        {
            // A null connection fails here, at construction, instead of inside the proxy on the
            // first request.
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.NotificationManagementBase), false);

            // The serializer fields declared below are set by field initializers, which run before
            // this constructor body, so they are not null when registered. The notification reader
            // and writer each implement both sides for these five types.
            _proxy.RegisterCustomSerialization<NotificationDto>(_notificationWriter, _notificationReader);
            _proxy.RegisterCustomSerialization<NotificationStatusRequest>(_notificationWriter, _notificationReader);
            _proxy.RegisterCustomSerialization<NotificationResponse>(_notificationWriter, _notificationReader);
            _proxy.RegisterCustomSerialization<NotificationPreviewCollectionResponse>(_notificationWriter, _notificationReader);
            _proxy.RegisterCustomSerialization<NotificationPreviewRoleCollectionResponse>(_notificationWriter, _notificationReader);
            // Object id and operation-result types use the object-operations serializers instead
            // of the notification ones.
            _proxy.RegisterCustomSerialization<ObjectIdRequest>(_operationWriter, _operationReader);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(_operationWriter, _operationReader);
            _proxy.RegisterCustomSerialization<ObjectGuidRequest>(_operationWriter, _operationReader);
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(_operationWriter, _operationReader);
        }

        /// <summary>
        /// Sends the id in a POST body even though this is a read, so it targets a read-only URI.
        /// The answer carries IsSuccess and ErrorText alongside the notification.
        /// </summary>
        public NotificationResponse GetNotification(ObjectIdRequest request)
            => _proxy.Post<ObjectIdRequest, NotificationResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("notification"));

        /// <summary>
        /// Parameterless reads use GET with no body. The preview list carries trigger type ids but
        /// no trigger or scenario bodies.
        /// </summary>
        public NotificationPreviewCollectionResponse GetNotifications()
            => _proxy.Get<NotificationPreviewCollectionResponse>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("preview/available"));

        public NotificationPreviewRoleCollectionResponse GetNotificationRoles()
            => _proxy.Get<NotificationPreviewRoleCollectionResponse>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("preview/role"));

        /// <summary>
        /// Changes only the enabled flag, without sending the whole notification.
        /// </summary>
        public ObjectOperationResponse SetNotificationStatus(NotificationStatusRequest request)
            => _proxy.Post<NotificationStatusRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("notification/status"));

        /// <summary>
        /// Returns the new object's id, whereas update and delete below return only an operation
        /// result.
        /// </summary>
        public ObjectIdResponse CreateNotification(NotificationDto request)
            => _proxy.Post<NotificationDto, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("notification/create"));

        public ObjectOperationResponse UpdateNotification(NotificationDto request)
            => _proxy.Post<NotificationDto, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("notification/update"));

        public ObjectOperationResponse DeleteNotification(ObjectIdRequest request)
            => _proxy.Post<ObjectIdRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("notification/delete"));

        #region Registration serializers

        private readonly NotificationReader _notificationReader = new NotificationReader();
        private readonly NotificationWriter _notificationWriter = new NotificationWriter();

        private readonly ObjectOperationsReader _operationReader = new ObjectOperationsReader();
        private readonly ObjectOperationsWriter _operationWriter = new ObjectOperationsWriter();

        #endregion
    }

    #endregion
}
