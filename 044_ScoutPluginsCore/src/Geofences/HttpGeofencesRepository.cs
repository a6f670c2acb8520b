/*
 * Implements the geofence repository over HTTP by sending each call through a ScoutHttpProxy
 * rooted at the geofences base service URI. The constructor registers a custom reader and writer
 * for every request and response type the methods exchange, so the proxy encodes them with the
 * project's serializers. Queries use read-only method URIs and changes use write-only ones.
 * Parameterless queries are sent as GET, and every call that carries a payload is sent as POST.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Geofences.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.Geofences
{
    public class HttpGeofencesRepository : IGeofencesRepository
    {
        /// <summary>
        /// Built once in the constructor with all serializers registered, then shared by every
        /// method.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        public HttpGeofencesRepository(ScoutHttpConnection connection)
        {
            // The base URI is the same for all calls; each method adds only a relative path such
            // as "page/get".
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.GeofencesBase), false);
            var geofenceWriter = new GeofenceWriter();
            var geofenceReader = new GeofenceReader();
            // One geofence writer and reader instance is shared across all geofence DTO and
            // request registrations, including GeofenceDto, which no method below sends directly.
            _proxy.RegisterCustomSerialization<GeofenceDto>(geofenceWriter, geofenceReader);
            _proxy.RegisterCustomSerialization<GeofenceDtoCollection>(geofenceWriter, geofenceReader);
            _proxy.RegisterCustomSerialization<GeofenceGroupDto>(geofenceWriter, geofenceReader);
            _proxy.RegisterCustomSerialization<GeofenceGroupDtoCollection>(geofenceWriter, geofenceReader);
            _proxy.RegisterCustomSerialization<GetPageGeofencesRequest>(geofenceWriter, geofenceReader);
            _proxy.RegisterCustomSerialization<GetGeofencesCountRequest>(geofenceWriter, geofenceReader);
            _proxy.RegisterCustomSerialization<SaveGeofencePageChangesRequest>(geofenceWriter, geofenceReader);
            _proxy.RegisterCustomSerialization<UpdateGeofenceGroupRequest>(geofenceWriter, geofenceReader);
            _proxy.RegisterCustomSerialization<MoveGeofenceToGroupRequest>(geofenceWriter, geofenceReader);

            // Generic result types and ObjectIdRequest are registered with the object-operations
            // pair, matching how the relay proxy encodes the same types.
            var objectOperationsWriter = new ObjectOperationsWriter();
            var objectOperationsReader = new ObjectOperationsReader();
            _proxy.RegisterCustomSerialization<ObjectCountResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdsResponse>(objectOperationsWriter, objectOperationsReader);
        }

        #region IGeofencesRepository Members

        public GeofenceDtoCollection GetPageGeofences(GetPageGeofencesRequest request)
        {
            // Fetching a page is a read, yet it uses POST so the filter, group and paging fields
            // travel in the body.
            return _proxy.Post<GetPageGeofencesRequest, GeofenceDtoCollection>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("page/get"));
        }

        public ObjectCountResponse GetGeofencesCount(GetGeofencesCountRequest request)
        {
            return _proxy.Post<GetGeofencesCountRequest, ObjectCountResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("page/count"));
        }

        public GeofenceGroupDtoCollection GetGeofenceGroups()
        {
            // No input is needed, so this is a GET and returns the whole group collection with the
            // CanAddGroups flag.
            return _proxy.Get<GeofenceGroupDtoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("group/get"));
        }

        public GeofenceDtoCollection GetAllVisibleGeofences()
        {
            return _proxy.Get<GeofenceDtoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("visible/get"));
        }

        public ObjectOperationResponse SaveGeofencePageChanges(SaveGeofencePageChangesRequest request)
        {
            // Change-saving and the other mutating calls below target write-only method URIs,
            // unlike the queries above.
            return _proxy.Post<SaveGeofencePageChangesRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("geofences/changes"));
        }

        public ObjectIdsResponse AddGeofences(GeofenceDtoCollection addedGeofences)
        {
            return _proxy.Post<GeofenceDtoCollection, ObjectIdsResponse>(addedGeofences, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("geofences/add"));
        }

        public ObjectOperationResponse MoveGeofenceToGroup(MoveGeofenceToGroupRequest request)
        {
            return _proxy.Post<MoveGeofenceToGroupRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("geofence/move"));
        }

        public ObjectIdResponse AddGeofenceGroup(GeofenceGroupDto addedGroup)
        {
            // A single group is posted and the reply is an ObjectIdResponse holding the id
            // assigned to it.
            return _proxy.Post<GeofenceGroupDto, ObjectIdResponse>(addedGroup, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("group/add"));
        }

        public ObjectOperationResponse RemoveGeofenceGroup(ObjectIdRequest removedGroupId)
        {
            // Removal is sent as a POST with the group id wrapped in an ObjectIdRequest, not as a
            // DELETE.
            return _proxy.Post<ObjectIdRequest, ObjectOperationResponse>(removedGroupId, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("group/remove"));
        }

        public ObjectOperationResponse UpdateGeofenceGroup(UpdateGeofenceGroupRequest request)
        {
            return _proxy.Post<UpdateGeofenceGroupRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("group/update"));
        }

        #endregion
    }
}
