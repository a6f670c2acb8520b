/*
 * Reads safe-driving report profile create, update and changeset requests and profile collection
 * responses from a DeserializationStream. Each public entry point asks the stream for a versioned
 * nullable read and passes a dispatcher that receives the stream and a version byte. The
 * dispatcher picks the V1 or V2 layout and throws SerializationException for any other version.
 * Version 2 adds a trailing sort-order byte to create, update and profile records, while version 1
 * records get TotalScoreAscending instead. Fields are pulled positionally, so the order of reads
 * in each method is the wire layout.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles.Serialization
{
    /// <summary>
    /// Holds no fields, so one instance can serve all four explicit reader interfaces, and calls on
    /// it share no state.
    /// </summary>
    public class SdReportProfilesReader :
        ICustomReader<SdReportProfileCreateRequest>,
        ICustomReader<SdReportProfileUpdateRequest>,
        ICustomReader<SdReportProfileCollectionResponse>,
        ICustomReader<SdReportProfileChangesetRequest>
    {
        /// <summary>
        /// Explicit interface implementations, so these readers are reachable only through an
        /// ICustomReader&lt;T&gt; reference; each passes its dispatcher to the stream's versioned
        /// read.
        /// </summary>
        SdReportProfileChangesetRequest ICustomReader<SdReportProfileChangesetRequest>.Read(
            DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadProfileChangesetRequest);
        }

        SdReportProfileCollectionResponse ICustomReader<SdReportProfileCollectionResponse>.Read(
            DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadProfileCollectionResponse);
        }

        SdReportProfileCreateRequest ICustomReader<SdReportProfileCreateRequest>.Read(
            DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadProfileCreateRequest);
        }

        SdReportProfileUpdateRequest ICustomReader<SdReportProfileUpdateRequest>.Read(
            DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadProfileUpdateRequest);
        }

        private SdReportProfileCreateRequest ReadProfileCreateRequest(
            DeserializationStream stream,
            byte version)
        {
            // Version 1 selects the V1 layout and 2 selects V2; any other byte, such as 0 or 3,
            // ends the read with SerializationException rather than guessing a layout.
            return version switch
            {
                1 => ReadProfileCreateRequestV1(stream),
                2 => ReadProfileCreateRequestV2(stream),
                _ => throw new SerializationException()
            };
        }

        private SdReportProfileUpdateRequest ReadProfileUpdateRequest(
            DeserializationStream stream,
            byte version)
        {
            return version switch
            {
                1 => ReadProfileUpdateRequestV1(stream),
                2 => ReadProfileUpdateRequestV2(stream),
                _ => throw new SerializationException()
            };
        }

        private SdReportProfileChangesetRequest ReadProfileChangesetRequest(
            DeserializationStream stream,
            byte version)
        {
            // The changeset's version byte also chooses the layout of every nested create and
            // update request, since those nested items are read without a version of their own; a
            // version-2 changeset reads its items with the V2 readers.
            return version switch
            {
                1 => ReadProfileChangesetRequestV1(stream),
                2 => ReadProfileChangesetRequestV2(stream),
                _ => throw new SerializationException()
            };
        }

        private SdReportProfileCollectionResponse ReadProfileCollectionResponse(
            DeserializationStream stream,
            byte version)
        {
            return version switch
            {
                1 => ReadProfileCollectionResponseV1(stream),
                2 => ReadProfileCollectionResponseV2(stream),
                _ => throw new SerializationException()
            };
        }

        /// <summary>
        /// Wire order is name, penalty time, then the speed-settings collection, with nothing after
        /// it.
        /// </summary>
        private SdReportProfileCreateRequest ReadProfileCreateRequestV1(DeserializationStream stream)
        {
            var name = stream.ReadString();
            var penaltyTime = stream.ReadInt32();
            // Speed settings have a single layout, so both V1 and V2 record readers call
            // ReadProfileSpeedSettingsV1.
            var speedSettings = stream.ReadCollection(ReadProfileSpeedSettingsV1);

            return new SdReportProfileCreateRequest(
                name,
                penaltyTime,
                speedSettings,
                SdResultSortOrder.TotalScoreAscending);
        }

        private SdReportProfileCreateRequest ReadProfileCreateRequestV2(DeserializationStream stream)
        {
            var name = stream.ReadString();
            var penaltyTime = stream.ReadInt32();
            IReadOnlyList<SdReportProfileSpeedSettingsDto> speedSettings = stream.ReadCollection(ReadProfileSpeedSettingsV1);
            // The sort order comes last, after the speed settings. The raw byte is cast directly
            // to the enum, so its numeric value must match the writer's enum numbering.
            var sortOrder = (SdResultSortOrder)stream.ReadByte();

            return new SdReportProfileCreateRequest(
                name,
                penaltyTime,
                speedSettings,
                sortOrder);
        }

        private SdReportProfileUpdateRequest ReadProfileUpdateRequestV1(DeserializationStream stream)
        {
            // Same layout as the create request of the same version, with the profile id read
            // first as a 32-bit integer.
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            var penaltyTime = stream.ReadInt32();
            var speedSettings = stream.ReadCollection(ReadProfileSpeedSettingsV1);

            return new SdReportProfileUpdateRequest(
                id,
                name,
                penaltyTime,
                speedSettings,
                SdResultSortOrder.TotalScoreAscending);
        }

        private SdReportProfileUpdateRequest ReadProfileUpdateRequestV2(DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            var penaltyTime = stream.ReadInt32();
            IReadOnlyList<SdReportProfileSpeedSettingsDto> speedSettings = stream.ReadCollection(ReadProfileSpeedSettingsV1);
            // As in the V2 create reader, the sort-order byte trails the speed-settings
            // collection.
            var sortOrder = (SdResultSortOrder)stream.ReadByte();

            return new SdReportProfileUpdateRequest(
                id,
                name,
                penaltyTime,
                speedSettings,
                sortOrder);
        }

        private SdReportProfileChangesetRequest ReadProfileChangesetRequestV1(DeserializationStream stream)
        {
            // Read in order: the create list, the update list, then the id list. The first two may
            // be null, but the id list is read with the non-nullable collection reader.
            IReadOnlyList<SdReportProfileCreateRequest> createRequests = stream.ReadNullableCollection(ReadProfileCreateRequestV1);
            IReadOnlyList<SdReportProfileUpdateRequest> updateRequests = stream.ReadNullableCollection(ReadProfileUpdateRequestV1);
            IReadOnlyList<int> profileIds = stream.ReadCollection<int>(stream.ReadInt32);

            return new SdReportProfileChangesetRequest(
                createRequests,
                updateRequests,
                profileIds);
        }

        private SdReportProfileChangesetRequest ReadProfileChangesetRequestV2(DeserializationStream stream)
        {
            // The nested requests use the V2 layouts, so each create and update item must include
            // its trailing sort-order byte.
            IReadOnlyList<SdReportProfileCreateRequest> createRequests = stream.ReadNullableCollection(ReadProfileCreateRequestV2);
            IReadOnlyList<SdReportProfileUpdateRequest> updateRequests = stream.ReadNullableCollection(ReadProfileUpdateRequestV2);
            IReadOnlyList<int> profileIds = stream.ReadCollection<int>(stream.ReadInt32);

            return new SdReportProfileChangesetRequest(
                createRequests,
                updateRequests,
                profileIds);
        }

        private SdReportProfileCollectionResponse ReadProfileCollectionResponseV1(DeserializationStream stream)
        {
            // Two boolean flags come before the profile list, and the error message string comes
            // after it; V1 and V2 differ only in the reader used for each profile.
            var includeMetadata = stream.ReadBoolean();
            var includesProfileDetails = stream.ReadBoolean();
            // The profile list may be null. Each element is read with the V1 profile layout, which
            // has no sort order.
            IReadOnlyList<SdReportProfileDto> profiles = stream.ReadNullableCollection(ReadProfileV1);
            var errorMessage = stream.ReadString();

            return new SdReportProfileCollectionResponse(
                includeMetadata,
                includesProfileDetails,
                profiles,
                errorMessage);
        }

        private SdReportProfileCollectionResponse ReadProfileCollectionResponseV2(DeserializationStream stream)
        {
            var includeMetadata = stream.ReadBoolean();
            var includesProfileDetails = stream.ReadBoolean();
            // Each element here uses ReadProfileV2, so every profile in a version-2 response is
            // one byte longer than in version 1.
            IReadOnlyList<SdReportProfileDto> profiles = stream.ReadNullableCollection(ReadProfileV2);
            var errorMessage = stream.ReadString();

            return new SdReportProfileCollectionResponse(
                includeMetadata,
                includesProfileDetails,
                profiles,
                errorMessage);
        }

        private SdReportProfileDto ReadProfileV1(DeserializationStream stream)
        {
            // Wire order is id, name, role byte, optional asset id, then speed settings.
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            // The role is stored as a single byte and cast to PositionRole, so its value must fit
            // in one byte.
            var role = (PositionRole)stream.ReadByte();
            // The asset id is optional and is read as a nullable 32-bit integer through the
            // stream's nullable helper.
            var assetId = stream.ReadNullable(stream.ReadInt32);
            var speedSettings = stream.ReadCollection(ReadProfileSpeedSettingsV1);

            return new SdReportProfileDto(
                id,
                name,
                role,
                assetId,
                speedSettings,
                SdResultSortOrder.TotalScoreAscending);
        }

        private SdReportProfileDto ReadProfileV2(DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            var role = (PositionRole)stream.ReadByte();
            var assetId = stream.ReadNullable(stream.ReadInt32);
            var speedSettings = stream.ReadCollection(ReadProfileSpeedSettingsV1);
            // The sort order follows the speed-settings collection, matching where the V2 create
            // and update readers place it.
            var sortOrder = (SdResultSortOrder)stream.ReadByte();

            return new SdReportProfileDto(
                id,
                name,
                role,
                assetId,
                speedSettings,
                sortOrder);
        }

        /// <summary>
        /// Shared by every version. Each speed band is an integer lower bound followed by optional
        /// scoring settings.
        /// </summary>
        private SdReportProfileSpeedSettingsDto ReadProfileSpeedSettingsV1(DeserializationStream stream)
        {
            var lowerBound = stream.ReadInt32();
            // Scoring settings are read as a nullable class, so a speed band can carry no scoring
            // settings at all.
            var scoringSettings = stream.ReadNullableClass(ReadProfileScoringSettingsV1);

            return new SdReportProfileSpeedSettingsDto(lowerBound, scoringSettings);
        }

        private SdReportProfileScoringSettingsDto ReadProfileScoringSettingsV1(DeserializationStream stream)
        {
            // Nine optional scoring items are read in this fixed order and passed to the
            // constructor in the same order. Reordering any of them would shift every later read
            // onto another item's bytes.
            var breakDownCompliance = stream.ReadNullable(ReadProfileScoringSettingsItemV1);
            var harshBraking = stream.ReadNullable(ReadProfileScoringSettingsItemV1);
            var harshCornering = stream.ReadNullable(ReadProfileScoringSettingsItemV1);
            var inspectionReportCompliance = stream.ReadNullable(ReadProfileScoringSettingsItemV1);
            var tachographCompliance = stream.ReadNullable(ReadProfileScoringSettingsItemV1);
            var tailgating = stream.ReadNullable(ReadProfileScoringSettingsItemV1);
            var timeBasedSpeeding = stream.ReadNullable(ReadProfileScoringSettingsItemV1);
            var timeBeforSpeedChange = stream.ReadNullable(ReadProfileScoringSettingsItemV1);
            var timeOfDay = stream.ReadNullable(ReadProfileScoringSettingsItemV1);

            return new SdReportProfileScoringSettingsDto(
                breakDownCompliance,
                harshBraking,
                harshCornering,
                inspectionReportCompliance,
                tachographCompliance,
                tailgating,
                timeBasedSpeeding,
                timeBeforSpeedChange,
                timeOfDay);
        }

        private SdReportProfileScoringSettingsItemDto ReadProfileScoringSettingsItemV1(DeserializationStream stream)
        {
            // Each scoring item is a single 32-bit points value.
            var points = stream.ReadInt32();

            return new SdReportProfileScoringSettingsItemDto(points);
        }
    }
}
