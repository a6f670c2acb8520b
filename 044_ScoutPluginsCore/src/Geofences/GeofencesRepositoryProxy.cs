/*
 * Implements the geofence repository by relaying each call as a message through an ICommunicator.
 * Each method with an argument serializes it to a Base64 string with CustomSerializer, sends it
 * under the fixed handler name with an operation name equal to the method name, and deserializes
 * the Base64 reply into the response type. Geofence types go through the geofence reader and
 * writer, and generic object-operation types go through the object-operations pair. The reader and
 * writer instances are created once per proxy and reused by every call.
 */
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Geofences.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using System;

namespace Scout.Plugins.Core.Geofences
{
    public class GeofencesRepositoryProxy : IGeofencesRepository
    {
        /// <summary>
        /// Every Send call uses this handler name, so the receiving side must dispatch on it
        /// together with the per-method operation string.
        /// </summary>
        private const string Handler = "GeofencesRepository";

        /// <summary>
        /// Set only in the constructor and used for every request, so it is never null after
        /// construction.
        /// </summary>
        private readonly ICommunicator _communicator;

        /// <summary>
        /// The geofence reader decodes geofence collections and group collections, and the geofence
        /// writer encodes all geofence request types.
        /// </summary>
        private readonly GeofenceReader _geofenceReader = new GeofenceReader();
        private readonly GeofenceWriter _geofenceWriter = new GeofenceWriter();
        /// <summary>
        /// The object-operations pair handles the shared response types (count, id, ids, operation
        /// result) and the ObjectIdRequest payload.
        /// </summary>
        private readonly ObjectOperationsReader _objectOperationsReader = new ObjectOperationsReader();
        private readonly ObjectOperationsWriter _objectOperationsWriter = new ObjectOperationsWriter();

        public GeofencesRepositoryProxy(ICommunicator communicator)
        {
            // Rejecting null here means the methods below never need their own null check on the
            // communicator.
            if (communicator == null)
            {
                throw new ArgumentNullException("communicator");
            }

            _communicator = communicator;
        }

        #region IGeofencesRepository Members

        public GeofenceDtoCollection GetPageGeofences(GetPageGeofencesRequest request)
        {
            // The request is encoded with the geofence writer, but the reply is a geofence
            // collection read back with the geofence reader.
            string requestMessage = CustomSerializer.Instance.SerializeBase64(_geofenceWriter, request);
            string responseMessage = _communicator.Send(Handler, "GetPageGeofences", requestMessage);
            GeofenceDtoCollection response = CustomSerializer.Instance.DeserializeBase64<GeofenceDtoCollection>(_geofenceReader, responseMessage);
            return response;
        }

        public ObjectCountResponse GetGeofencesCount(GetGeofencesCountRequest request)
        {
            // The request and the reply use different serializer pairs: the count request is a
            // geofence type, while ObjectCountResponse is decoded by the object-operations reader.
            string requestMessage = CustomSerializer.Instance.SerializeBase64(_geofenceWriter, request);
            string responseMessage = _communicator.Send(Handler, "GetGeofencesCount", requestMessage);
            ObjectCountResponse response = CustomSerializer.Instance.DeserializeBase64<ObjectCountResponse>(_objectOperationsReader, responseMessage);
            return response;
        }

        public GeofenceGroupDtoCollection GetGeofenceGroups()
        {
            // Parameterless operations send a null message body, so only the operation name
            // identifies what is asked.
            string responseMessage = _communicator.Send(Handler, "GetGeofenceGroups", null);
            GeofenceGroupDtoCollection response = CustomSerializer.Instance.DeserializeBase64<GeofenceGroupDtoCollection>(_geofenceReader, responseMessage);
            return response;
        }

        public GeofenceDtoCollection GetAllVisibleGeofences()
        {
            string responseMessage = _communicator.Send(Handler, "GetAllVisibleGeofences", null);
            GeofenceDtoCollection response = CustomSerializer.Instance.DeserializeBase64<GeofenceDtoCollection>(_geofenceReader, responseMessage);
            return response;
        }

        public ObjectOperationResponse SaveGeofencePageChanges(SaveGeofencePageChangesRequest request)
        {
            string requestMessage = CustomSerializer.Instance.SerializeBase64(_geofenceWriter, request);
            string responseMessage = _communicator.Send(Handler, "SaveGeofencePageChanges", requestMessage);
            ObjectOperationResponse response = CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectOperationsReader, responseMessage);
            return response;
        }

        public ObjectIdsResponse AddGeofences(GeofenceDtoCollection addedGeofences)
        {
            // The added geofences go out as a whole collection in one message, and the reply
            // carries the assigned ids as an ObjectIdsResponse.
            string requestMessage = CustomSerializer.Instance.SerializeBase64(_geofenceWriter, addedGeofences);
            string responseMessage = _communicator.Send(Handler, "AddGeofences", requestMessage);
            ObjectIdsResponse response = CustomSerializer.Instance.DeserializeBase64<ObjectIdsResponse>(_objectOperationsReader, responseMessage);
            return response;
        }

        public ObjectOperationResponse MoveGeofenceToGroup(MoveGeofenceToGroupRequest request)
        {
            string requestMessage = CustomSerializer.Instance.SerializeBase64(_geofenceWriter, request);
            string responseMessage = _communicator.Send(Handler, "MoveGeofenceToGroup", requestMessage);
            ObjectOperationResponse response = CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectOperationsReader, responseMessage);
            return response;
        }

        public ObjectIdResponse AddGeofenceGroup(GeofenceGroupDto addedGroup)
        {
            string requestMessage = CustomSerializer.Instance.SerializeBase64(_geofenceWriter, addedGroup);
            string responseMessage = _communicator.Send(Handler, "AddGeofenceGroup", requestMessage);
            ObjectIdResponse response = CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectOperationsReader, responseMessage);
            return response;
        }

        public ObjectOperationResponse RemoveGeofenceGroup(ObjectIdRequest removedGroupId)
        {
            // The only call encoded with the object-operations writer, because its payload is the
            // generic ObjectIdRequest rather than a geofence type.
            string requestMessage = CustomSerializer.Instance.SerializeBase64(_objectOperationsWriter, removedGroupId);
            string responseMessage = _communicator.Send(Handler, "RemoveGeofenceGroup", requestMessage);
            ObjectOperationResponse response = CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectOperationsReader, responseMessage);
            return response;
        }

        public ObjectOperationResponse UpdateGeofenceGroup(UpdateGeofenceGroupRequest request)
        {
            // The update request carries the group and three flags that say whether color,
            // visibility and geocoding use spread to the group's geofences; all of it goes in one
            // message.
            string requestMessage = CustomSerializer.Instance.SerializeBase64(_geofenceWriter, request);
            string responseMessage = _communicator.Send(Handler, "UpdateGeofenceGroup", requestMessage);
            ObjectOperationResponse response = CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectOperationsReader, responseMessage);
            return response;
        }

        #endregion
    }
}
