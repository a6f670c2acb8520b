using System;

using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio.Serialization;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
	/// <summary>
	/// Implements <see cref="IStudioNotificationRepository"/> and <see cref="IStudioNotificationJournalRepository"/> using HTTP data transport.
	/// </summary>
	public sealed class HttpStudioNotificationRepository : IStudioNotificationRepository, IStudioNotificationJournalRepository
	{
		/// <summary>
		/// Owns the configured proxy; both repository interfaces share it and the same serializer
		/// pair.
		/// </summary>
		private readonly ScoutHttpProxy _proxy;
		/// <summary>
		/// One reader and one writer instance serve all four message types, so a format change in
		/// either class affects every endpoint.
		/// </summary>
		private readonly StudioNotificationReader _reader = new StudioNotificationReader();
		private readonly StudioNotificationWriter _writer = new StudioNotificationWriter();



		/// <summary>
		/// Initializes a new instance of the <see cref="HttpStudioNotificationRepository"/> class.
		/// </summary>
		/// <param name="connection"> Connection to the server. </param>
		/// <exception cref="ArgumentNullException"> Connection is null. </exception>
		public HttpStudioNotificationRepository(ScoutHttpConnection connection)
		{
			if (connection == null) { throw new ArgumentNullException("connection"); }

			// The base service URI is fixed here; both methods only append a method name to it.
			_proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.StudioNotificationsBase), false);

			// Each message type must be registered before any call, or the proxy cannot encode
			// that request or decode that response in the compact binary form.
			_proxy.RegisterCustomSerialization<StudioNotificationRequest>(_writer, _reader);
			_proxy.RegisterCustomSerialization<StudioNotificationResponse>(_writer, _reader);
			_proxy.RegisterCustomSerialization<StudioNotificationJournalRequest>(_writer, _reader);
			_proxy.RegisterCustomSerialization<StudioNotificationJournalResponse>(_writer, _reader);
		}



		/// <summary>
		/// Returns all studio notifications since a given time. If given null, returns all pending studio notification.
		/// </summary>
		/// <param name="request"> Arguments for the method. </param>
		public StudioNotificationResponse GetNotificationsSince(StudioNotificationRequest request)
		{
			// Posts to the "since" method; a null request is passed through to the writer, which
			// encodes it as an absent value.
			return _proxy.Post<StudioNotificationRequest, StudioNotificationResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("since"));
		}

		/// <summary>
		/// Gets all studio notification journal entries in given time range.
		/// </summary>
		/// <param name="request"> Arguments for the method. </param>
		public StudioNotificationJournalResponse GetJournalEntries(StudioNotificationJournalRequest request)
		{
			// Posts to the "journal" method with the same proxy and serializers as the
			// notification query.
			return _proxy.Post<StudioNotificationJournalRequest, StudioNotificationJournalResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("journal"));
		}
	}
}
