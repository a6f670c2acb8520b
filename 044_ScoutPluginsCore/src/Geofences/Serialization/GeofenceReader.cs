/*
 * Turns binary payloads from a DeserializationStream into geofence and geofence-group DTOs and the
 * request objects that carry them. Each explicit ICustomReader<T>.Read passes a versioned callback
 * to ReadNullableClassWithVersion, which hands that callback a version byte. The callback sends
 * version 1 to a V1 reader and returns a default-constructed object for any other version. The V1
 * readers pull fields in a fixed sequence and build the object with an initializer. Composite
 * payloads call the element V1 readers directly, so nested geofences and groups are parsed with
 * the version-1 layout and no version byte of their own is read for them here.
 */
using System;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Geofences.Serialization
{
    /// <summary>
    /// One instance serves nine payload types. Each one is exposed only through an explicit
    /// interface implementation, so callers must reach Read through the matching
    /// ICustomReader&lt;T&gt; reference rather than through the class.
    /// </summary>
    public class GeofenceReader : ICustomReader<GeofenceDto>,
                                  ICustomReader<GeofenceDtoCollection>,
                                  ICustomReader<GeofenceGroupDto>,
                                  ICustomReader<GeofenceGroupDtoCollection>,
                                  ICustomReader<GetPageGeofencesRequest>,
                                  ICustomReader<GetGeofencesCountRequest>,
                                  ICustomReader<SaveGeofencePageChangesRequest>,
                                  ICustomReader<UpdateGeofenceGroupRequest>,
                                  ICustomReader<MoveGeofenceToGroupRequest>
    {
        GeofenceDto ICustomReader<GeofenceDto>.Read(DeserializationStream stream)
        {
            // The stream reads the version byte and then calls back with it. All eight other Read
            // methods follow this same pattern, each with its own callback.
            return stream.ReadNullableClassWithVersion(ReadGeofenceDtoWithVersion);
        }

        private GeofenceDto ReadGeofenceDtoWithVersion(DeserializationStream stream, byte version)
        {
            // Only version 1 has a layout. For version 2 or later, this method reads nothing
            // further from the stream and returns an empty GeofenceDto with default property
            // values.
            if (version == 1) return ReadGeofenceDtoV1(stream);
            
            return new GeofenceDto();
        }

        GeofenceDtoCollection ICustomReader<GeofenceDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadGeofenceDtoCollectionWithVersion);
        }

        private GeofenceDtoCollection ReadGeofenceDtoCollectionWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1) return ReadGeofenceDtoCollectionV1(stream);

            return new GeofenceDtoCollection();
        }

        GeofenceGroupDto ICustomReader<GeofenceGroupDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadGeofenceGroupDtoWithVersion);
        }

        private GeofenceGroupDto ReadGeofenceGroupDtoWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1) return ReadGeofenceGroupDtoV1(stream);

            return new GeofenceGroupDto();
        }

        GeofenceGroupDtoCollection ICustomReader<GeofenceGroupDtoCollection>.Read(DeserializationStream stream)
        {
            // Same dispatch as the other readers. The callback and V1 method names are used
            // exactly as declared below, and renaming one means updating its reference here.
            return stream.ReadNullableClassWithVersion(ReadGeofenсeGroupDtoCollectionWithVersion);
        }

        private GeofenceGroupDtoCollection ReadGeofenсeGroupDtoCollectionWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1) return ReadGeofenсeGroupDtoCollectionV1(stream);

            return new GeofenceGroupDtoCollection();
        }

        GetGeofencesCountRequest ICustomReader<GetGeofencesCountRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadGetGeofencesCountRequestWithVersion);
        }

        private GetGeofencesCountRequest ReadGetGeofencesCountRequestWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1) return ReadGetGeofencesCountRequestV1(stream);

            return new GetGeofencesCountRequest();
        }

        GetPageGeofencesRequest ICustomReader<GetPageGeofencesRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadGetPageGeofencesRequestWithVersion);
        }

        private GetPageGeofencesRequest ReadGetPageGeofencesRequestWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1) return ReadGetPageGeofencesRequestV1(stream);

            return new GetPageGeofencesRequest();
        }

        SaveGeofencePageChangesRequest ICustomReader<SaveGeofencePageChangesRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadGeofenceChangesRequestWithVersion);
        }

        private SaveGeofencePageChangesRequest ReadGeofenceChangesRequestWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1) return ReadGeofenceChangesRequestV1(stream);

            return new SaveGeofencePageChangesRequest();
        }

        UpdateGeofenceGroupRequest ICustomReader<UpdateGeofenceGroupRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadUpdateGeofenceGroupRequestWithVersion);
        }

        private UpdateGeofenceGroupRequest ReadUpdateGeofenceGroupRequestWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1) return ReadUpdateGeofenceGroupRequestV1(stream);

            return new UpdateGeofenceGroupRequest();
        }

        MoveGeofenceToGroupRequest ICustomReader<MoveGeofenceToGroupRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadMoveGeofenceToGroupRequestWithVersion);
        }

        private MoveGeofenceToGroupRequest ReadMoveGeofenceToGroupRequestWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1) return ReadMoveGeofenceToGroupRequestV1(stream);

            return new MoveGeofenceToGroupRequest();
        }

        private GeofenceDto ReadGeofenceDtoV1(DeserializationStream stream)
        {
            // The read order is the wire layout: two Int32 ids, group name, type byte, three
            // strings, locations, optional thickness, optional outer area, two booleans, color,
            // role byte. Moving, adding or removing a read shifts every later field.
            var id = stream.ReadInt32();
            var groupId = stream.ReadInt32();
            var groupName = stream.ReadString();
            // The byte is cast straight to GeozoneType with no range check. A byte that matches no
            // defined member still yields an enum value holding that number.
            var type = (GeozoneType)stream.ReadByte();
            var name = stream.ReadString();
            var description = stream.ReadString();
            var address = stream.ReadString();
            // Locations use ReadArray, while the geofence lists in the collection and save readers
            // use ReadNullableArray. Keep each call matched to the call that produced the data.
            var locations = stream.ReadArray(stream.ReadLocation);
            // Thickness and OuterArea come through ReadNullable wrappers, so each may be absent
            // and stays null in the DTO when it is.
            var thickness = stream.ReadNullable(stream.ReadDouble);
            var outerArea = stream.ReadNullable(stream.ReadArea);
            var isVisible = stream.ReadBoolean();
            var useInGeocoding = stream.ReadBoolean();
            var color = stream.ReadScoutColor();
            // Role is cast from a byte in the same unchecked way as Type above.
            var role = (PositionRole)stream.ReadByte();

            return new GeofenceDto
            {
                Id = id,
                GroupId = groupId,
                GroupName = groupName,
                Type = type,
                Name = name,
                Description = description,
                Address = address,
                Locations = locations,
                Thickness = thickness,
                OuterArea = outerArea,
                IsVisible = isVisible,
                UseInGeocoding = useInGeocoding,
                Color = color,
                Role = role
            };
        }

        private GeofenceDtoCollection ReadGeofenceDtoCollectionV1(DeserializationStream stream)
        {
            // Each element is read by ReadGeofenceDtoV1 directly, not through the versioned entry
            // point. Collection elements are therefore always treated as version 1.
            var geofences = stream.ReadNullableArray(ReadGeofenceDtoV1);
            return new GeofenceDtoCollection
            {
                Geofences = geofences
            };
        }

        private GeofenceGroupDto ReadGeofenceGroupDtoV1(DeserializationStream stream)
        {
            // Group layout: id, company id, name, role byte, geofence count, color, then two
            // nullable booleans. This reader is shared by the collection reader and by the update
            // request, so changing it changes both of those payloads.
            var id = stream.ReadInt32();
            var companyId = stream.ReadInt32();
            var name = stream.ReadString();
            var role = (PositionRole)stream.ReadByte();
            var geofenceCount = stream.ReadInt32();
            var color = stream.ReadScoutColor();
            // Nullable booleans let a group have no single visibility or geocoding value; null is
            // kept as null in the DTO.
            var areGeofencesVisible = stream.ReadNullableBoolean();
            var useGeofencesInGeocoding = stream.ReadNullableBoolean();

            return new GeofenceGroupDto
            {
                Id = id,
                CompanyId = companyId,
                Name = name,
                Role = role,
                GeofenceCount = geofenceCount,
                Color = color,
                AreGeofencesVisible = areGeofencesVisible,
                UseGeofencesInGeocoding = useGeofencesInGeocoding
            };
        }

        private GeofenceGroupDtoCollection ReadGeofenсeGroupDtoCollectionV1(DeserializationStream stream)
        {
            // The CanAddGroups flag comes before the group array, and this order must be kept.
            var canAddGroups = stream.ReadBoolean();
            var geofenceGroups = stream.ReadNullableArray(ReadGeofenceGroupDtoV1);
            return new GeofenceGroupDtoCollection
            {
                CanAddGroups = canAddGroups,
                GeofenceGroups = geofenceGroups
            };
        }

        private GetPageGeofencesRequest ReadGetPageGeofencesRequestV1(DeserializationStream stream)
        {
            var filterText = stream.ReadString();
            // Example layout for a page request: filter string, then an optional Int32 group id
            // (null means none), then page number and page size as plain Int32 values. This method
            // does not check either page value for range or sign.
            var groupId = stream.ReadNullable(stream.ReadInt32);
            var pageNumber = stream.ReadInt32();
            var pageSize = stream.ReadInt32();

            return new GetPageGeofencesRequest
            {
                FilterText = filterText,
                GroupId = groupId,
                PageNumber = pageNumber,
                PageSize = pageSize
            };
        }

        private GetGeofencesCountRequest ReadGetGeofencesCountRequestV1(DeserializationStream stream)
        {
            var filterText = stream.ReadString();
            // Uses the same first two fields as the page request, but with no paging values after
            // them.
            var groupId = stream.ReadNullable(stream.ReadInt32);

            return new GetGeofencesCountRequest
            {
                FilterText = filterText,
                GroupId = groupId
            };
        }

        private SaveGeofencePageChangesRequest ReadGeofenceChangesRequestV1(DeserializationStream stream)
        {
            // Updated geofences are read first, each in the V1 geofence layout. The plain Int32
            // array of deleted ids follows them.
            var changes = stream.ReadNullableArray(ReadGeofenceDtoV1);
            var deletedGeofencesIds = stream.ReadArray(stream.ReadInt32);

            return new SaveGeofencePageChangesRequest
            {
                UpdatedGeofences = changes,
                DeletedGeofencesIds = deletedGeofencesIds
            };
        }

        private UpdateGeofenceGroupRequest ReadUpdateGeofenceGroupRequestV1(DeserializationStream stream)
        {
            // The group is read with ReadGeofenceGroupDtoV1 through ReadNullableClass, not with
            // the versioned reader. UpdatedGroup may therefore be null, and the three change flags
            // are still read after it.
            var changes = stream.ReadNullableClass(ReadGeofenceGroupDtoV1);
            var isGroupGeofencesColorChanged = stream.ReadBoolean();
            var isGroupGeofencesVisibilityChanged = stream.ReadBoolean();
            var isGroupGeofencesUseInGeocodingChanged = stream.ReadBoolean();

            return new UpdateGeofenceGroupRequest
            {
                UpdatedGroup = changes,
                IsGroupGeofencesColorChanged = isGroupGeofencesColorChanged,
                IsGroupGeofencesVisibilityChanged = isGroupGeofencesVisibilityChanged,
                IsGroupGeofencesUseInGeocodingChanged = isGroupGeofencesUseInGeocodingChanged
            };
        }

        private MoveGeofenceToGroupRequest ReadMoveGeofenceToGroupRequestV1(DeserializationStream stream)
        {
            // Two plain Int32 values follow, geofence id then target group id. Neither value is
            // checked here.
            var geofenceId = stream.ReadInt32();
            var targetGroupId = stream.ReadInt32();

            return new MoveGeofenceToGroupRequest
            {
                GeofenceId = geofenceId,
                TargetGroupId = targetGroupId
            };
        }
    }
}
