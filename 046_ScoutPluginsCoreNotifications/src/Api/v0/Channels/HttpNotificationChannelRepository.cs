/*
 * Calls the remote notification-channels HTTP service to fetch, list, create, update and delete
 * notification channels. It wraps one ScoutHttpProxy bound to the channels base URI. The
 * constructor registers custom serialization for every type the methods send or receive, and then
 * each method is one typed Get or Post to a named method URI. Reads use read-only URIs and changes
 * use write-only URIs.
 */
using System;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Notifications.Api.v0.Channels.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.Notifications.Api.v0.Channels
{
	public class HttpNotificationChannelRepository : INotificationChannelRepository
	{
		public HttpNotificationChannelRepository(ScoutHttpConnection connection)
		{
			if (connection == null)
			{
				// A null connection fails here, before the proxy exists.
				throw new ArgumentNullException("connection");
			}

			// The proxy is the only shared state, and all six methods route through it. It must
			// therefore exist before the registrations that follow.
			_proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.NotificationChannelsBase), false);

			// Channel types go through the channel reader and writer, whose configuration handling
			// looks up a serializer per channel type Guid. Id and operation types use the
			// ObjectOperations pair.
			_proxy.RegisterCustomSerialization<NotificationChannelPreviewCollectionResponse>(_channelWriter, _channelReader);
			_proxy.RegisterCustomSerialization<NotificationChannelDto>(_channelWriter, _channelReader);
			_proxy.RegisterCustomSerialization<NotificationChannelResponse>(_channelWriter, _channelReader);
			_proxy.RegisterCustomSerialization<ObjectIdResponse>(_operationWriter, _operationReader);
			_proxy.RegisterCustomSerialization<ObjectOperationResponse>(_operationWriter, _operationReader);
			_proxy.RegisterCustomSerialization<ObjectIdRequest>(_operationWriter, _operationReader);
		}

		public NotificationChannelResponse GetNotificationChannel(ObjectIdRequest channelId)
		{
			// The channel id goes in the request body, hence Post. The response carries the full
			// channel, including its configuration.
			return _proxy.Post<ObjectIdRequest, NotificationChannelResponse>(channelId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("channel"));
		}

		public NotificationChannelPreviewCollectionResponse GetNotificationChannels()
		{
			// This has no request body, so it uses Get, and it yields previews without
			// configurations.
			return _proxy.Get<NotificationChannelPreviewCollectionResponse>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("channel/previews"));
		}

		public NotificationChannelPreviewCollectionResponse GetCompanyNotificationChannels(ObjectIdRequest companyId)
		{
			// This posts a company id to the company previews method and gets back the same
			// preview collection type.
			return _proxy.Post<ObjectIdRequest, NotificationChannelPreviewCollectionResponse>(companyId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("channel/previews/company"));
		}

		public ObjectIdResponse CreateNotificationChannel(NotificationChannelDto channel)
		{
			// Create returns an ObjectIdResponse, while update and delete return an
			// ObjectOperationResponse.
			return _proxy.Post<NotificationChannelDto, ObjectIdResponse>(channel, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("channel/create"));
		}

		public ObjectOperationResponse UpdateNotificationChannel(NotificationChannelDto channel)
		{
			return _proxy.Post<NotificationChannelDto, ObjectOperationResponse>(channel, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("channel/update"));
		}

		public ObjectOperationResponse DeleteNotificationChannel(ObjectIdRequest channel)
		{
			return _proxy.Post<ObjectIdRequest, ObjectOperationResponse>(channel, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("channel/delete"));
		}

		#region Fields

		private readonly ScoutHttpProxy _proxy;

		private readonly NotificationChannelReader _channelReader = new NotificationChannelReader();
		private readonly NotificationChannelWriter _channelWriter = new NotificationChannelWriter();

		private readonly ObjectOperationsReader _operationReader = new ObjectOperationsReader();
		private readonly ObjectOperationsWriter _operationWriter = new ObjectOperationsWriter();

		#endregion
	}
}
