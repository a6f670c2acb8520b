/*
 * Forwards each notification channel repository call to a remote handler instead of touching
 * storage itself. Every method follows one path: serialize the argument to Base64 text with
 * CustomSerializer and a matching writer, send it through the communicator under the fixed handler
 * name plus an operation name, then decode the Base64 reply with a matching reader. A null reply
 * from the communicator short-circuits to a null result, so callers must handle null as well as a
 * response object. The four reader and writer instances are created once per proxy and shared by
 * all calls.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Plugins.Core.Notifications.Api.v0.Channels;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Channels.Serialization;
using Scout.Infrastructure.Serialization;


namespace Scout.Plugins.Core.Server.Notifications
{
    public class NotificationChannelRepositoryProxy : INotificationChannelRepository
    {
        private ICommunicator _communicator;
        /// <summary>
        /// Routing key passed with every Send; the receiving side must be registered under this
        /// same string for any call to reach it.
        /// </summary>
        public const string HandlerName = "NotificationChannelHandler";
        /// <summary>
        /// ObjectId requests and ID or operation-result responses go through the object-operations
        /// reader and writer, while channel DTOs and channel responses go through the
        /// notification-channel pair; pairing a type with the wrong one would mis-encode the
        /// payload.
        /// </summary>
        private readonly ObjectOperationsReader _objectReader;
        private readonly ObjectOperationsWriter _objectWriter;
        private readonly NotificationChannelReader _notificationChannelReader;
        private readonly NotificationChannelWriter _notificationChannelWriter;


        /// <summary>
        /// Rejects a null communicator up front so that every later call can use _communicator
        /// without checking it.
        /// </summary>
        public NotificationChannelRepositoryProxy(ICommunicator communicator)
        {
            // validate
            if (communicator == null)
                throw new ArgumentNullException("communicator");

            // assign
            _communicator = communicator;

            _objectWriter = new ObjectOperationsWriter();
            _objectReader = new ObjectOperationsReader();
            _notificationChannelReader = new NotificationChannelReader();
            _notificationChannelWriter = new NotificationChannelWriter();
        }

        public NotificationChannelResponse GetNotificationChannel(ObjectIdRequest channelId)
        {
            string requestContent = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectWriter, channelId);
            // The operation name is the second routing key; it and the Base64 payload format must
            // match what the handler expects for this operation.
            string responseContent = _communicator.Send(HandlerName, "GetNotificationChannel", requestContent);

            // No decoding is attempted on a null reply; the method returns null rather than an
            // empty response.
            if (responseContent == null)
                return null;

            NotificationChannelResponse response = CustomSerializer.Instance.DeserializeBase64<NotificationChannelResponse>(_notificationChannelReader, responseContent);
            return response;
        }

        public NotificationChannelPreviewCollectionResponse GetNotificationChannels()
        {
            // No argument is sent for this call, so the request content is null.
            string responseContent = _communicator.Send(HandlerName, "GetNotificationChannels", null);
            
            if (responseContent == null)
                return null;

            // Collection replies share the channel reader with single-channel replies; only the
            // generic type argument picks the shape to decode.
            NotificationChannelPreviewCollectionResponse response = CustomSerializer.Instance.DeserializeBase64<NotificationChannelPreviewCollectionResponse>(_notificationChannelReader, responseContent);
            return response;
        }

        public NotificationChannelPreviewCollectionResponse GetCompanyNotificationChannels(ObjectIdRequest companyId)
        {
            string requestContent = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectWriter, companyId);
            string responseContent = _communicator.Send(HandlerName, "GetCompanyNotificationChannels", requestContent);

            if (responseContent == null)
                return null;

            NotificationChannelPreviewCollectionResponse response = CustomSerializer.Instance.DeserializeBase64<NotificationChannelPreviewCollectionResponse>(_notificationChannelReader, responseContent);
            return response;
        }


        public ObjectIdResponse CreateNotificationChannel(NotificationChannelDto channel)
        {
            // Create and update send the full channel DTO through the channel writer, but their
            // replies are generic ID or status objects read with the object reader.
            string requestContent = CustomSerializer.Instance.SerializeBase64<NotificationChannelDto>(_notificationChannelWriter, channel);
            string responseContent = _communicator.Send(HandlerName, "CreateNotificationChannel", requestContent);

            if (responseContent == null)
                return null;

            ObjectIdResponse response = CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectReader, responseContent);
            return response;
        }

        public ObjectOperationResponse UpdateNotificationChannel(NotificationChannelDto channel)
        {
            string requestContent = CustomSerializer.Instance.SerializeBase64<NotificationChannelDto>(_notificationChannelWriter, channel);
            string responseContent = _communicator.Send(HandlerName, "UpdateNotificationChannel", requestContent);

            if (responseContent == null)
                return null;

            ObjectOperationResponse response = CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectReader, responseContent);
            return response;
        }

        public ObjectOperationResponse DeleteNotificationChannel(ObjectIdRequest channel)
        {
            string requestContent = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectWriter, channel);
            string responseContent = _communicator.Send(HandlerName, "DeleteNotificationChannel", requestContent);

            if (responseContent == null)
                return null;

            ObjectOperationResponse response = CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectReader, responseContent);
            return response;
        }
    }
}
