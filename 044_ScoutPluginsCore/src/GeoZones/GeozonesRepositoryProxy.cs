/*
 * Implements IGeozonesRepository as a client-side proxy: each call is forwarded through an
 * ICommunicator to the remote handler named by Handler, with a method-name string that picks the
 * operation. Methods that take an argument serialize it to a Base64 string using a writer that
 * fits its type, send it, and deserialize the Base64 reply into the return type using the matching
 * reader. Methods with no argument send null as the parameters. The reader and writer instances
 * are created once per proxy and shared by every call. GetGroupGeozonesRequest is the argument
 * object for the group-geozones call.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.GeoZones.Changes;
using Scout.Plugins.Core.GeoZones.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Scopes.Serialization;

namespace Scout.Plugins.Core.GeoZones
{
#pragma warning disable 1591
    /// <summary>
    /// Argument for GetGroupGeozones, written by the geozones writer rather than the
    /// object-operations writer. IsOnlyInvisible is sent to the remote side exactly as set here.
    /// </summary>
    public class GetGroupGeozonesRequest
    {
        public GetGroupGeozonesRequest(int groupId, bool isOnlyInvisible)
        {
            GroupId = groupId;
            IsOnlyInvisible = isOnlyInvisible;
        }
        
        /// <summary>
        /// Leaves GroupId at 0 and IsOnlyInvisible at false, so an instance can be built empty and
        /// filled later through the public setters.
        /// </summary>
        public GetGroupGeozonesRequest()
        {
        }

        public int GroupId { get; set; }

        public bool IsOnlyInvisible { get; set; }
    }

    public class GeozonesRepositoryProxy : IGeozonesRepository
    {
        /// <summary>
        /// Sent with every call. Together with the method-name string it selects the remote
        /// operation, so both names must match what the receiving side expects.
        /// </summary>
        private const string Handler = "GeozonesRepository";
        private readonly ICommunicator _communicator;

        /// <summary>
        /// Each method pairs the writer that can encode its argument type with the reader that can
        /// decode its result type. A mismatched pairing would not fit the types being serialized.
        /// </summary>
        private readonly GeoZonesWriter _geoZonesWriter = new GeoZonesWriter();
        private readonly GeoZonesReader _geoZonesReader = new GeoZonesReader();
        private readonly ScopesWriter _scopesWriter = new ScopesWriter();
        private readonly ScopesReader _scopesReader = new ScopesReader();

        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();
        private readonly ObjectOperationsWriter _objectRequestWriter = new ObjectOperationsWriter();

        public GeozonesRepositoryProxy(ICommunicator communicator)
        {
            // Rejects null at construction, so later calls can use _communicator without checking
            // it.
            if (communicator == null)
                throw new ArgumentNullException("communicator");
            _communicator = communicator;
        }

        public GeozoneGroupCollection GetGeozoneGroups()
        {
            // This operation takes no input, so null is passed as the parameters.
            var daoResult = _communicator.Send(Handler, "GetGeozoneGroups", null);
            var result = CustomSerializer.Instance.DeserializeBase64<GeozoneGroupCollection>(_geoZonesReader, daoResult);
            return result;
        }

        public GeozoneGroupCollection GetScopeGeozoneGroups(ObjectIdRequest scopeId)
        {
            // The scope id is encoded with the object-operations writer because ObjectIdRequest
            // belongs to that serializer family. The reply is still decoded with the geozones
            // reader.
            var parameters = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, scopeId);
            var daoResult = _communicator.Send(Handler, "GetScopeGeozoneGroups", parameters);
            var result = CustomSerializer.Instance.DeserializeBase64<GeozoneGroupCollection>(_geoZonesReader, daoResult);
            return result;
        }

        public GeozoneGroupCollection GetPositionGeozoneGroups(ObjectIdRequest positionId)
        {
            var parameters = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, positionId);
            var daoResult = _communicator.Send(Handler, "GetPositionGeozoneGroups", parameters);
            var result = CustomSerializer.Instance.DeserializeBase64<GeozoneGroupCollection>(_geoZonesReader, daoResult);
            return result;
        }

        public GeozonesVisibleCountResponse GetVisibleGeozonesCount()
        {
            // Also sends null parameters. The count arrives as a GeozonesVisibleCountResponse
            // decoded by the geozones reader.
            var daoResult = _communicator.Send(Handler, "GetVisibleGeozonesCount", null);
            var result = CustomSerializer.Instance.DeserializeBase64<GeozonesVisibleCountResponse>(_geoZonesReader, daoResult);
            return result;
        }

        public GeozoneCollection GetVisibleGeozones(ObjectChunkRequest request)
        {
            // The chunk request is encoded by the object-operations writer. It lets visible
            // geozones be fetched in portions rather than all at once.
            var parameters = CustomSerializer.Instance.SerializeBase64<ObjectChunkRequest>(_objectRequestWriter, request);
            var daoResult = _communicator.Send(Handler, "GetVisibleGeozones", parameters);
            var result = CustomSerializer.Instance.DeserializeBase64<GeozoneCollection>(_geoZonesReader, daoResult);
            return result;
        }

        public GeozoneCollection GetGroupGeozones(GetGroupGeozonesRequest request)
        {
            // Uses _geoZonesWriter, unlike the ObjectIdRequest-based calls, because the argument
            // is a GetGroupGeozonesRequest.
            var parameters = CustomSerializer.Instance.SerializeBase64<GetGroupGeozonesRequest>(_geoZonesWriter, request);
            var daoResult = _communicator.Send(Handler, "GetGroupGeozones", parameters);
            var result = CustomSerializer.Instance.DeserializeBase64<GeozoneCollection>(_geoZonesReader, daoResult);
            return result;
        }

        public GeofenceDtoDictionary GetMassGroupGeofences(ObjectIdsRequest request)
        {
            // Encodes several ids in one ObjectIdsRequest. The geofences for all of them come back
            // in a single GeofenceDtoDictionary.
            var parameters = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectRequestWriter, request);
            var daoResult = _communicator.Send(Handler, "GetMassGroupGeofences", parameters);
            var result = CustomSerializer.Instance.DeserializeBase64<GeofenceDtoDictionary>(_geoZonesReader, daoResult);
            return result;
        }

        public GeozonesChangesResponse SaveGeozonesChanges(GeozonesChangesRequest request)
        {
            // Both the changes request and its response go through the geozones serializers.
            var parameters = CustomSerializer.Instance.SerializeBase64<GeozonesChangesRequest>(_geoZonesWriter, request);
            var daoResult = _communicator.Send(Handler, "SaveGeozonesChanges", parameters);
            var result = CustomSerializer.Instance.DeserializeBase64<GeozonesChangesResponse>(_geoZonesReader, daoResult);
            return result;
        }

        public ObjectOperationResponse AssignScopes(ObjectScopesAssignment request)
        {
            // Mixes serializer families: the scope assignment is encoded by the scopes writer, but
            // the result is decoded by the object-operations reader as an ObjectOperationResponse.
            var parameters = CustomSerializer.Instance.SerializeBase64<ObjectScopesAssignment>(_scopesWriter, request);
            var daoResult = _communicator.Send(Handler, "AssignScopes", parameters);
            var result = CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, daoResult);
            return result;
        }

        public AssignedScopesResponse GetAssignedScopes(ObjectIdRequest groupId)
        {
            // The reverse of AssignScopes: the group id goes through the object-operations writer,
            // and the reply is decoded by the scopes reader.
            var parameters = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, groupId);
            var daoResult = _communicator.Send(Handler, "GetAssignedScopes", parameters);
            var result = CustomSerializer.Instance.DeserializeBase64<AssignedScopesResponse>(_scopesReader, daoResult);
            return result;
        }

        public GeozoneCollection GetGeozones(GeozonesRequest request)
        {
            var parameters = CustomSerializer.Instance.SerializeBase64<GeozonesRequest>(_geoZonesWriter, request);
            var daoResult = _communicator.Send(Handler, "GetGeozones", parameters);
            var result = CustomSerializer.Instance.DeserializeBase64<GeozoneCollection>(_geoZonesReader, daoResult);
            return result;
        }

        public GeofencePreviewCollection GetGeofencesPreviews(GeozonesRequest request)
        {
            // Takes the same GeozonesRequest as GetGeozones. A different method name and result
            // type yield previews instead of full geozones.
            var parameters = CustomSerializer.Instance.SerializeBase64<GeozonesRequest>(_geoZonesWriter, request);
            var daoResult = _communicator.Send(Handler, "GetGeofencesPreviews", parameters);
            var result = CustomSerializer.Instance.DeserializeBase64<GeofencePreviewCollection>(_geoZonesReader, daoResult);
            return result;
        }
    }
}
