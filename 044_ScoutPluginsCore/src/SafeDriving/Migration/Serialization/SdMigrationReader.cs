/*
 * Rebuilds the three kinds of migration profile lists from a DeserializationStream. Each interface
 * implementation gives ReadNullableCollection a per-item method, which pulls values with typed
 * reads and builds one DTO. The stream carries no field names or tags. Each item method must
 * therefore consume values in exactly the order and with exactly the types that the matching Write
 * overload in SdMigrationWriter produced, or every later value lands in the wrong field.
 * ReadNullableCollection, not this class, deals with the collection-level null case.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Migration.Serialization {
	/// <summary>
	/// Implements ICustomReader three times, once per element type. The implementations are
	/// explicit, so callers reach them only through an
	/// ICustomReader&lt;IReadOnlyCollection&lt;T&gt;&gt; reference.
	/// </summary>
	public class SdMigrationReader
		: ICustomReader<IReadOnlyCollection<SdReportProfileMigrationDto>> 
		, ICustomReader<IReadOnlyCollection<SdSafetyProfileMigrationDto>>
		, ICustomReader<IReadOnlyCollection<SdSpeedProfileMigrationDto>> {

		IReadOnlyCollection<SdReportProfileMigrationDto> ICustomReader<IReadOnlyCollection<SdReportProfileMigrationDto>>.Read(
			DeserializationStream stream) {
			return stream.ReadNullableCollection(ReadReportProfile);
		}

		IReadOnlyCollection<SdSafetyProfileMigrationDto> ICustomReader<IReadOnlyCollection<SdSafetyProfileMigrationDto>>.Read(
			DeserializationStream stream) {
			return stream.ReadNullableCollection(ReadSafetyProfile);
		}

		IReadOnlyCollection<SdSpeedProfileMigrationDto> ICustomReader<IReadOnlyCollection<SdSpeedProfileMigrationDto>>.Read(
			DeserializationStream stream) {
			return stream.ReadNullableCollection(ReadSpeedProfile);
		}

		/// <summary>
		/// Reads seven values: Id, Name, CompanyId, TimestampUtc, DataVersion, Data and Scopes.
		/// These follow the constructor's parameter order and the report-profile Write overload,
		/// and locals hold them until the single constructor call.
		/// </summary>
		private SdReportProfileMigrationDto ReadReportProfile(DeserializationStream stream) {
			var id = stream.ReadInt32();
			var name = stream.ReadString();
			var companyId = stream.ReadInt32();
			var timestampUTC = stream.ReadDateTime();
			var dataVersion = stream.ReadInt32();
			var data = stream.ReadString();
			var scopes = stream.ReadString();

			return new SdReportProfileMigrationDto(id, name, companyId, timestampUTC, dataVersion, data, scopes);
		}

		/// <summary>
		/// Reads 39 values, one per DTO property, but not in the DTO's declaration order. CompanyId
		/// comes third, and then come the two speeds, the coefficients and weights, the score
		/// minimums, seat belt, beams, engine and rotation pairs, the duration, five analysis
		/// doubles, six flags, the timestamp and the scopes.
		/// </summary>
		private SdSafetyProfileMigrationDto ReadSafetyProfile(DeserializationStream stream) {
			var id = stream.ReadInt32();
			var name = stream.ReadString();
			var companyId = stream.ReadInt32();

			// Each position needs the same read type the writer used there. Speeds, the duration
			// and the analysis thresholds are doubles, while coefficients, weights and minimums
			// are Int32.
			var allowedSpeed = stream.ReadDouble();
			var criticalSpeed = stream.ReadDouble();
			var allowedSpeedOverdraftCoef = stream.ReadInt32();
			var criticalSpeedOverdraftCoef = stream.ReadInt32();
			var accelerationsCoef = stream.ReadInt32();
			var brackingsCoef = stream.ReadInt32();

			var speedRegimeWeight = stream.ReadInt32();
			var criticalSpeedRegimeWeight = stream.ReadInt32();
			var accelerationsRegimeWeight = stream.ReadInt32();
			var brackingsRegimeWeight = stream.ReadInt32();

			var goodMinimum = stream.ReadInt32();
			var satisfactorilyMinimum = stream.ReadInt32();

			var seatBeltCoef = stream.ReadInt32();
			var beamsCoef = stream.ReadInt32();

			var seatBeltRegimeWeight = stream.ReadInt32();
			var beamsRegimeWeight = stream.ReadInt32();

			var engineRevolutionsCoef = stream.ReadInt32();
			var engineRevolutionsRegimeWeight = stream.ReadInt32();

			var rotationsLeftCoef = stream.ReadInt32();
			var rotationsRightCoef = stream.ReadInt32();
			var rotationsLeftRegimeWeight = stream.ReadInt32();
			var rotationsRightRegimeWeight = stream.ReadInt32();

			var defianceMinDurationSec = stream.ReadDouble();

			var minAnalysisMileageKm = stream.ReadDouble();
			var sharpBrakings100Km = stream.ReadDouble();
			var sharpAccelerations100Km = stream.ReadDouble();
			var sharpLeftTurns100Km = stream.ReadDouble();
			var sharpRightTurns100Km = stream.ReadDouble();

			// The overall mark-analysis flag comes first. The rest follow the same subject order
			// as the analysis doubles above: mileage, brakings, accelerations, left turns, right
			// turns.
			var markAnalysisIsOn = stream.ReadBoolean();
			var minMileageAnalysisIsOn = stream.ReadBoolean();
			var sharpBrakingsAnalysisIsOn = stream.ReadBoolean();
			var sharpAccelerationsAnalysisIsOn = stream.ReadBoolean();
			var sharpLeftTurnsAnalysisIsOn = stream.ReadBoolean();
			var sharpRightTurnsAnalysisIsOn = stream.ReadBoolean();

			var timestampUtc = stream.ReadDateTime();
			var scopes = stream.ReadString();

			// The order of assignments in this initializer does not affect the stream; only the
			// read order above does. The seatBeltRegimeWeight local goes to SeatBeltRegimeWeigth.
			return new SdSafetyProfileMigrationDto {
				Id = id,
				Name = name,
				AllowedSpeed = allowedSpeed,
				CriticalSpeed = criticalSpeed,
				AllowedSpeedOverdraftCoef = allowedSpeedOverdraftCoef,
				CriticalSpeedOverdraftCoef = criticalSpeedOverdraftCoef,
				AccelerationsCoef = accelerationsCoef,
				BrackingsCoef = brackingsCoef,
				SpeedRegimeWeight = speedRegimeWeight,
				CriticalSpeedRegimeWeight = criticalSpeedRegimeWeight,
				AccelerationsRegimeWeight = accelerationsRegimeWeight,
				BrackingsRegimeWeight = brackingsRegimeWeight,
				GoodMinimum = goodMinimum,
				SatisfactorilyMinimum = satisfactorilyMinimum,
				CompanyId = companyId,
				SeatBeltCoef = seatBeltCoef,
				BeamsCoef = beamsCoef,
				SeatBeltRegimeWeigth = seatBeltRegimeWeight,
				BeamsRegimeWeight = beamsRegimeWeight,
				EngineRevolutionsCoef = engineRevolutionsCoef,
				EngineRevolutionsRegimeWeight = engineRevolutionsRegimeWeight,
				RotationsLeftCoef = rotationsLeftCoef,
				RotationsRightCoef = rotationsRightCoef,
				RotationsLeftRegimeWeight = rotationsLeftRegimeWeight,
				RotationsRightRegimeWeight = rotationsRightRegimeWeight,
				DefianceMinDurationSec = defianceMinDurationSec,
				AnalysisMinMileageKm = minAnalysisMileageKm,
				AnalysisSharpBrakings100Km = sharpBrakings100Km,
				AnalysisSharpAccelerations100Km = sharpAccelerations100Km,
				AnalysisSharpLeftTurns100Km = sharpLeftTurns100Km,
				AnalysisSharpRightTurns100Km = sharpRightTurns100Km,
				MarkAnalysisIsOn = markAnalysisIsOn,
				MinMileageAnalysisIsOn = minMileageAnalysisIsOn,
				SharpBrakingsAnalysisIsOn = sharpBrakingsAnalysisIsOn,
				SharpAccelerationsAnalysisIsOn = sharpAccelerationsAnalysisIsOn,
				SharpLeftTurnsAnalysisIsOn = sharpLeftTurnsAnalysisIsOn,
				SharpRightTurnsAnalysisIsOn = sharpRightTurnsAnalysisIsOn,
				TimestampUtc = timestampUtc,
				Scopes = scopes
			};
		}

		/// <summary>
		/// The speed-profile layout differs from the safety profile. The two speeds follow Id
		/// directly, Name is fourth, and Geofences is a single string read last.
		/// </summary>
		private SdSpeedProfileMigrationDto ReadSpeedProfile(DeserializationStream stream) {
			var id = stream.ReadInt32();
			var allowedSpeed = stream.ReadDouble();
			var criticalSpeed = stream.ReadDouble();
			var name = stream.ReadString();
			var companyId = stream.ReadInt32();
			var timestampUtc = stream.ReadDateTime();
			var scopes = stream.ReadString();
			var geofences = stream.ReadString();

			return new SdSpeedProfileMigrationDto {
				Id = id,
				AllowedSpeed = allowedSpeed,
				CriticalSpeed = criticalSpeed,
				Name = name,
				CompanyId = companyId,
				TimestampUtc = timestampUtc,
				Scopes = scopes,
				Geofences = geofences
			};
		}
	}
}
