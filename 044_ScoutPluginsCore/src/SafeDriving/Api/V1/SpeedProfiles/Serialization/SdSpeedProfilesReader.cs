/*
 * Decodes speed-profile requests and responses from a DeserializationStream, one entry for each
 * ICustomReader type the class implements. Each entry passes a version dispatcher to
 * ReadNullableClassWithVersion, which supplies the version byte to it. The dispatcher accepts only
 * version 1 and hands the stream to a V1 reader. V1 readers pull fields in a fixed order that must
 * match the writer's byte for byte. Nested objects such as profiles, geofences and changeset items
 * are read by calling other V1 readers directly, so they carry no version of their own. The class
 * has no fields, so one instance serves every entry.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles.Serialization
{
	/// <summary>
	/// Every interface is implemented explicitly and all other methods are private, so Read is
	/// reachable only through an ICustomReader&lt;T&gt; reference.
	/// </summary>
	public class SdSpeedProfilesReader
		: ICustomReader<SdSpeedProfileCreateRequest>
			, ICustomReader<SdSpeedProfileUpdateRequest>
			, ICustomReader<SdSpeedProfileCollectionResponse>
			, ICustomReader<SdSpeedProfileInfoCollectionResponse>
			, ICustomReader<SdSpeedProfileChangesetRequest>
			, ICustomReader<SdSpeedProfileResponse>
			, ICustomReader<SdSpeedExportRequest>
			, ICustomReader<SdSpeedExportResponse>
			, ICustomReader<SdSpeedImportRequest>
			, ICustomReader<SdSpeedImportResponse>
	{
		#region Entries

		#region ICustomReader<SdSpeedProfileCreateRequest> Members

		/// <summary>
		/// All ten entries have this shape and differ only in the dispatcher they pass to
		/// ReadNullableClassWithVersion.
		/// </summary>
		SdSpeedProfileCreateRequest
			ICustomReader<SdSpeedProfileCreateRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadProfileCreateRequest);
		}

		#endregion

		#region ICustomReader<SdSpeedProfileUpdateRequest> Members

		SdSpeedProfileUpdateRequest
			ICustomReader<SdSpeedProfileUpdateRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadProfileUpdateRequest);
		}

		#endregion

		#region ICustomReader<SdSpeedProfileChangesetRequest> Members

		/// <summary>
		/// The version byte handled here covers the whole changeset; the create, update and
		/// info-update items inside it carry none.
		/// </summary>
		SdSpeedProfileChangesetRequest
			ICustomReader<SdSpeedProfileChangesetRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadProfileChangesetRequest);
		}

		#endregion

		#region ICustomReader<SdSpeedProfileCollectionResponse> Members

		SdSpeedProfileCollectionResponse
			ICustomReader<SdSpeedProfileCollectionResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadProfileCollectionResponse);
		}

		#endregion

		#region ICustomReader<SdSpeedProfileInfoCollectionResponse> Members

		SdSpeedProfileInfoCollectionResponse ICustomReader<SdSpeedProfileInfoCollectionResponse>.Read(
			DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadProfileInfoCollectionResponse);
		}

		#endregion

		#region ICustomReader<SdSpeedProfileResponse> Members

		SdSpeedProfileResponse ICustomReader<SdSpeedProfileResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadProfileResponse);
		}

		#endregion

		#region ICustomReader<SdSpeedExportRequest> Members

		SdSpeedExportRequest ICustomReader<SdSpeedExportRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadExportRequest);
		}

		#endregion

		#region ICustomReader<SdSpeedExportResponse> Members

		SdSpeedExportResponse ICustomReader<SdSpeedExportResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadExportResponse);
		}

		#endregion

		#region ICustomReader<SdSpeedImportRequest> Members

		SdSpeedImportRequest ICustomReader<SdSpeedImportRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadImportRequest);
		}

		#endregion

		#region ICustomReader<SdSpeedImportResponse> Members

		SdSpeedImportResponse ICustomReader<SdSpeedImportResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadImportResponse);
		}

		#endregion

		#endregion

		#region Versioned Entries

		/// <summary>
		/// Each dispatcher receives the version byte that ReadNullableClassWithVersion read. A
		/// value of 1 selects the V1 reader, while any other value, such as 0 or 2, throws a
		/// SerializationException with no message. Another format version would need another branch
		/// in each dispatcher it affects.
		/// </summary>
		private SdSpeedProfileCreateRequest ReadProfileCreateRequest(
			DeserializationStream stream, byte version)
		{
			if (version == 1) return ReadProfileCreateRequestV1(stream);

			throw new SerializationException();
		}

		private SdSpeedProfileUpdateRequest ReadProfileUpdateRequest(
			DeserializationStream stream, byte version)
		{
			if (version == 1) return ReadProfileUpdateRequestV1(stream);

			throw new SerializationException();
		}

		private SdSpeedProfileChangesetRequest ReadProfileChangesetRequest(
			DeserializationStream stream, byte version)
		{
			if (version == 1) return ReadProfileChangesetRequestV1(stream);

			throw new SerializationException();
		}

		private SdSpeedProfileCollectionResponse ReadProfileCollectionResponse(
			DeserializationStream stream, byte version)
		{
			if (version == 1) return ReadProfileCollectionResponseV1(stream);

			throw new SerializationException();
		}

		private SdSpeedProfileInfoCollectionResponse ReadProfileInfoCollectionResponse(
			DeserializationStream stream, byte version)
		{
			if (version == 1) return ReadProfileInfoCollectionResponseV1(stream);

			throw new SerializationException();
		}

		private SdSpeedProfileResponse ReadProfileResponse(DeserializationStream stream,
			byte version)
		{
			if (version == 1) return ReadProfileResponseV1(stream);

			throw new SerializationException();
		}

		private SdSpeedExportRequest ReadExportRequest(DeserializationStream stream, byte version)
		{
			if (version == 1) return ReadExportRequestV1(stream);

			throw new SerializationException();
		}

		private SdSpeedExportResponse ReadExportResponse(DeserializationStream stream, byte version)
		{
			if (version == 1) return ReadExportResponseV1(stream);

			throw new SerializationException();
		}

		private SdSpeedImportRequest ReadImportRequest(DeserializationStream stream, byte version)
		{
			if (version == 1) return ReadImportRequestV1(stream);

			throw new SerializationException();
		}

		private SdSpeedImportResponse ReadImportResponse(DeserializationStream stream, byte version)
		{
			if (version == 1) return ReadImportResponseV1(stream);

			throw new SerializationException();
		}

		#endregion

		#region Versioned Object Readers

		/// <summary>
		/// The wire order is name, allowed speed, critical speed, then geofence ids, while the
		/// constructor takes the ids before the speeds. The reads must keep the wire order. No id
		/// is read because the create request's constructor takes none.
		/// </summary>
		private SdSpeedProfileCreateRequest ReadProfileCreateRequestV1(
			DeserializationStream stream)
		{
			var name = stream.ReadString();
			var allowedSpeedKmh = stream.ReadDouble();
			var criticalSpeedkmh = stream.ReadDouble();
			// ReadCollection receives stream.ReadInt32 as the per-element reader, so each id is
			// one Int32.
			var geofenceIds = stream.ReadCollection(stream.ReadInt32);
			return new SdSpeedProfileCreateRequest(name, geofenceIds,
				allowedSpeedKmh, criticalSpeedkmh);
		}

		/// <summary>
		/// Same layout as the create request, preceded by an Int32 id.
		/// </summary>
		private SdSpeedProfileUpdateRequest ReadProfileUpdateRequestV1(
			DeserializationStream stream)
		{
			var id = stream.ReadInt32();
			var name = stream.ReadString();
			var allowedSpeedKmh = stream.ReadDouble();
			var criticalSpeedkmh = stream.ReadDouble();
			var geofenceIds = stream.ReadCollection(stream.ReadInt32);
			return new SdSpeedProfileUpdateRequest(id, name, geofenceIds,
				allowedSpeedKmh, criticalSpeedkmh);
		}

		/// <summary>
		/// Only the changeset reader calls this. There is no entry or dispatcher for
		/// SdSpeedProfileInfoUpdateRequest, so it is never read on its own. Its layout matches the
		/// update request but stops before the geofence ids.
		/// </summary>
		private SdSpeedProfileInfoUpdateRequest ReadProfileInfoUpdateRequestV1(
			DeserializationStream stream)
		{
			var id = stream.ReadInt32();
			var name = stream.ReadString();
			var allowedSpeedKmh = stream.ReadDouble();
			var criticalSpeedkmh = stream.ReadDouble();
			return new SdSpeedProfileInfoUpdateRequest(id, name, allowedSpeedKmh, criticalSpeedkmh);
		}

		private SdSpeedProfileChangesetRequest ReadProfileChangesetRequestV1(
			DeserializationStream stream)
		{
			// The three item lists are read by passing V1 readers straight to
			// ReadNullableCollection. Their order (creates, updates, info updates) must match the
			// writer's.
			var creates = stream.ReadNullableCollection(ReadProfileCreateRequestV1);
			var updates = stream.ReadNullableCollection(ReadProfileUpdateRequestV1);
			var infoUpdates = stream.ReadNullableCollection(ReadProfileInfoUpdateRequestV1);
			// Deletes are bare Int32 ids read with ReadCollection, unlike the three item lists,
			// which go through ReadNullableCollection.
			var deletes = stream.ReadCollection(stream.ReadInt32);
			return new SdSpeedProfileChangesetRequest(creates, updates, infoUpdates, deletes);
		}

		private SdSpeedProfileCollectionResponse ReadProfileCollectionResponseV1(
			DeserializationStream stream)
		{
			// Layout: two paging flags, then the profile list, then the cursor string last.
			var hasPreviousPage = stream.ReadBoolean();
			var hasNextPage = stream.ReadBoolean();
			var entities = stream.ReadNullableCollection(ReadProfileV1);
			var cursor = stream.ReadString();
			return new SdSpeedProfileCollectionResponse(hasPreviousPage, hasNextPage,
				entities, cursor);
		}

		private SdSpeedProfileInfoCollectionResponse ReadProfileInfoCollectionResponseV1(
			DeserializationStream stream)
		{
			// Same paging layout as the full collection response, but each item is read by
			// ReadProfileInfoV1 and so has no geofence id list.
			var hasPreviousPage = stream.ReadBoolean();
			var hasNextPage = stream.ReadBoolean();
			var entities = stream.ReadNullableCollection(ReadProfileInfoV1);
			var cursor = stream.ReadString();
			return new SdSpeedProfileInfoCollectionResponse(hasPreviousPage, hasNextPage, entities,
				cursor);
		}

		private SdSpeedProfileResponse ReadProfileResponseV1(DeserializationStream stream)
		{
			// The entity goes through ReadNullableClass with no version byte, unlike the response
			// that wraps it.
			var success = stream.ReadBoolean();
			var entity = stream.ReadNullableClass(ReadProfileV1);
			var message = stream.ReadString();
			return new SdSpeedProfileResponse(success, entity, message);
		}

		/// <summary>
		/// Shared by the paged collection response and the single-profile response. The field order
		/// is id, name, role, allowed speed, critical speed, then geofence ids.
		/// </summary>
		private SdSpeedProfileDto ReadProfileV1(DeserializationStream stream)
		{
			var id = stream.ReadInt32();
			var name = stream.ReadString();
			// The role travels as one byte and is cast without a check. In C#, casting a byte
			// outside PositionRole's named members yields an unnamed enum value rather than an
			// exception.
			var positionRole = (PositionRole) stream.ReadByte();
			var allowedSpeedKmh = stream.ReadDouble();
			var criticalSpeedkmh = stream.ReadDouble();
			var geofenceIds = stream.ReadCollection(stream.ReadInt32);
			return new SdSpeedProfileDto(id, name, positionRole, geofenceIds, allowedSpeedKmh,
				criticalSpeedkmh);
		}

		/// <summary>
		/// Reads the same fields as ReadProfileV1 up to the critical speed and omits the geofence
		/// id list.
		/// </summary>
		private SdSpeedProfileInfoDto ReadProfileInfoV1(DeserializationStream stream)
		{
			var id = stream.ReadInt32();
			var name = stream.ReadString();
			var positionRole = (PositionRole) stream.ReadByte();
			var allowedSpeedKmh = stream.ReadDouble();
			var criticalSpeedkmh = stream.ReadDouble();
			return new SdSpeedProfileInfoDto(id, name, positionRole, allowedSpeedKmh,
				criticalSpeedkmh);
		}

		private SdSpeedExportRequest ReadExportRequestV1(DeserializationStream stream)
		{
			// The export request is only a collection of Int32 ids.
			return new SdSpeedExportRequest(stream.ReadCollection(stream.ReadInt32));
		}

		private SdSpeedExportResponse ReadExportResponseV1(DeserializationStream stream)
		{
			// The message is read first and the success flag last, the reverse of the
			// constructor's argument order. The inline ReadBoolean runs after ReadNullableClass,
			// so moving it ahead would misread every later field.
			var message = stream.ReadString();
			var entity = stream.ReadNullableClass(ReadExportDtoV1);
			return new SdSpeedExportResponse(stream.ReadBoolean(), entity, message);
		}

		private SdSpeedExportDto ReadExportDtoV1(DeserializationStream stream)
		{
			// Geofences come before profiles on the wire, although the constructor takes profiles
			// first. Export responses and import requests both use this reader.
			var geofences = stream.ReadNullableCollection(ReadExportGeofenceV1);
			var profiles = stream.ReadNullableCollection(ReadExportProfileV1);
			return new SdSpeedExportDto(profiles, geofences);
		}

		private SdSpeedExportGeofenceDto ReadExportGeofenceV1(DeserializationStream stream)
		{
			// Order: description, color, name, id, zone type byte, border locations, version
			// string, optional bounds, optional radius.
			var description = stream.ReadString();
			var color = stream.ReadScoutColor();
			var name = stream.ReadString();
			var id = stream.ReadInt32();
			// Like PositionRole, the zone type is a byte cast to GeozoneType with no range check.
			var geozoneType = (GeozoneType) stream.ReadByte();
			var border = stream.ReadCollection(stream.ReadLocation);
			var version = stream.ReadString();
			// Bounds and radius are read with ReadNullable, so either one may be absent
			// independently of the other.
			var bounds = stream.ReadNullable(stream.ReadArea);
			var radius = stream.ReadNullable(stream.ReadDouble);
			return new SdSpeedExportGeofenceDto(id, geozoneType, version, name, description, border, radius, bounds,
				color);
		}

		private SdSpeedExportProfileDto ReadExportProfileV1(DeserializationStream stream)
		{
			var allowedSpeedKmh = stream.ReadDouble();
			var criticalSpeedkmh = stream.ReadDouble();
			var geofenceIds = stream.ReadCollection(stream.ReadInt32);
			// The name is read last, inside the constructor call after the geofence ids. The
			// exported profile carries no id and no position role.
			return new SdSpeedExportProfileDto(stream.ReadString(), geofenceIds, allowedSpeedKmh, criticalSpeedkmh);
		}

		private SdSpeedImportRequest ReadImportRequestV1(DeserializationStream stream)
		{
			// The import request wraps the same payload that ReadExportDtoV1 decodes for export
			// responses, so export output and import input share one layout.
			return new SdSpeedImportRequest(stream.ReadNullableClass(ReadExportDtoV1));
		}

		private SdSpeedImportResponse ReadImportResponseV1(DeserializationStream stream)
		{
			// A success flag, then the created profiles as info items without geofence ids.
			var success = stream.ReadBoolean();
			var profiles = stream.ReadNullableCollection(ReadProfileInfoV1);
			return new SdSpeedImportResponse(success, profiles);
		}

		#endregion
	}
}
