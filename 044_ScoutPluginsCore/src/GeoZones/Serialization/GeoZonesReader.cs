/*
 * Decodes binary geozone messages from a DeserializationStream into DTOs, with one ICustomReader
 * implementation per result type, most of them wrapping a private builder in ReadNullableClass.
 * The builders read fields positionally and compose. ReadGroup and ReadZone are the element
 * readers reused by the collections, the change request, the group-create entries and the
 * per-group geofence dictionary. For point-of-interest zones, ReadZone splits the packed
 * description into comment and address through GeozoneDescriptionHelper. The geofence dictionary
 * is the only versioned message and accepts only version 1.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.GeoZones.Changes;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.GeoZones.Serialization
{
    public class GeoZonesReader : ICustomReader<GeozoneGroupCollection>,
        ICustomReader<GeozoneCollection>,
        ICustomReader<GeozonesChangesRequest>,
        ICustomReader<GeozonesChangesResponse>,
        ICustomReader<GeozonesRequest>,
        ICustomReader<GeozonesVisibleCountResponse>,
        ICustomReader<GetGroupGeozonesRequest>,
        ICustomReader<GeofenceDtoDictionary>,
        ICustomReader<GeofencePreviewCollection> 
    {
        /// <summary>
        /// Read methods that differ only in return type cannot coexist as ordinary methods, so all
        /// of them except the GeofencePreviewCollection one are explicit interface implementations.
        /// </summary>
        GeozoneGroupCollection ICustomReader<GeozoneGroupCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGroupCollection);
        }

        GeozoneCollection ICustomReader<GeozoneCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadZoneCollection);
        }

        GeozonesChangesRequest ICustomReader<GeozonesChangesRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadChangesRequest);
        }

        GeozonesChangesResponse ICustomReader<GeozonesChangesResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadChangesResponse);
        }

        GeozonesRequest ICustomReader<GeozonesRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGeozonesRequest);
        }

        GeozonesVisibleCountResponse ICustomReader<GeozonesVisibleCountResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGeozonesVisibleCountResponse);
        }

        GetGroupGeozonesRequest ICustomReader<GetGroupGeozonesRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGetGroupGeozonesRequest);
        }

        private static GeozoneGroupCollection ReadGroupCollection(DeserializationStream stream)
        {
            // The permission flag precedes the group array; swapping these two reads would
            // misalign everything after it.
            var canAddGroups = stream.ReadBoolean();
            var groups = stream.ReadArray(ReadGroup);

            return new GeozoneGroupCollection
            {
                CanAddGroups = canAddGroups,
                Groups = groups
            };
        }

        private static GeozoneCollection ReadZoneCollection(DeserializationStream stream)
        {
            var geozones = stream.ReadArray(ReadZone);

            return new GeozoneCollection
            {
                Geozones = geozones
            };
        }

        private static GeozoneGroupDto ReadGroup(DeserializationStream stream)
        {
            // Object initializers run in written order, so this list is also the wire order: id,
            // company id, name, description, color, zone count, then a one-byte role.
            return new GeozoneGroupDto
            {
                Id = stream.ReadInt32(),
                CompanyId = stream.ReadInt32(),
                Name = stream.ReadString(),
                Description = stream.ReadString(),
                Color = stream.ReadScoutColor(),
                GeozoneCount = stream.ReadInt32(),
                Role = (PositionRole)stream.ReadByte()
            };
        }

        private static GeozoneDto ReadZone(DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var groupId = stream.ReadInt32();
            // The type is one byte cast to GeozoneType; a C# enum cast does not check that the
            // value is a defined member.
            var zoneType = (GeozoneType)stream.ReadByte();
            var name = stream.ReadString();
            var description = stream.ReadString();
            // Stays null unless a POI description unpacks, so other zone types never get an
            // address.
            string address = null;
            if (zoneType == GeozoneType.Poi)
            {
                string desc, adr;
                // On success the packed text is replaced by its parts: "3^abcxyz" gives
                // description "abc" and address "xyz", while "0^" gives null for both. On failure
                // the raw text stays as the description.
                if (GeozoneDescriptionHelper.TryUnpackCommentAndAddress(description, out desc, out adr))
                {
                    description = desc;
                    address = adr;
                }
            }
            // Unpacking works on the string already read, so the stream position is unchanged and
            // the reads continue with the visibility flag.
            var isVisible = stream.ReadBoolean();
            var useInGeocode = stream.ReadBoolean();
            var color = stream.ReadScoutColor();
            // Outer area and thickness are optional values read through ReadNullable, while
            // locations are read as an array.
            var outerArea = stream.ReadNullable(stream.ReadArea);
            var locations = stream.ReadArray(stream.ReadLocation);
            var thickness = stream.ReadNullable(stream.ReadDouble);
            return new GeozoneDto
            {
                Id = id,
                GroupId = groupId,
                Type = zoneType,
                Name = name,
                Description = description,
                Address = address,
                IsVisible = isVisible,
                UseInGeocoding = useInGeocode,
                Color = color,
                OuterArea = outerArea,
                Locations = locations,
                Thickness = thickness,
            };
        }

        /// <summary>
        /// Six arrays in fixed order: added groups (each a group plus its zones), updated groups,
        /// deleted group ids, added zones, updated zones, deleted zone ids. Zones here also pass
        /// through the POI description unpacking in ReadZone.
        /// </summary>
        private GeozonesChangesRequest ReadChangesRequest(DeserializationStream stream)
        {
            return new GeozonesChangesRequest
            {
                AddedGroups = stream.ReadArray(ReadGroupCreateRequest),
                UpdatedGroups = stream.ReadArray(ReadGroup),
                DeletedGroupsIds = stream.ReadArray(stream.ReadInt32),
                AddedZones = stream.ReadArray(ReadZone),
                UpdatedZones = stream.ReadArray(ReadZone),
                DeletedZonesIds = stream.ReadArray(stream.ReadInt32),
            };
        }

        /// <summary>
        /// Group-create results come first, then the flat array of zone ids.
        /// </summary>
        private GeozonesChangesResponse ReadChangesResponse(DeserializationStream stream)
        {
            return new GeozonesChangesResponse
            {
                AddedGroupsInfo = stream.ReadArray(ReadGroupCreateResponse),
                AddedZonesIds = stream.ReadArray(stream.ReadInt32)
            };
        }

        /// <summary>
        /// The group is read directly with ReadGroup and then its zones, so an entry is the group
        /// fields followed by a zone array.
        /// </summary>
        private GeozonesGroupCreateRequest ReadGroupCreateRequest(DeserializationStream stream)
        {
            return new GeozonesGroupCreateRequest
            {
                Group = ReadGroup(stream),
                Zones = stream.ReadArray(ReadZone)
            };
        }

        private GeozonesGroupCreateResponse ReadGroupCreateResponse(DeserializationStream stream)
        {
            return new GeozonesGroupCreateResponse
            {
                GroupId = stream.ReadInt32(),
                ZonesIds = stream.ReadArray(stream.ReadInt32),
            };
        }

        private GeozonesRequest ReadGeozonesRequest(DeserializationStream stream)
        {
            return new GeozonesRequest
            {
                GeozonesIds = stream.ReadArray(stream.ReadInt32),
            };
        }

        private GeozonesVisibleCountResponse ReadGeozonesVisibleCountResponse(DeserializationStream stream)
        {
            return new GeozonesVisibleCountResponse
            {
                Count = stream.ReadInt32(),
            };
        }

        /// <summary>
        /// Group id comes first, then the IsOnlyInvisible flag.
        /// </summary>
        private GetGroupGeozonesRequest ReadGetGroupGeozonesRequest(DeserializationStream stream)
        {
            return new GetGroupGeozonesRequest
            {
                GroupId = stream.ReadInt32(),
                IsOnlyInvisible = stream.ReadBoolean()
            };
        }

        GeofenceDtoDictionary ICustomReader<GeofenceDtoDictionary>.Read(DeserializationStream stream)
        {
            // Unlike the other messages, this one carries a version byte, which
            // ReadNullableClassWithVersion passes to the builder.
            return stream.ReadNullableClassWithVersion(ReadGeofenceDictionaryDto);
        }

        private GeofenceDtoDictionary ReadGeofenceDictionaryDto(DeserializationStream stream, byte version)
        {
            // Any version other than 1 throws a SerializationException whose message names the
            // version, so no layout is guessed.
            if (version == 1)
            {
                return ReadGeofenceDictionaryDtoV1(stream);
            }

            throw new System.Runtime.Serialization.SerializationException(string.Format("Неизвестная версия GeofenceDtoDictionary ({0})", version));
        }

        private static GeofenceDtoDictionary ReadGeofenceDictionaryDtoV1(DeserializationStream stream)
        {
            var geofences = stream.ReadArray(ReadGeofenceByGroupsV1);

            // Capacity is taken from the number of entries read.
            var dict = new Dictionary<int, GeozoneDto[]>(geofences.Length);
            foreach (var geofence in geofences)
            {
                // Indexer assignment, not Add: with entries (7, A) and (7, B) the dictionary ends
                // with 7 mapped to B and nothing is thrown.
                dict[geofence.Key] = geofence.Value;
            }

            return new GeofenceDtoDictionary(dict);
        }

        private static KeyValuePair<int, GeozoneDto[]> ReadGeofenceByGroupsV1(DeserializationStream stream)
        {
            var groupId = stream.ReadInt32();
            // Per-group zones use ReadNullableArray, unlike the zone arrays elsewhere here, so a
            // group's value in the dictionary may be null.
            var geofences = stream.ReadNullableArray(ReadZone);

            return new KeyValuePair<int, GeozoneDto[]>(groupId, geofences);
        }

        /// <summary>
        /// This is the only Read that can be called on a GeoZonesReader reference without casting
        /// to the interface.
        /// </summary>
        public GeofencePreviewCollection Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGeofencePreviewCollection);
        }

        private GeofencePreviewCollection ReadGeofencePreviewCollection(DeserializationStream stream)
        {
            // Previews arrive as a nullable collection of id and name pairs.
            return new GeofencePreviewCollection(
                stream.ReadNullableCollection(ReadGeofencePreview));
        }

        private GeofencePreviewDto ReadGeofencePreview(DeserializationStream stream)
        {
            // Id is read before name, matching the order of GeofencePreviewDto's constructor
            // arguments.
            int id = stream.ReadInt32();
            string name = stream.ReadString();
            return new GeofencePreviewDto(id, name);
        }
    }
}
