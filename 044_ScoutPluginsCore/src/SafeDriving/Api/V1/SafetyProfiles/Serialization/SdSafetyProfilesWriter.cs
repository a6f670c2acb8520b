/*
 * Writes safety profile create, update, changeset and collection messages into a
 * SerializationStream. Each public Write passes its object, the shared Version and a private body
 * writer to WriteNullableClassWithVersion. Each body writer emits its fields in a fixed sequence
 * and hands nested settings to smaller helpers, using WriteNullableClass for optional objects and
 * collection calls for lists. The create, update and profile bodies end with the same five
 * settings blocks, so a change to one settings helper alters every message that embeds it.
 */
using Scout.Infrastructure.Serialization;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SafetyProfiles.Serialization
{
	public class SdSafetyProfilesWriter :
		ICustomWriter<SdSafetyProfileCreateRequest>,
		ICustomWriter<SdSafetyProfileUpdateRequest>,
		ICustomWriter<SdSafetyProfileCollectionResponse>,
		ICustomWriter<SdSafetyProfileChangesetRequest>
	{
		/// <summary>
		/// All four message types are sent with this single number, so their body layouts share one
		/// version.
		/// </summary>
		public const int Version = 2;

		public void Write(SerializationStream stream, SdSafetyProfileCreateRequest data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteProfileCreateRequest);
		}

		public void Write(SerializationStream stream, SdSafetyProfileUpdateRequest data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteProfileUpdateRequest);
		}

		public void Write(SerializationStream stream, SdSafetyProfileCollectionResponse data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteProfileCollectionResponse);
		}

		public void Write(SerializationStream stream, SdSafetyProfileChangesetRequest data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteProfileChangesetRequest);
		}

		/// <summary>
		/// Fields go out in this exact order with no names or tags, so whatever reads the stream
		/// must take them in the same order.
		/// </summary>
		void WriteProfileCreateRequest(SerializationStream stream, SdSafetyProfileCreateRequest dto)
		{
			stream.Write(dto.Name);
			stream.Write(dto.OutsideGeofenceText);
			stream.WriteNullableClass(dto.SpeedDefaultLimit, WriteSpeedLimit);
			stream.WriteNullableClass(dto.FilterSettings, WriteFilterSettings);
			stream.WriteNullableClass(dto.ScoringSettings, WriteScoringSettings);
			stream.WriteNullableClass(dto.ScoreValidationSettings, WriteScoreValidationSettings);
			stream.WriteNullableClass(dto.ScoreRangeSettings, WriteScoreRangeSettings);
		}

		/// <summary>
		/// Matches the create body except that Id is written first.
		/// </summary>
		void WriteProfileUpdateRequest(SerializationStream stream, SdSafetyProfileUpdateRequest dto)
		{
			stream.Write(dto.Id);
			stream.Write(dto.Name);
			stream.Write(dto.OutsideGeofenceText);
			stream.WriteNullableClass(dto.SpeedDefaultLimit, WriteSpeedLimit);
			stream.WriteNullableClass(dto.FilterSettings, WriteFilterSettings);
			stream.WriteNullableClass(dto.ScoringSettings, WriteScoringSettings);
			stream.WriteNullableClass(dto.ScoreValidationSettings, WriteScoreValidationSettings);
			stream.WriteNullableClass(dto.ScoreRangeSettings, WriteScoreRangeSettings);
		}

		/// <summary>
		/// Each list element goes through the create or update body writer directly, so only the
		/// changeset as a whole carries Version. The delete ids use WriteCollection rather than the
		/// nullable variant, with stream.Write passed as a method group for each int.
		/// </summary>
		void WriteProfileChangesetRequest(SerializationStream stream, SdSafetyProfileChangesetRequest request)
		{
			stream.WriteNullableCollection(request.CreatedProfiles, WriteProfileCreateRequest);
			stream.WriteNullableCollection(request.UpdatedProfiles, WriteProfileUpdateRequest);
			stream.WriteCollection(request.DeleteProfileIds, stream.Write);
		}

		void WriteProfileCollectionResponse(SerializationStream stream, SdSafetyProfileCollectionResponse response)
		{
			stream.Write(response.CanAddProfiles);
			stream.Write(response.IsSuccess);
			// A null Profiles list is swapped for an empty one, so a missing list is written the
			// same way as an empty list.
			stream.WriteNullableCollection(response.Profiles ?? new ReadOnlyList<SdSafetyProfileDto>(), WriteProfile);
			stream.Write(response.ErrorText);
		}

		void WriteProfile(SerializationStream stream, SdSafetyProfileDto dto)
		{
			stream.Write(dto.Id);
			stream.Write(dto.Name);
			// The role enum is narrowed to a single byte placed between Name and
			// OutsideGeofenceText. Apart from this byte, the layout matches the update body.
			stream.Write((byte)dto.PositionRole);
			stream.Write(dto.OutsideGeofenceText);
			stream.WriteNullableClass(dto.SpeedDefaultLimit, WriteSpeedLimit);
			stream.WriteNullableClass(dto.FilterSettings, WriteFilterSettings);
			stream.WriteNullableClass(dto.ScoringSettings, WriteScoringSettings);
			stream.WriteNullableClass(dto.ScoreValidationSettings, WriteScoreValidationSettings);
			stream.WriteNullableClass(dto.ScoreRangeSettings, WriteScoreRangeSettings);
		}


		void WriteFilterSettings(SerializationStream stream, SdSafetyProfileFilterSettingsDto dto)
		{
			stream.Write(dto.MinDefianceDuration);
		}

		void WriteScoreRangeSettings(SerializationStream stream, SdSafetyProfileScoreRangeSettingsDto dto)
		{
			stream.Write(dto.MinSatisfactoryScore);
			stream.Write(dto.MinGoodScore);
		}

		/// <summary>
		/// Writes the enabled flag and then five limit items in a fixed order. Each item is its own
		/// enabled flag followed by its limit value.
		/// </summary>
		void WriteScoreValidationSettings(SerializationStream stream, SdSafetyProfileScoreValidationSettingsDto dto)
		{
			stream.Write(dto.IsScoreValidationEnabled);
			WriteScoreValidationSettingsItem(stream, dto.MinMileageKm);
			WriteScoreValidationSettingsItem(stream, dto.MaxAccelerationDefianceCountPer100Km);
			WriteScoreValidationSettingsItem(stream, dto.MaxBrakingDefianceCountPer100Km);
			WriteScoreValidationSettingsItem(stream, dto.MaxTurningLeftDefianceCountPer100Km);
			WriteScoreValidationSettingsItem(stream, dto.MaxTurningRightDefianceCountPer100Km);
		}

		void WriteScoreValidationSettingsItem(SerializationStream stream, SdSafetyProfileScoreValidationSettingsItemDto dto)
		{
			stream.Write(dto.IsEnabled);
			stream.Write(dto.ValidationLimitValue);
		}

		/// <summary>
		/// Writes nine items whose names and order match the report profile scoring settings. Each
		/// item is a penalty coefficient followed by a scoring weight, so the block holds eighteen
		/// values.
		/// </summary>
		void WriteScoringSettings(SerializationStream stream, SdSafetyProfileScoringSettingsDto dto)
		{
			WriteScoringSettingsItem(stream, dto.AllowedSpeedDefianceDurationPercent);
			WriteScoringSettingsItem(stream, dto.CriticalSpeedDefianceDurationPercent);
			WriteScoringSettingsItem(stream, dto.AccelerationDefianceCountPer100Km);
			WriteScoringSettingsItem(stream, dto.BrakingDefianceCountPer100Km);
			WriteScoringSettingsItem(stream, dto.TurningLeftDefianceCountPer100Km);
			WriteScoringSettingsItem(stream, dto.TurningRightDefianceCountPer100Km);
			WriteScoringSettingsItem(stream, dto.SeatBeltDefianceDurationPercent);
			WriteScoringSettingsItem(stream, dto.BeamsDefianceDurationPercent);
			WriteScoringSettingsItem(stream, dto.MotorRotationDefianceCountPerHour);
		}

		void WriteScoringSettingsItem(SerializationStream stream, SdSafetyProfileScoringSettingsItemDto dto)
		{
			stream.Write(dto.PenaltyPointCoefficient);
			stream.Write(dto.ScoringWeight);
		}

		/// <summary>
		/// The allowed speed is written before the critical speed.
		/// </summary>
		void WriteSpeedLimit(SerializationStream stream, SdSafetyProfileSpeedLimitDto speedLimitDto)
		{
			stream.Write(speedLimitDto.AllowedSpeedKmh);
			stream.Write(speedLimitDto.CriticalSpeedKmh);
		}
	}
}
