/*
 * Deserializes safety-profile create, update, changeset and collection-response messages from a
 * DeserializationStream. Each explicit Read hands the stream to ReadNullableClassWithVersion,
 * whose callback receives the version as a byte. A private dispatcher then picks the V1 or V2 body
 * reader and throws SerializationException for any other version. The two versions differ only in
 * whether a description string is present on the wire; the V1 readers set description to null.
 * Nested settings are read by shared helpers in a fixed field order, so every read sequence here
 * must match the writer's byte layout exactly.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles.Serialization
{
    /// <summary>
    /// One instance serves four message types through explicit interface implementations, so each
    /// Read overload is reachable only through an ICustomReader&lt;T&gt; reference, not directly on
    /// the class type.
    /// </summary>
    public class SdSafetyProfilesReader :
        ICustomReader<SdSafetyProfileCreateRequest>,
        ICustomReader<SdSafetyProfileUpdateRequest>,
        ICustomReader<SdSafetyProfileCollectionResponse>,
        ICustomReader<SdSafetyProfileChangesetRequest>
    {
        SdSafetyProfileCreateRequest ICustomReader<SdSafetyProfileCreateRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadProfileCreateRequest);
        }

        SdSafetyProfileUpdateRequest ICustomReader<SdSafetyProfileUpdateRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadProfileUpdateRequest);
        }

        /// <summary>
        /// Only the changeset as a whole carries a version byte. Its nested create and update items
        /// have none of their own, so the changeset version alone decides which item body layout is
        /// read.
        /// </summary>
        SdSafetyProfileChangesetRequest ICustomReader<SdSafetyProfileChangesetRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadProfileChangesetRequest);
        }

        /// <summary>
        /// The response version also fixes the layout of every profile in the list, because each
        /// profile is read by ReadProfileV1 or ReadProfileV2 without a per-item version.
        /// </summary>
        SdSafetyProfileCollectionResponse ICustomReader<SdSafetyProfileCollectionResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadProfileCollectionResponse);
        }

        private SdSafetyProfileCreateRequest ReadProfileCreateRequest(DeserializationStream stream, byte version)
        {
            // Version 1 and 2 select the matching body reader. Any other byte, such as 3 or 0,
            // falls to default and throws before any body field is consumed. Supporting a new
            // version needs both a case here and a new body reader.
            switch (version)
            {
                case 1:
                    return ReadProfileCreateRequestV1(stream);

                case 2:
                    return ReadProfileCreateRequestV2(stream);

                default:
                    // The exception carries no message, so callers only learn that the version
                    // byte was not one of the handled values.
                    throw new SerializationException();
            }
        }

        /// <summary>
        /// Follows the same version rule as the create dispatcher: 1 and 2 are accepted, and
        /// anything else throws.
        /// </summary>
        private SdSafetyProfileUpdateRequest ReadProfileUpdateRequest(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return ReadProfileUpdateRequestV1(stream);

                case 2:
                    return ReadProfileUpdateRequestV2(stream);

                default:
                    throw new SerializationException();
            }
        }

        /// <summary>
        /// Follows the same version rule as the create dispatcher, but applied to the whole
        /// changeset.
        /// </summary>
        private SdSafetyProfileChangesetRequest ReadProfileChangesetRequest(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return ReadProfileChangesetRequestV1(stream);

                case 2:
                    return ReadProfileChangesetRequestV2(stream);

                default:
                    throw new SerializationException();
            }
        }

        /// <summary>
        /// Follows the same version rule as the create dispatcher, but applied to the response and
        /// to every profile in it.
        /// </summary>
        private SdSafetyProfileCollectionResponse ReadProfileCollectionResponse(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return ReadProfileCollectionResponseV1(stream);

                case 2:
                    return ReadProfileCollectionResponseV2(stream);

                default:
                    throw new SerializationException();
            }
        }

        private SdSafetyProfileCreateRequest ReadProfileCreateRequestV1(DeserializationStream stream)
        {
            // The V1 layout has the name followed directly by five nullable settings blocks.
            // Reading a description string here would shift every later field and corrupt the
            // result.
            var name = stream.ReadString();
            //ignore description
            var speedLimit = stream.ReadNullableClass(ReadSpeedLimitV1);
            var filterSettings = stream.ReadNullableClass(ReadFilterSettingsV1);
            var scoringSettings = stream.ReadNullableClass(ReadScoringSettingsV1);
            var scoreValidationSettings = stream.ReadNullableClass(ReadScoreValidationSettingsV1);
            var scoreRangeSettings = stream.ReadNullableClass(ReadScoreRangeSettingsV1);

            // Objects built from V1 input always carry a null description, so downstream code must
            // accept that.
            return
                 new SdSafetyProfileCreateRequest(
                     name,
                     null, // description
                     speedLimit,
                     filterSettings,
                     scoringSettings,
                     scoreValidationSettings,
                     scoreRangeSettings
                 );
        }

        private SdSafetyProfileCreateRequest ReadProfileCreateRequestV2(DeserializationStream stream)
        {
            // The V2 layout is name, then description, then the same five settings blocks. The
            // nested settings use the same V1 helper layouts in both message versions.
            var name = stream.ReadString();
            var description = stream.ReadString();
            var speedLimit = stream.ReadNullableClass(ReadSpeedLimitV1);
            var filterSettings = stream.ReadNullableClass(ReadFilterSettingsV1);
            var scoringSettings = stream.ReadNullableClass(ReadScoringSettingsV1);
            var scoreValidationSettings = stream.ReadNullableClass(ReadScoreValidationSettingsV1);
            var scoreRangeSettings = stream.ReadNullableClass(ReadScoreRangeSettingsV1);

            return
                 new SdSafetyProfileCreateRequest(
                     name,
                     description,
                     speedLimit,
                     filterSettings,
                     scoringSettings,
                     scoreValidationSettings,
                     scoreRangeSettings
                 );
        }

        private SdSafetyProfileUpdateRequest ReadProfileUpdateRequestV1(DeserializationStream stream)
        {
            // The profile id comes first as an Int32, ahead of the name. Otherwise the field
            // sequence is the create-request V1 sequence.
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            //ignore description
            var speedLimit = stream.ReadNullableClass(ReadSpeedLimitV1);
            var filterSettings = stream.ReadNullableClass(ReadFilterSettingsV1);
            var scoringSettings = stream.ReadNullableClass(ReadScoringSettingsV1);
            var scoreValidationSettings = stream.ReadNullableClass(ReadScoreValidationSettingsV1);
            var scoreRangeSettings = stream.ReadNullableClass(ReadScoreRangeSettingsV1);

            return
                 new SdSafetyProfileUpdateRequest(
                     id,
                     name,
                     null, // description
                     speedLimit,
                     filterSettings,
                     scoringSettings,
                     scoreValidationSettings,
                     scoreRangeSettings
                 );
        }

        private SdSafetyProfileUpdateRequest ReadProfileUpdateRequestV2(DeserializationStream stream)
        {
            // The id is followed by name and description, in the same order as the create-request
            // V2 layout.
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            var description = stream.ReadString();
            var speedLimit = stream.ReadNullableClass(ReadSpeedLimitV1);
            var filterSettings = stream.ReadNullableClass(ReadFilterSettingsV1);
            var scoringSettings = stream.ReadNullableClass(ReadScoringSettingsV1);
            var scoreValidationSettings = stream.ReadNullableClass(ReadScoreValidationSettingsV1);
            var scoreRangeSettings = stream.ReadNullableClass(ReadScoreRangeSettingsV1);

            return
                 new SdSafetyProfileUpdateRequest(
                     id,
                     name,
                     description,
                     speedLimit,
                     filterSettings,
                     scoringSettings,
                     scoreValidationSettings,
                     scoreRangeSettings
                 );
        }

        private SdSafetyProfileChangesetRequest ReadProfileChangesetRequestV1(DeserializationStream stream)
        {
            // Three parts are read in a fixed order: created, then updated, then deleted. Created
            // and updated items use the V1 request bodies. Deleted entries are bare Int32 ids,
            // read by the stream's own ReadInt32 method group.
            var created = stream.ReadNullableCollection(ReadProfileCreateRequestV1);
            var updated = stream.ReadNullableCollection(ReadProfileUpdateRequestV1);
            var deleted = stream.ReadCollection(stream.ReadInt32);

            return new SdSafetyProfileChangesetRequest(created, updated, deleted);
        }

        private SdSafetyProfileChangesetRequest ReadProfileChangesetRequestV2(DeserializationStream stream)
        {
            // This differs from V1 only in the item readers. Created and updated items here expect
            // a description string after the name, while the deleted ids are read exactly as in
            // V1.
            var created = stream.ReadNullableCollection(ReadProfileCreateRequestV2);
            var updated = stream.ReadNullableCollection(ReadProfileUpdateRequestV2);
            var deleted = stream.ReadCollection(stream.ReadInt32);

            return new SdSafetyProfileChangesetRequest(created, updated, deleted);
        }

        private SdSafetyProfileCollectionResponse ReadProfileCollectionResponseV1(DeserializationStream stream)
        {
            // Two boolean flags precede the profile list, and the language string follows it. The
            // list therefore has to be consumed to its exact end before the language can be read
            // correctly.
            var security = stream.ReadBoolean();
            var canManage = stream.ReadBoolean();
            var profiles = stream.ReadNullableCollection(ReadProfileV1);
            var language = stream.ReadString();
            return new SdSafetyProfileCollectionResponse(security, canManage, profiles, language);
        }

        private SdSafetyProfileCollectionResponse ReadProfileCollectionResponseV2(DeserializationStream stream)
        {
            var security = stream.ReadBoolean();
            var canManage = stream.ReadBoolean();
            // The response layout matches V1 except that each profile is read with ReadProfileV2,
            // which includes a description.
            var profiles = stream.ReadNullableCollection(ReadProfileV2);
            var language = stream.ReadString();
            return new SdSafetyProfileCollectionResponse(security, canManage, profiles, language);
        }

        private SdSafetyProfileDto ReadProfileV1(DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            // The role is a single byte cast straight to PositionRole. The cast accepts any byte
            // value, whether or not the enum defines a member for it.
            var editableByRole = (PositionRole)stream.ReadByte();
            // ignore description
            var speedLimit = stream.ReadNullableClass(ReadSpeedLimitV1);
            var filterSettings = stream.ReadNullableClass(ReadFilterSettingsV1);
            var scoringSettings = stream.ReadNullableClass(ReadScoringSettingsV1);
            var scoreValidationSettings = stream.ReadNullableClass(ReadScoreValidationSettingsV1);
            var scoreRangeSettings = stream.ReadNullableClass(ReadScoreRangeSettingsV1);

            return
                new SdSafetyProfileDto(
                    id,
                    name,
                    editableByRole,
                    null, // description
                    speedLimit,
                    filterSettings,
                    scoringSettings,
                    scoreValidationSettings,
                    scoreRangeSettings
                );
        }

        private SdSafetyProfileDto ReadProfileV2(DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            var editableByRole = (PositionRole)stream.ReadByte();
            // In the profile DTO the description follows the role byte. This differs from the
            // requests, where the description sits directly after the name.
            var description = stream.ReadString();
            var speedLimit = stream.ReadNullableClass(ReadSpeedLimitV1);
            var filterSettings = stream.ReadNullableClass(ReadFilterSettingsV1);
            var scoringSettings = stream.ReadNullableClass(ReadScoringSettingsV1);
            var scoreValidationSettings = stream.ReadNullableClass(ReadScoreValidationSettingsV1);
            var scoreRangeSettings = stream.ReadNullableClass(ReadScoreRangeSettingsV1);

            return
                new SdSafetyProfileDto(
                    id,
                    name,
                    editableByRole,
                    description,
                    speedLimit,
                    filterSettings,
                    scoringSettings,
                    scoreValidationSettings,
                    scoreRangeSettings
                );
        }

        /// <summary>
        /// A filter settings block holds exactly one TimeSpan, passed positionally as the only
        /// constructor argument.
        /// </summary>
        private SdSafetyProfileFilterSettingsDto ReadFilterSettingsV1(DeserializationStream stream)
        {
            return new SdSafetyProfileFilterSettingsDto(
                stream.ReadTimeSpan());
        }

        /// <summary>
        /// The block is read as two consecutive Int32 values with no version of its own. No check
        /// relates the two values to each other.
        /// </summary>
        private SdSafetyProfileScoreRangeSettingsDto ReadScoreRangeSettingsV1(DeserializationStream stream)
        {
            // The minimum satisfactory score is read before the minimum good score, both as Int32.
            return new SdSafetyProfileScoreRangeSettingsDto(
                minSatisfactoryScore: stream.ReadInt32(),
                minGoodScore: stream.ReadInt32());
        }

        /// <summary>
        /// One validation block amounts to eleven reads: the enabled flag, then five
        /// flag-and-double pairs from ReadScoreValidationSettingsItemV1.
        /// </summary>
        private SdSafetyProfileScoreValidationSettingsDto ReadScoreValidationSettingsV1(DeserializationStream stream)
        {
            // Five validation items follow the enabled flag in fixed order: minimum mileage, then
            // the acceleration, braking, left and right turning defiance counts per 100 km.
            return new SdSafetyProfileScoreValidationSettingsDto(
                isScoreValidationEnabled: stream.ReadBoolean(),
                minMileageKm: ReadScoreValidationSettingsItemV1(stream),
                maxAccelerationDefianceCountPer100Km: ReadScoreValidationSettingsItemV1(stream),
                maxBrakingDefianceCountPer100Km: ReadScoreValidationSettingsItemV1(stream),
                maxTurningLeftDefianceCountPer100Km: ReadScoreValidationSettingsItemV1(stream),
                maxTurningRightDefianceCountPer100Km: ReadScoreValidationSettingsItemV1(stream));
        }

        /// <summary>
        /// Each item is a boolean enabled flag followed by a double limit. The limit is read even
        /// when the flag is false, so the field layout stays fixed.
        /// </summary>
        private SdSafetyProfileScoreValidationSettingsItemDto ReadScoreValidationSettingsItemV1(DeserializationStream stream)
        {
            return new SdSafetyProfileScoreValidationSettingsItemDto(
                isEnabled: stream.ReadBoolean(),
                validationLimitValue: stream.ReadDouble());
        }

        /// <summary>
        /// One scoring block amounts to eighteen Int32 reads, two for each of the nine items.
        /// Inserting or reordering an item shifts every later value.
        /// </summary>
        private SdSafetyProfileScoringSettingsDto ReadScoringSettingsV1(DeserializationStream stream)
        {
            // Nine scoring items are read in this fixed order; each is a pair of Int32 values,
            // penalty point coefficient first and scoring weight second.
            return new SdSafetyProfileScoringSettingsDto(
                allowedSpeedDefianceDurationPercent: ReadScoringSettingsItemV1(stream),
                criticalSpeedDefianceDurationPercent: ReadScoringSettingsItemV1(stream),
                accelerationDefianceCountPer100Km: ReadScoringSettingsItemV1(stream),
                brakingDefianceCountPer100Km: ReadScoringSettingsItemV1(stream),
                turningLeftDefainceCountPer100Km: ReadScoringSettingsItemV1(stream),
                turningRightDefianceCountPer100Km: ReadScoringSettingsItemV1(stream),
                seatBeltDefianceDurationPercent: ReadScoringSettingsItemV1(stream),
                beamsDefianceDurationPercent: ReadScoringSettingsItemV1(stream),
                motorRotationDefianceCountPerHour: ReadScoringSettingsItemV1(stream));
        }

        /// <summary>
        /// The named arguments are evaluated left to right, so the coefficient is taken from the
        /// stream before the weight.
        /// </summary>
        private SdSafetyProfileScoringSettingsItemDto ReadScoringSettingsItemV1(DeserializationStream stream)
        {
            return new SdSafetyProfileScoringSettingsItemDto(
                penaltyPointCoefficient: stream.ReadInt32(),
                scoringWeight: stream.ReadInt32());
        }

        private SdSafetyProfileSpeedLimitDto ReadSpeedLimitV1(DeserializationStream stream)
        {
            // The allowed speed is read before the critical speed; both are doubles with no unit
            // or range enforced here.
            return new SdSafetyProfileSpeedLimitDto(
                allowedSpeedKmh: stream.ReadDouble(),
                criticalSpeedKmh: stream.ReadDouble());
        }
    }
}
