/*
 * Implements IGeozonesRepository over HTTP through one ScoutHttpProxy bound to the geofence
 * service base URI, which encodes and decodes bodies with the custom readers and writers
 * registered in the constructor. Queries use read-only method URIs: GET when they take no input,
 * POST when they carry a request object. Saving changes (PUT) and scope assignment (POST) use
 * write-only method URIs. Each request and response type used by the working calls below has a
 * registration in the constructor, so all serializers are in place before any call.
 */
using System;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.GeoZones.Changes;
using Scout.Plugins.Core.GeoZones.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Scopes.Serialization;

namespace Scout.Plugins.Core.GeoZones
{
    public class HttpGeozonesRepository : IGeozonesRepository
    {
        /// <summary>
        /// Single proxy shared by every call; it is set once in the constructor and never replaced.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        public HttpGeozonesRepository(ScoutHttpConnection connection)
        {
            // Binds the proxy to the geofence service base URI, so every call in this class
            // targets that service.
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.GeofenceBase), false);
            // The same writer and reader instances are handed to every geozone registration;
            // GeoZonesReader implements ICustomReader for each of these types.
            var geoZonesWriter = new GeoZonesWriter();
            var geoZonesReader = new GeoZonesReader();
            var scopesWriter = new ScopesWriter();
            var scopesReader = new ScopesReader();
            _proxy.RegisterCustomSerialization<GeozoneGroupCollection>(geoZonesWriter, geoZonesReader);
            _proxy.RegisterCustomSerialization<GeozoneCollection>(geoZonesWriter, geoZonesReader);
            _proxy.RegisterCustomSerialization<GeozonesChangesRequest>(geoZonesWriter, geoZonesReader);
            _proxy.RegisterCustomSerialization<GeozonesChangesResponse>(geoZonesWriter, geoZonesReader);
            _proxy.RegisterCustomSerialization<GeozonesRequest>(geoZonesWriter, geoZonesReader);
            _proxy.RegisterCustomSerialization<GeofenceDtoDictionary>(geoZonesWriter, geoZonesReader);
            // Scope types go through the scopes serializer pair, although they travel through the
            // same proxy.
            _proxy.RegisterCustomSerialization<AssignedScopesResponse>(scopesWriter, scopesReader);
            _proxy.RegisterCustomSerialization<GeozonesVisibleCountResponse>(geoZonesWriter, geoZonesReader);
            _proxy.RegisterCustomSerialization<ObjectScopesAssignment>(scopesWriter, scopesReader);
            _proxy.RegisterCustomSerialization<GetGroupGeozonesRequest>(geoZonesWriter, geoZonesReader);
            // ObjectIdRequest, ObjectIdsRequest, ObjectChunkRequest and the operation responses
            // are encoded by their own serializer pair, which the scope, position, group and
            // assignment calls below share.
            var objectOperationsWriter = new ObjectOperationsWriter();
            var objectOperationsReader = new ObjectOperationsReader();
            _proxy.RegisterCustomSerialization<ObjectIdRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdsRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectChunkRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(objectOperationsWriter, objectOperationsReader);
        }

        #region IGeozonesRepository

        /// <summary>
        /// Parameterless query: GET with no body, and only the response is decoded through the
        /// registered reader.
        /// </summary>
        public GeozoneGroupCollection GetGeozoneGroups()
        {
            return _proxy.Get<GeozoneGroupCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("groups"));
        }

        /// <summary>
        /// GetScopeGeozoneGroups and GetPositionGeozoneGroups differ only in endpoint: both POST an
        /// ObjectIdRequest and read back a GeozoneGroupCollection.
        /// </summary>
        public GeozoneGroupCollection GetScopeGeozoneGroups(ObjectIdRequest scopeId)
        {
            return _proxy.Post<ObjectIdRequest, GeozoneGroupCollection>(
                scopeId,
                ScoutHttpUriHelper.CreateReadOnlyMethodUri("/scopegroups/get"));
        }

        public GeozoneGroupCollection GetPositionGeozoneGroups(ObjectIdRequest positionId)
        {
            return _proxy.Post<ObjectIdRequest, GeozoneGroupCollection>(
                positionId,
                ScoutHttpUriHelper.CreateReadOnlyMethodUri("/positiongroups"));
        }

        /// <summary>
        /// The reply is decoded by the scopes reader registered for AssignedScopesResponse, not by
        /// GeoZonesReader.
        /// </summary>
        public AssignedScopesResponse GetAssignedScopes(ObjectIdRequest groupId)
        {
            return _proxy.Post<ObjectIdRequest, AssignedScopesResponse>(
                groupId, 
                ScoutHttpUriHelper.CreateReadOnlyMethodUri("/assignment/getassigned"));
        }

		public GeozonesVisibleCountResponse GetVisibleGeozonesCount()
		{
			return _proxy.Get<GeozonesVisibleCountResponse>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("visible/count"));
		}

		public GeozoneCollection GetVisibleGeozones(ObjectChunkRequest request)
		{
			return _proxy.Post<ObjectChunkRequest, GeozoneCollection>(request,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("visible"));
		}

		public GeozoneCollection GetGroupGeozones(GetGroupGeozonesRequest request)
		{
			return _proxy.Post<GetGroupGeozonesRequest, GeozoneCollection>(request,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("/groupzones/get"));
		}

		/// <summary>
		/// Fetches zones for several groups in one call; the reply is the versioned dictionary
		/// keyed by group id that GeoZonesReader decodes.
		/// </summary>
		public GeofenceDtoDictionary GetMassGroupGeofences(ObjectIdsRequest request)
		{
			return _proxy.Post<ObjectIdsRequest, GeofenceDtoDictionary>(request, 
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("/geofences/massgroup"));
		}

		public GeozoneCollection GetGeozones(GeozonesRequest request)
        {
            return _proxy.Post<GeozonesRequest, GeozoneCollection>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("zones"));
        }

        public GeofencePreviewCollection GetGeofencesPreviews(GeozonesRequest request)
        {
            // Every call throws NotSupportedException without contacting the server, so previews
            // cannot be obtained through this repository.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sends the whole change batch in a single PUT; the reply carries the ids the server gave
        /// to the added groups and zones.
        /// </summary>
        public GeozonesChangesResponse SaveGeozonesChanges(GeozonesChangesRequest request)
        {
            return _proxy.Put<GeozonesChangesRequest, GeozonesChangesResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("changes"));
        }

        public ObjectOperationResponse AssignScopes(ObjectScopesAssignment request)
        {
            // Assignment changes data, so it uses a write-only URI even though it is sent by POST
            // rather than PUT.
            return _proxy.Post<ObjectScopesAssignment, ObjectOperationResponse>(request, 
                ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/assignment/assigned"));
        }
        #endregion
    }
}
