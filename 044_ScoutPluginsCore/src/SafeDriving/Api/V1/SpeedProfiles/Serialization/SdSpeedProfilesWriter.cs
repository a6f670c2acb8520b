/*
 * Writes speed-profile API messages onto a SerializationStream. Each public Write overload handles
 * one request or response type and passes it, with Version, to WriteNullableClassWithVersion along
 * with a private method that writes its fields. Those private methods call each other for nested
 * parts: profile DTOs go through WriteProfile or WriteProfileInfo, and export and import payloads
 * share WriteExportDto. The order of stream calls in each private method fixes the byte layout,
 * and most lists are replaced by empty ones when null.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles.Serialization
{
    using System;

    using Infrastructure.Serialization;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Implements ICustomWriter for ten message types and holds no instance state, so one instance
    /// can serve any number of writes.
    /// </summary>
    public class SdSpeedProfilesWriter
        : ICustomWriter<SdSpeedProfileCreateRequest>
        , ICustomWriter<SdSpeedProfileUpdateRequest>
        , ICustomWriter<SdSpeedProfileCollectionResponse>
        , ICustomWriter<SdSpeedProfileInfoCollectionResponse>
        , ICustomWriter<SdSpeedProfileChangesetRequest>
        , ICustomWriter<SdSpeedProfileResponse>
        , ICustomWriter<SdSpeedExportRequest>
        , ICustomWriter<SdSpeedExportResponse>
        , ICustomWriter<SdSpeedImportRequest>
        , ICustomWriter<SdSpeedImportResponse>
    {
        /// <summary>
        /// Passed with every top-level message written here, so all ten types share this one
        /// version value.
        /// </summary>
        public const int Version = 1;

        /// <summary>
        /// Each overload picks its private writer by parameter type and passes data on even when it
        /// is null.
        /// </summary>
        public void Write(SerializationStream stream, SdSpeedProfileCreateRequest data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteProfileCreateRequest);
        }

        public void Write(SerializationStream stream, SdSpeedProfileUpdateRequest data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteProfileUpdateRequest);
        }

        public void Write(SerializationStream stream, SdSpeedProfileCollectionResponse data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteProfileCollectionResponse);
        }

        public void Write(SerializationStream stream, SdSpeedProfileInfoCollectionResponse data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteProfileInfoCollectionResponse);
        }

        public void Write(SerializationStream stream, SdSpeedProfileChangesetRequest data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteProfileChangesetRequest);
        }

        public void Write(SerializationStream stream, SdSpeedProfileResponse data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteProfileResponse);
        }

        public void Write(SerializationStream stream, SdSpeedExportRequest data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteExportRequest);
        }

        public void Write(SerializationStream stream, SdSpeedExportResponse data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteExportResponse);
        }

        public void Write(SerializationStream stream, SdSpeedImportRequest data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteImportRequest);
        }

        public void Write(SerializationStream stream, SdSpeedImportResponse data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteImportResponse);
        }

        /// <summary>
        /// Writes Name, AllowedSpeedKmh, CriticalSpeedKmh, then GeofenceIds as a collection of
        /// ints. A null GeofenceIds is written as an empty collection, so null and empty produce
        /// the same bytes.
        /// </summary>
        private void WriteProfileCreateRequest(
            SerializationStream stream,
            SdSpeedProfileCreateRequest speedProfile)
        {
            stream.Write(speedProfile.Name);
            stream.Write(speedProfile.AllowedSpeedKmh);
            stream.Write(speedProfile.CriticalSpeedKmh);
            stream.WriteCollection(
                speedProfile.GeofenceIds ?? new ReadOnlyList<int>(),
                stream.Write);
        }

        /// <summary>
        /// Same layout as WriteProfileCreateRequest, except that Id is written first.
        /// </summary>
        private void WriteProfileUpdateRequest(
            SerializationStream stream,
            SdSpeedProfileUpdateRequest speedProfile)
        {
            stream.Write(speedProfile.Id);
            stream.Write(speedProfile.Name);
            stream.Write(speedProfile.AllowedSpeedKmh);
            stream.Write(speedProfile.CriticalSpeedKmh);
            stream.WriteCollection(
                speedProfile.GeofenceIds ?? new ReadOnlyList<int>(),
                stream.Write);
        }

        /// <summary>
        /// Writes the update fields without GeofenceIds; its only caller is
        /// WriteProfileChangesetRequest, for UpdatedProfileInfos.
        /// </summary>
        private void WriteProfileInfoUpdateRequest(
            SerializationStream stream,
            SdSpeedProfileInfoUpdateRequest speedProfile)
        {
            stream.Write(speedProfile.Id);
            stream.Write(speedProfile.Name);
            stream.Write(speedProfile.AllowedSpeedKmh);
            stream.Write(speedProfile.CriticalSpeedKmh);
        }

        /// <summary>
        /// Writes four sections in fixed order: created, updated, info-only updates, then deleted
        /// ids. For example, a request that sets only DeleteProfileIds to 4 and 7 writes three
        /// empty collections followed by the two ids.
        /// </summary>
        private void WriteProfileChangesetRequest(
            SerializationStream stream,
            SdSpeedProfileChangesetRequest request)
        {
            // The list is coalesced to empty first, so WriteNullableCollection is never given null
            // here.
            stream.WriteNullableCollection(
                (request.CreatedProfiles ?? new ReadOnlyList<SdSpeedProfileCreateRequest>()),
                WriteProfileCreateRequest);
            stream.WriteNullableCollection(
                (request.UpdatedProfiles ?? new ReadOnlyList<SdSpeedProfileUpdateRequest>()),
                WriteProfileUpdateRequest);
            stream.WriteNullableCollection(
                (request.UpdatedProfileInfos ?? new ReadOnlyList<SdSpeedProfileInfoUpdateRequest>()),
                WriteProfileInfoUpdateRequest);
            stream.WriteCollection(
                (request.DeleteProfileIds ?? new ReadOnlyList<int>()),
                stream.Write);
        }

        /// <summary>
        /// Writes both flags first, then the profiles through WriteProfile with their geofence ids,
        /// then ErrorText.
        /// </summary>
        private void WriteProfileCollectionResponse(
            SerializationStream stream,
            SdSpeedProfileCollectionResponse response)
        {
            stream.Write(response.CanAddProfiles);
            stream.Write(response.IsSuccess);
            stream.WriteNullableCollection(
                (response.Profiles ?? new ReadOnlyList<SdSpeedProfileDto>()),
                WriteProfile);
            stream.Write(response.ErrorText);
        }

        /// <summary>
        /// Same layout as WriteProfileCollectionResponse, but each profile goes through
        /// WriteProfileInfo and so carries no geofence ids.
        /// </summary>
        private void WriteProfileInfoCollectionResponse(
            SerializationStream stream,
            SdSpeedProfileInfoCollectionResponse response)
        {
            stream.Write(response.CanAddProfiles);
            stream.Write(response.IsSuccess);
            stream.WriteNullableCollection(
                (response.Profiles ?? new ReadOnlyList<SdSpeedProfileInfoDto>()),
                WriteProfileInfo);
            stream.Write(response.ErrorText);
        }

        /// <summary>
        /// Profile is not coalesced; it goes to WriteNullableClass as given, unlike the lists
        /// elsewhere in this class.
        /// </summary>
        private void WriteProfileResponse(
            SerializationStream stream,
            SdSpeedProfileResponse response)
        {
            stream.Write(response.IsSuccess);
            stream.WriteNullableClass(response.Profile, WriteProfile);
            stream.Write(response.ErrorText);
        }

        /// <summary>
        /// PositionRole is cast to one byte, so its values must fit in 0 to 255. GeofenceIds
        /// follows the same null-to-empty rule as the requests.
        /// </summary>
        private void WriteProfile(SerializationStream stream, SdSpeedProfileDto speedProfile)
        {
            stream.Write(speedProfile.Id);
            stream.Write(speedProfile.Name);
            stream.Write((byte)speedProfile.PositionRole);
            stream.Write(speedProfile.AllowedSpeedKmh);
            stream.Write(speedProfile.CriticalSpeedKmh);
            stream.WriteCollection(
                speedProfile.GeofenceIds ?? new ReadOnlyList<int>(),
                stream.Write);
        }

        /// <summary>
        /// Writes the first five fields of WriteProfile in the same order and stops before
        /// GeofenceIds.
        /// </summary>
        private void WriteProfileInfo(SerializationStream stream, SdSpeedProfileInfoDto speedProfile)
        {
            stream.Write(speedProfile.Id);
            stream.Write(speedProfile.Name);
            stream.Write((byte)speedProfile.PositionRole);
            stream.Write(speedProfile.AllowedSpeedKmh);
            stream.Write(speedProfile.CriticalSpeedKmh);
        }

        /// <summary>
        /// ProfileIds is passed to WriteCollection as given, without the empty-list fallback used
        /// for the other id lists.
        /// </summary>
        private void WriteExportRequest(
            SerializationStream stream,
            SdSpeedExportRequest request)
        {
            stream.WriteCollection(
                request.ProfileIds,
                stream.Write);
        }

        /// <summary>
        /// Field order here is ErrorText, then the optional export payload, then IsSuccess last,
        /// which differs from the other responses.
        /// </summary>
        private void WriteExportResponse(
            SerializationStream stream,
            SdSpeedExportResponse response)
        {
            stream.Write(response.ErrorText);
            stream.WriteNullableClass(response.ExportData, WriteExportDto);
            stream.Write(response.IsSuccess);
        }

        /// <summary>
        /// Shared by export responses and import requests, so both carry the same payload layout:
        /// geofences first, then profiles. Each list goes to WriteNullableCollection as given.
        /// </summary>
        private void WriteExportDto(
            SerializationStream stream,
            SdSpeedExportDto exportDto)
        {
            stream.WriteNullableCollection(
                exportDto.Geofences,
                WriteExportGeofence);
            stream.WriteNullableCollection(
                exportDto.SpeedProfiles,
                WriteExportProfile);
        }

        /// <summary>
        /// Fields are written in alphabetical order of their names. GeofenceType is cast to a byte,
        /// and OuterArea and Thickness go through WriteNullable instead of Write.
        /// </summary>
        private void WriteExportGeofence(
            SerializationStream stream,
            SdSpeedExportGeofenceDto exportGeofenceDto)
        {
            stream.Write(exportGeofenceDto.Address);
            stream.Write(exportGeofenceDto.Color);
            stream.Write(exportGeofenceDto.Description);
            stream.Write(exportGeofenceDto.GeofenceId);
            stream.Write((byte)exportGeofenceDto.GeofenceType);
            // Each location is written with the stream's Write overload that matches the element
            // type.
            stream.WriteCollection(
                exportGeofenceDto.Locations,
                stream.Write);
            stream.Write(exportGeofenceDto.Name);
            stream.WriteNullable(
                exportGeofenceDto.OuterArea,
                stream.Write);
            stream.WriteNullable(
                exportGeofenceDto.Thickness,
                stream.Write);
        }

        /// <summary>
        /// Also alphabetical: AllowedSpeedKmh, CriticalSpeedKmh, GeofenceIds, Name. Unlike
        /// WriteProfile, this writes no Id or PositionRole.
        /// </summary>
        private void WriteExportProfile(
            SerializationStream stream,
            SdSpeedExportProfileDto exportProfileDto)
        {
            stream.Write(exportProfileDto.AllowedSpeedKmh);
            stream.Write(exportProfileDto.CriticalSpeedKmh);
            stream.WriteCollection(
                exportProfileDto.GeofenceIds,
                stream.Write);
            stream.Write(exportProfileDto.Name);
        }

        /// <summary>
        /// Reuses WriteExportDto, so an import payload has the same layout as an export payload.
        /// </summary>
        private void WriteImportRequest(
            SerializationStream stream,
            SdSpeedImportRequest request)
        {
            stream.WriteNullableClass(request.ImportData, WriteExportDto);
        }

        /// <summary>
        /// Writes Result, then the imported profiles as info records with no geofence ids, through
        /// WriteProfileInfo.
        /// </summary>
        private void WriteImportResponse(
            SerializationStream stream,
            SdSpeedImportResponse response)
        {
            stream.Write(response.Result);
            stream.WriteNullableCollection(response.ImportedProfiles, WriteProfileInfo);
        }
    }
}
