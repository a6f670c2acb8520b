/*
 * Sends custom data calls to a remote handler through an injected communicator and returns the
 * decoded replies. Every method takes the same three steps. It serializes the argument to Base64
 * with the custom data writer, then sends it under the handler name together with a method name
 * string. It then deserializes the Base64 reply with a reader chosen by the reply type. The two
 * read calls decode their replies with the custom data reader. Create, update and delete calls
 * decode an id or an operation result with the object operations reader. All calls on one
 * repository share the same reader and writer instances.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.DomainObjectCustomData.Serialization;
using Scout.Plugins.Core.DomainObjects.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.DomainObjectCustomData
{
    public class CommunicatorCustomDataRepository : ICustomDataRepository, IRepository
    {
        /// <summary>
        /// Passed as the first argument of every Send call, ahead of the method name string.
        /// </summary>
        private const string Handler = "CustomDataRepository";
        private readonly ICommunicator _communicator;

        /// <summary>
        /// A null communicator is rejected at construction, so later calls never call Send on a
        /// null reference.
        /// </summary>
        public CommunicatorCustomDataRepository(ICommunicator communicator)
        {
            if (communicator == null)
                throw new ArgumentNullException(nameof(communicator));

            _communicator = communicator;
        }

        public CustomDataDto GetCustomData(CustomDataRequest request)
        {
            // The type argument names the shape being written. One writer instance serializes
            // every request type in this class.
            var requestData = CustomSerializer.Instance.SerializeBase64<CustomDataRequest>(_customDataWriter, request);
            var responseData = _communicator.Send(Handler, "GetCustomData", requestData);
            return CustomSerializer.Instance.DeserializeBase64<CustomDataDto>(_customDataReader, responseData);
        }

        public CustomDataCollectionDto GetCustomDataCollection(CustomDataCollectionRequest request)
        {
            var requestData = CustomSerializer.Instance.SerializeBase64<CustomDataCollectionRequest>(_customDataWriter, request);
            var responseData = _communicator.Send(Handler, "GetCustomDataCollection", requestData);
            return CustomSerializer.Instance.DeserializeBase64<CustomDataCollectionDto>(_customDataReader, responseData);
        }

        public ObjectIdResponse CreateCustomData(CustomDataDto customDataDto)
        {
            var requestData = CustomSerializer.Instance.SerializeBase64<CustomDataDto>(_customDataWriter, customDataDto);
            var responseData = _communicator.Send(Handler, "CreateCustomData", requestData);
            // The reply to a creation carries an object id, so it is decoded with the object
            // operations reader rather than the custom data reader.
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReaer, responseData);
        }

        public ObjectOperationResponse MassUpdateCustomData(CustomDataCollectionDto customDataCollection)
        {
            var requestData = CustomSerializer.Instance.SerializeBase64<CustomDataCollectionDto>(_customDataWriter, customDataCollection);
            var responseData = _communicator.Send(Handler, "MassUpdateCustomData", requestData);

            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReaer, responseData);
        }

        /// <summary>
        /// In MassUpdateCustomData one collection shares a single data type and object type. Here
        /// each element is a full CustomDataDto with its own pair of types and its own object id,
        /// so one call can carry several kinds of custom data.
        /// </summary>
        public ObjectOperationResponse MassUpdateDifferentCustomData(DifferentCustomDataCollectionDto customDataCollection)
        {
            var requestData = CustomSerializer.Instance.SerializeBase64<DifferentCustomDataCollectionDto>(_customDataWriter, customDataCollection);
            var responseData = _communicator.Send(Handler, "MassUpdateDifferentCustomData", requestData);

            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReaer, responseData);
        }

        public ObjectOperationResponse UpdateCustomData(CustomDataDto customDataToUpdate)
        {
            var requestData = CustomSerializer.Instance.SerializeBase64<CustomDataDto>(_customDataWriter, customDataToUpdate);
            var responseData = _communicator.Send(Handler, "UpdateCustomData", requestData);

            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReaer, responseData);
        }

        /// <summary>
        /// Takes the same request shape as GetCustomData but returns only an operation result.
        /// </summary>
        public ObjectOperationResponse DeleteCustomData(CustomDataRequest request)
        {
            var requestData = CustomSerializer.Instance.SerializeBase64<CustomDataRequest>(_customDataWriter, request);
            var responseData = _communicator.Send(Handler, "DeleteCustomData", requestData);

            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReaer, responseData);
        }

        private readonly CustomDataDtoReader _customDataReader = new CustomDataDtoReader();
        private readonly CustomDataDtoWriter _customDataWriter = new CustomDataDtoWriter();
        private readonly ObjectOperationsReader _objectRequestReaer = new ObjectOperationsReader();
        private readonly DomainObjectWriter _domainObjectWriter = new DomainObjectWriter();
    }
}
