/*
 * Serializes geozone and geofence data transfer objects into a SerializationStream for the custom
 * serializer. Each public Write overload hands a private writer to the stream's
 * WriteNullableClass, so the null case of the top-level object is left to the stream and the
 * private writer gets the object itself. Collection writers pass each element to WriteGroup,
 * WriteZone or an inline id writer, so those two methods define a layout shared by several
 * messages. Fields go out in a fixed sequence with no names, so any reader must consume them in
 * the same order. Only the geofence dictionary is written with a version byte.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.GeoZones.Changes;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.GeoZones.Serialization
{
    public class GeoZonesWriter :
        ICustomWriter<GeozoneCollection>,
        ICustomWriter<GeozoneGroupCollection>,
        ICustomWriter<GeozonesChangesRequest>,
        ICustomWriter<GeozonesChangesResponse>,
        ICustomWriter<GeozonesRequest>,
        ICustomWriter<GeozonesVisibleCountResponse>,
        ICustomWriter<GetGroupGeozonesRequest>,
        ICustomWriter<GeofenceDtoDictionary>,
        ICustomWriter<GeofencePreviewCollection>
    {
        /// <summary>
        /// Version byte written only in front of a GeofenceDtoDictionary payload; changing it
        /// changes what that message carries before its data.
        /// </summary>
        public const byte Version = 1;

        public void Write(SerializationStream stream, GeozoneGroupCollection data) => stream.WriteNullableClass(data, WriteGroupCollection);
        public void Write(SerializationStream stream, GeozoneCollection data) => stream.WriteNullableClass(data, WriteZoneCollection);

        public void Write(SerializationStream stream, GeozonesChangesRequest data) => stream.WriteNullableClass(data, WriteChangesRequest);

        public void Write(SerializationStream stream, GeozonesChangesResponse data) => stream.WriteNullableClass(data, WriteChangesResponse);

        public void Write(SerializationStream stream, GeozonesRequest data) => stream.WriteNullableClass(data, WriteGeozonesRequest);

        public void Write(SerializationStream stream, AssignedScopesResponse data) => stream.WriteNullableClass(data, WriteGeozonesAssignedScopesResponse);

        public void Write(SerializationStream stream, GeozonesVisibleCountResponse data) => stream.WriteNullableClass(data, WriteGeozonesVisibleCountResponse);

        public void Write(SerializationStream stream, GetGroupGeozonesRequest data) => stream.WriteNullableClass(data, WriteGetGroupGeozonesRequest);


        /// <summary>
        /// Writes the add-groups flag first, then the groups array; a null Groups is sent as an
        /// empty array rather than a null one.
        /// </summary>
        private static void WriteGroupCollection(SerializationStream stream, GeozoneGroupCollection collection)
        {
            stream.Write(collection.CanAddGroups);
            stream.WriteArray(collection.Groups ?? new GeozoneGroupDto[0], WriteGroup);
        }

        /// <summary>
        /// Layout of one group, reused by the group collection and by the updated groups of a
        /// changes request; the role enum goes out as a single byte.
        /// </summary>
        private static void WriteGroup(SerializationStream stream, GeozoneGroupDto group)
        {
            stream.Write(group.Id);
            stream.Write(group.CompanyId);
            stream.Write(group.Name);
            stream.Write(group.Description);
            stream.Write(group.Color);
            stream.Write(group.GeozoneCount);
            stream.Write((byte) group.Role);
        }

        private static void WriteZoneCollection(SerializationStream stream, GeozoneCollection collection) => stream.WriteArray(collection.Geozones ?? new GeozoneDto[0], WriteZone);

        /// <summary>
        /// Layout of one zone, shared by zone collections, change requests, group-create requests
        /// and the geofence dictionary, so changing it changes all of them.
        /// </summary>
        private static void WriteZone(SerializationStream stream, GeozoneDto geoZone)
        {
            stream.Write(geoZone.Id);
            stream.Write(geoZone.GroupId);
            stream.Write((byte) geoZone.Type);
            stream.Write(geoZone.Name);
            // A Poi zone has no field of its own for the address: it travels packed into the
            // description by GeozoneDescriptionHelper. Other types send the description alone and
            // leave Address out.
            var description = geoZone.Type == GeozoneType.Poi
                ? GeozoneDescriptionHelper.PackCommentAndAddress(geoZone.Description, geoZone.Address)
                : geoZone.Description;
            stream.Write(description);
            stream.Write(geoZone.IsVisible);
            stream.Write(geoZone.UseInGeocoding);
            stream.Write(geoZone.Color);
            // Outer area and thickness are optional and go through WriteNullable, while a null
            // Locations is written as an empty array.
            stream.WriteNullable(geoZone.OuterArea, o => stream.Write(o));
            stream.WriteArray(geoZone.Locations ?? new Location[0], o => stream.Write(o));
            stream.WriteNullable(geoZone.Thickness, o => stream.Write(o));
        }

        /// <summary>
        /// Writes groups first (added, updated, deleted ids), then zones in the same order; unlike
        /// the collection writers, these arrays are passed on without an empty-array fallback.
        /// </summary>
        private static void WriteChangesRequest(SerializationStream stream, GeozonesChangesRequest request)
        {
            stream.WriteArray(request.AddedGroups, WriteGroupCreateRequest);
            stream.WriteArray(request.UpdatedGroups, WriteGroup);
            stream.WriteArray(request.DeletedGroupsIds, id => stream.Write(id));

            stream.WriteArray(request.AddedZones, WriteZone);
            stream.WriteArray(request.UpdatedZones, WriteZone);
            stream.WriteArray(request.DeletedZonesIds, id => stream.Write(id));
        }

        private static void WriteChangesResponse(SerializationStream stream, GeozonesChangesResponse response)
        {
            stream.WriteArray(response.AddedGroupsInfo, WriteGroupCreateResponse);
            stream.WriteArray(response.AddedZonesIds, id => stream.Write(id));
        }

        /// <summary>
        /// An added group is written as the group itself followed by the zones created with it.
        /// </summary>
        private static void WriteGroupCreateRequest(
            SerializationStream stream,
            GeozonesGroupCreateRequest request)
        {
            WriteGroup(stream, request.Group);
            stream.WriteArray(request.Zones, WriteZone);
        }

        /// <summary>
        /// Pairs the id given to a new group with the ids of its new zones.
        /// </summary>
        private static void WriteGroupCreateResponse(
            SerializationStream stream,
            GeozonesGroupCreateResponse response)
        {
            stream.Write(response.GroupId);
            stream.WriteArray(response.ZonesIds, id => stream.Write(id));
        }

        private static void WriteGeozonesRequest(SerializationStream stream, GeozonesRequest data)
        {
            stream.WriteArray(data.GeozonesIds, id => stream.Write(id));
        }

        private static void WriteGeozonesAssignedScopesResponse(SerializationStream stream, AssignedScopesResponse data)
        {
            stream.WriteArray(data.AssignedScopes, id => stream.Write(id));
        }

        private static void WriteGeozonesVisibleCountResponse(SerializationStream stream, GeozonesVisibleCountResponse data)
        {
            stream.Write(data.Count);
        }

        private static void WriteGetGroupGeozonesRequest(SerializationStream stream, GetGroupGeozonesRequest data)
        {
            stream.Write(data.GroupId);
            stream.Write(data.IsOnlyInvisible);
        }

        /// <summary>
        /// Unlike the other overloads, this one writes the Version byte along with the null marker,
        /// through WriteNullableClassWithVersion.
        /// </summary>
        public void Write(SerializationStream stream, GeofenceDtoDictionary data) => stream.WriteNullableClassWithVersion(data, Version, WriteGeofenceDictionaryDto);

        private static void WriteGeofenceDictionaryDto(SerializationStream stream, GeofenceDtoDictionary data)
        {
            stream.WriteArray(data.GeofenceByGroups, WriteGeofenceByGroup);
        }

        /// <summary>
        /// Each dictionary entry is the group id key followed by its zone array, which may itself
        /// be null because it goes through WriteNullableArray.
        /// </summary>
        private static void WriteGeofenceByGroup(SerializationStream stream, System.Collections.Generic.KeyValuePair<int, GeozoneDto[]> data)
        {
            stream.Write(data.Key);
            stream.WriteNullableArray(data.Value, WriteZone);
        }

        public void Write(SerializationStream stream, GeofencePreviewCollection data) => stream.WriteNullableClass(data, WriteGeofencePreviewCollection);

        /// <summary>
        /// The preview list is written as a nullable collection, and each preview carries only its
        /// id and name.
        /// </summary>
        private void WriteGeofencePreviewCollection(SerializationStream stream, GeofencePreviewCollection data)
        {
            stream.WriteNullableCollection(data.Geofences, WriteGeofencePreview);
        }

        private static void WriteGeofencePreview(SerializationStream stream, GeofencePreviewDto data)
        {
            stream.Write(data.GeofenceId);
            stream.Write(data.Name);
        }
    }
}
