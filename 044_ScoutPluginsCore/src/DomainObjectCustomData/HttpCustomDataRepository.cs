/*
 * Sends custom-data requests for domain objects to a remote service, each as an HTTP POST through
 * one proxy built against the custom-data base URI. The constructor registers binary readers and
 * writers for every request and response type the methods exchange, so each call relies on those
 * registrations. Reads go to read-only method URIs and changes go to write-only ones. Each method
 * returns the proxy's decoded response as it comes back.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.DomainObjectCustomData.Serialization;
using Scout.Plugins.Core.DomainObjects;
using Scout.Plugins.Core.DomainObjects.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.DomainObjectCustomData
{
	public class HttpCustomDataRepository : ICustomDataRepository
	{
		private readonly ScoutHttpProxy _proxy;

		public HttpCustomDataRepository(ScoutHttpConnection connection)
		{
			_proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.CustomDataBase), false);
			// The variable names run opposite to their types: customDataDtoSerializer holds the
			// reader and customDataDtoDeserializer the writer. Every registration below passes the
			// writer first and then the reader, as the object-operation and domain-object pairs do
			// too. One instance of each serves all six custom-data types, since neither class
			// keeps any state.
			var customDataDtoSerializer = new CustomDataDtoReader();
			var customDataDtoDeserializer = new CustomDataDtoWriter();
			_proxy.RegisterCustomSerialization<CustomDataDto>(customDataDtoDeserializer, customDataDtoSerializer);
			_proxy.RegisterCustomSerialization<CustomDataCollectionDto>(customDataDtoDeserializer, customDataDtoSerializer);
			_proxy.RegisterCustomSerialization<CustomDataRequest>(customDataDtoDeserializer, customDataDtoSerializer);
			_proxy.RegisterCustomSerialization<CustomDataCollectionRequest>(customDataDtoDeserializer, customDataDtoSerializer);
			_proxy.RegisterCustomSerialization<ObjectCustomDatasCollectionDto>(customDataDtoDeserializer, customDataDtoSerializer);
			_proxy.RegisterCustomSerialization<DifferentCustomDataCollectionDto>(customDataDtoDeserializer, customDataDtoSerializer);
			// Responses from the write methods are decoded by this pair rather than by the
			// custom-data reader.
			var objectOperationsWriter = new ObjectOperationsWriter();
			var objectOperationsReader = new ObjectOperationsReader();
			_proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);
			_proxy.RegisterCustomSerialization<ObjectIdResponse>(objectOperationsWriter, objectOperationsReader);
			var domainObjectReader = new DomainObjectReader();
			var domainObjectWriter = new DomainObjectWriter();
			_proxy.RegisterCustomSerialization<DomainObjectRequest>(domainObjectWriter, domainObjectReader);
		}

		public CustomDataDto GetCustomData(CustomDataRequest request)
		{
			return _proxy.Post<CustomDataRequest, CustomDataDto>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/get"));
		}

		public CustomDataCollectionDto GetCustomDataCollection(CustomDataCollectionRequest request)
		{
			// Both getters use read-only URIs; the single read passes "/get" with a leading slash,
			// while the other paths have none.
			return _proxy.Post<CustomDataCollectionRequest, CustomDataCollectionDto>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("get/many"));
		}

		/// <summary>
		/// Creation answers with an ObjectIdResponse rather than the ObjectOperationResponse that
		/// update and delete return.
		/// </summary>
		public ObjectIdResponse CreateCustomData(CustomDataDto customDataDto)
		{
			return _proxy.Post<CustomDataDto, ObjectIdResponse>(customDataDto, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("create"));
		}

		public ObjectOperationResponse UpdateCustomData(CustomDataDto customDataToUpdate)
		{
			return _proxy.Post<CustomDataDto, ObjectOperationResponse>(customDataToUpdate, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("update"));
		}

		public ObjectOperationResponse MassUpdateCustomData(CustomDataCollectionDto customDataCollection)
		{
			// Every item in this collection shares the one custom-data type and domain-object type
			// carried on the collection itself.
			return _proxy.Post<CustomDataCollectionDto, ObjectOperationResponse>(customDataCollection, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("update/many"));
		}

		public ObjectOperationResponse MassUpdateDifferentCustomData(DifferentCustomDataCollectionDto customDataCollection)
		{
			// Unlike update/many, each item here is a full CustomDataDto carrying its own
			// custom-data type, object type and id, so one call can mix types.
			return _proxy.Post<DifferentCustomDataCollectionDto, ObjectOperationResponse>(customDataCollection, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("update/many2"));
		}

		public ObjectOperationResponse DeleteCustomData(CustomDataRequest request)
		{
			// Delete reuses the read request shape: one custom-data type for one object id of one
			// domain-object type.
			return _proxy.Post<CustomDataRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("delete"));
		}
	}
}
