/*
 * Serializes geofence and geofence-group DTOs, and the requests that page, count, save, update or
 * move them, onto a SerializationStream. Each public Write overload hands its object to
 * WriteNullableClassWithVersion together with Version and a private body writer. The body writers
 * put fields in a fixed order, so any reading code must follow the same order. Collection bodies
 * call the group or geofence body writer for each element, and null arrays that pass through the
 * ?? operator are written as empty arrays.
 */
namespace Scout.Plugins.Core.Geofences.Serialization
{
    using Scout.Infrastructure.Geo;
    using Scout.Infrastructure.Serialization;

    public class GeofenceWriter :
        ICustomWriter<GeofenceDto>,
        ICustomWriter<GeofenceDtoCollection>,
		ICustomWriter<GeofenceGroupDto>,
		ICustomWriter<GeofenceGroupDtoCollection>,
		ICustomWriter<GetPageGeofencesRequest>,
		ICustomWriter<GetGeofencesCountRequest>,
		ICustomWriter<SaveGeofencePageChangesRequest>,
		ICustomWriter<UpdateGeofenceGroupRequest>,
		ICustomWriter<MoveGeofenceToGroupRequest>
    {
        /// <summary>
        /// Passed with every top-level object; changing any body layout below changes the format
        /// tied to this value.
        /// </summary>
        public const byte Version = 1;

        /// <summary>
        /// Null handling and the version marker come from WriteNullableClassWithVersion; this
        /// overload only chooses the body writer, as the overloads below do.
        /// </summary>
        public void Write(SerializationStream stream, GeofenceDto data)
        {
            stream.WriteNullableClassWithVersion(
                data,
                Version,
                WriteGeofenceDto);
        }

        public void Write(SerializationStream stream, GeofenceDtoCollection data)
        {
            stream.WriteNullableClassWithVersion(
                data,
                Version,
                WriteGeofenceDtoCollection);
        }

		public void Write(SerializationStream stream, GeofenceGroupDto data)
		{
			stream.WriteNullableClassWithVersion(
				data,
				Version,
				WriteGeofenceGroupDto);
		}

		public void Write(SerializationStream stream, GeofenceGroupDtoCollection data)
		{
			stream.WriteNullableClassWithVersion(
				data,
				Version,
				WriteGeofenсeGroupDtoCollection);
		}

		public void Write(SerializationStream stream, GetPageGeofencesRequest data)
		{
			stream.WriteNullableClassWithVersion(
				data,
				Version,
				WriteGetPageGeofencesRequest);
		}

		public void Write(SerializationStream stream, GetGeofencesCountRequest data)
		{
			stream.WriteNullableClassWithVersion(
				data,
				Version,
				WriteGetGetGeofencesQuantityRequest);
		}

		public void Write(SerializationStream stream, SaveGeofencePageChangesRequest data)
		{
			stream.WriteNullableClassWithVersion(
				data,
				Version,
				WriteGeofenceChangesRequest);
		}

		public void Write(SerializationStream stream, UpdateGeofenceGroupRequest data)
		{
			stream.WriteNullableClassWithVersion(
				data,
				Version,
				WriteUpdateGeofenceGroupRequest);
		}

		public void Write(SerializationStream stream, MoveGeofenceToGroupRequest data)
		{
			stream.WriteNullableClassWithVersion(
				data,
				Version,
				WriteMoveGeofenceToGroupRequest);
		}

		/// <summary>
		/// The order of these writes is the wire layout of a geofence. Type and Role are cast to
		/// byte, so only the low 8 bits of each enum value are kept.
		/// </summary>
		private void WriteGeofenceDto(
            SerializationStream stream,
            GeofenceDto dto)
        {
            stream.Write(dto.Id);
            stream.Write(dto.GroupId);
			stream.Write(dto.GroupName);
			stream.Write((byte)dto.Type);
            stream.Write(dto.Name);
            stream.Write(dto.Description);
			stream.Write(dto.Address);
            // Each location is written through the stream's own Location overload.
            stream.WriteArray<Location>(dto.Locations, stream.Write);
            // Thickness and OuterArea are optional, so each goes through WriteNullable.
            stream.WriteNullable<double>(dto.Thickness, stream.Write);
            stream.WriteNullable<Area>(dto.OuterArea, stream.Write);
			stream.Write(dto.IsVisible);
			stream.Write(dto.UseInGeocoding);
			stream.Write(dto.Color);
			stream.Write((byte)dto.Role);
		}

        private void WriteGeofenceDtoCollection(SerializationStream stream, GeofenceDtoCollection dto)
        {
            // Because of ?? here, a null Geofences and an empty one produce the same output.
            stream.WriteNullableArray(
                dto.Geofences ?? new GeofenceDto[0],
                WriteGeofenceDto);
        }

		/// <summary>
		/// Group layout; the last two values use WriteNullableBoolean, so "not set" stays separate
		/// from false.
		/// </summary>
		private void WriteGeofenceGroupDto(SerializationStream stream, GeofenceGroupDto dto)
		{
			stream.Write(dto.Id);
			stream.Write(dto.CompanyId);
			stream.Write(dto.Name);
			stream.Write((byte)dto.Role);
			stream.Write(dto.GeofenceCount);
			stream.Write(dto.Color);
			stream.WriteNullableBoolean(dto.AreGeofencesVisible);
			stream.WriteNullableBoolean(dto.UseGeofencesInGeocoding);
		}

		private void WriteGeofenсeGroupDtoCollection(SerializationStream stream, GeofenceGroupDtoCollection dto)
		{
			// This flag comes before the group array and must be read first.
			stream.Write(dto.CanAddGroups);
			stream.WriteNullableArray(
				dto.GeofenceGroups ?? new GeofenceGroupDto[0],
				WriteGeofenceGroupDto);
		}

		private void WriteGetPageGeofencesRequest(SerializationStream stream, GetPageGeofencesRequest dto)
		{
			stream.Write(dto.FilterText);
			// The group filter is optional, so it is written with WriteNullable between the text
			// filter and the page fields.
			stream.WriteNullable(
				dto.GroupId,
				stream.Write);
			stream.Write(dto.PageNumber);
			stream.Write(dto.PageSize);
		}

		/// <summary>
		/// Same layout as the start of the page request, without the page number and page size.
		/// </summary>
		private void WriteGetGetGeofencesQuantityRequest(SerializationStream stream, GetGeofencesCountRequest dto)
		{
			stream.Write(dto.FilterText);
			stream.WriteNullable(
				dto.GroupId,
				stream.Write);
		}

		private void WriteGeofenceChangesRequest(SerializationStream stream, SaveGeofencePageChangesRequest dto)
		{
			// A null list of updated geofences is written as an empty one; deleted ids below get
			// no such substitution.
			stream.WriteNullableArray(
				dto.UpdatedGeofences ?? new GeofenceDto[0],
				WriteGeofenceDto);

			stream.WriteArray(
				dto.DeletedGeofencesIds,
				stream.Write);
		}

		private void WriteUpdateGeofenceGroupRequest(SerializationStream stream, UpdateGeofenceGroupRequest dto)
		{
			// The nested group uses WriteNullableClass, not the versioned form used for top-level
			// objects.
			stream.WriteNullableClass(
				dto.UpdatedGroup,
				WriteGeofenceGroupDto);

			// The three change flags follow the group in this fixed order.
			stream.Write(dto.IsGroupGeofencesColorChanged);
			stream.Write(dto.IsGroupGeofencesVisibilityChanged);
			stream.Write(dto.IsGroupGeofencesUseInGeocodingChanged);
		}

		private void WriteMoveGeofenceToGroupRequest(SerializationStream stream, MoveGeofenceToGroupRequest dto)
		{
			// Source geofence id first, then the id of the target group.
			stream.Write(dto.GeofenceId);
			stream.Write(dto.TargetGroupId);
		}
	}
}
