/*
 * Calls a remote notification-addressees HTTP service to read, list, create, update and delete
 * addressee groups. The constructor builds one ScoutHttpProxy on the service base URI and
 * registers a custom reader and writer pair for every request and response type the methods
 * exchange. After that, each method is a single typed Get or Post. Reads go to read-only method
 * URIs and changes go to write-only ones. Apart from the proxy and the serializer objects, nothing
 * is kept between calls.
 */
using System;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Notifications.Api.v0.Addressees.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.Notifications.Api.v0.Addressees
{
	public class HttpNotificationAddresseeGroupRepository : INotificationAddresseeGroupRepository
	{
		public HttpNotificationAddresseeGroupRepository(ScoutHttpConnection connection)
		{
			// A null connection is rejected before any proxy is built, so an instance never exists
			// without its proxy.
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			_proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.NotificationAddresseesBase), false);

			// Registration is done once here so that every call below finds a serializer for its
			// body and result type. Group types use the group reader and writer, and the id and
			// operation types use the ObjectOperations pair.
			_proxy.RegisterCustomSerialization<NotificationAddresseeGroupPreviewCollectionResponse>(_groupWriter, _groupReader);
			_proxy.RegisterCustomSerialization<NotificationAddresseeGroupDto>(_groupWriter, _groupReader);
			_proxy.RegisterCustomSerialization<NotificationAddresseeGroupResponse>(_groupWriter, _groupReader);
			_proxy.RegisterCustomSerialization<ObjectIdRequest>(_operationWriter, _operationReader);
			_proxy.RegisterCustomSerialization<ObjectIdResponse>(_operationWriter, _operationReader);
			_proxy.RegisterCustomSerialization<ObjectOperationResponse>(_operationWriter, _operationReader);

		}

		public NotificationAddresseeGroupResponse GetAddresseeGroup(ObjectIdRequest groupId)
		{
			// The group id travels in the request body, so this read uses Post. The result holds
			// the full group, not a preview.
			return _proxy.Post<ObjectIdRequest, NotificationAddresseeGroupResponse>(groupId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("group"));
		}

		public NotificationAddresseeGroupPreviewCollectionResponse GetAddresseeGroups()
		{
			// This is the only call without a body, so it uses Get. It returns group previews
			// rather than full groups.
			return _proxy.Get<NotificationAddresseeGroupPreviewCollectionResponse>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("group/previews"));
		}

		public NotificationAddresseeGroupPreviewCollectionResponse GetCompanyAddresseeGroups(ObjectIdRequest companyId)
		{
			return _proxy.Post<ObjectIdRequest, NotificationAddresseeGroupPreviewCollectionResponse>(companyId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("group/previews/company"));
		}

		public ObjectIdResponse CreateAddresseeGroup(NotificationAddresseeGroupDto addresseeGroup)
		{
			// Create returns an ObjectIdResponse, while update and delete return an
			// ObjectOperationResponse.
			return _proxy.Post<NotificationAddresseeGroupDto, ObjectIdResponse>(addresseeGroup, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("group/create"));
		}

		public ObjectOperationResponse UpdateAddresseeGroup(NotificationAddresseeGroupDto addresseeGroup)
		{
			return _proxy.Post<NotificationAddresseeGroupDto, ObjectOperationResponse>(addresseeGroup, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("group/update"));
		}

		public ObjectOperationResponse DeleteAddresseeGroup(ObjectIdRequest addresseeGroup)
		{
			return _proxy.Post<ObjectIdRequest, ObjectOperationResponse>(addresseeGroup, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("group/delete"));
		}
		#region Fields

		private readonly ScoutHttpProxy _proxy;

		private readonly NotificationAddresseeGroupReader _groupReader = new NotificationAddresseeGroupReader();
		private readonly NotificationAddresseeGroupWriter _groupWriter = new NotificationAddresseeGroupWriter();

		private readonly ObjectOperationsReader _operationReader = new ObjectOperationsReader();
		private readonly ObjectOperationsWriter _operationWriter = new ObjectOperationsWriter();

		#endregion
	}
}
