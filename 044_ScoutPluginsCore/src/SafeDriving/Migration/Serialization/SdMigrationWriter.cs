/*
 * Writes the three kinds of migration profile lists to a SerializationStream, mirroring
 * SdMigrationReader. Each public Write hands its collection and the Write method group to
 * WriteNullableCollection. Overload resolution then binds the group to the private overload whose
 * DTO parameter matches the element type. The private overloads emit every field in a fixed,
 * untagged order, and the reader's item methods must follow that order value for value.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Migration.Serialization
{
	public sealed class SdMigrationWriter
		: ICustomWriter<IReadOnlyCollection<SdReportProfileMigrationDto>>
		, ICustomWriter<IReadOnlyCollection<SdSafetyProfileMigrationDto>>
		, ICustomWriter<IReadOnlyCollection<SdSpeedProfileMigrationDto>>
	{
		/// <summary>
		/// The order here is the constructor parameter order of SdReportProfileMigrationDto, which
		/// ReadReportProfile relies on.
		/// </summary>
		private void Write(SerializationStream stream, SdReportProfileMigrationDto dto)
		{
			stream.Write(dto.Id);
			stream.Write(dto.Name);
			stream.Write(dto.CompanyId);
			stream.Write(dto.TimestampUtc);
			stream.Write(dto.DataVersion);
			stream.Write(dto.Data);
			stream.Write(dto.Scopes);
		}

		/// <summary>
		/// CompanyId is written third, not where the DTO declares it, to match ReadSafetyProfile. A
		/// new field has to go in at the same position here and in the reader, with the same value
		/// type.
		/// </summary>
		private void Write(SerializationStream stream, SdSafetyProfileMigrationDto dto)
		{
			stream.Write(dto.Id);
			stream.Write(dto.Name);
			stream.Write(dto.CompanyId);

			stream.Write(dto.AllowedSpeed);
			stream.Write(dto.CriticalSpeed);
			stream.Write(dto.AllowedSpeedOverdraftCoef);
			stream.Write(dto.CriticalSpeedOverdraftCoef);
			stream.Write(dto.AccelerationsCoef);
			stream.Write(dto.BrackingsCoef);

			stream.Write(dto.SpeedRegimeWeight);
			stream.Write(dto.CriticalSpeedRegimeWeight);
			stream.Write(dto.AccelerationsRegimeWeight);
			stream.Write(dto.BrackingsRegimeWeight);

			stream.Write(dto.GoodMinimum);
			stream.Write(dto.SatisfactorilyMinimum);

			stream.Write(dto.SeatBeltCoef);
			stream.Write(dto.BeamsCoef);

			stream.Write(dto.SeatBeltRegimeWeigth);
			stream.Write(dto.BeamsRegimeWeight);

			stream.Write(dto.EngineRevolutionsCoef);
			stream.Write(dto.EngineRevolutionsRegimeWeight);

			stream.Write(dto.RotationsLeftCoef);
			stream.Write(dto.RotationsRightCoef);
			stream.Write(dto.RotationsLeftRegimeWeight);
			stream.Write(dto.RotationsRightRegimeWeight);

			stream.Write(dto.DefianceMinDurationSec);

			stream.Write(dto.AnalysisMinMileageKm);
			stream.Write(dto.AnalysisSharpBrakings100Km);
			stream.Write(dto.AnalysisSharpAccelerations100Km);
			stream.Write(dto.AnalysisSharpLeftTurns100Km);
			stream.Write(dto.AnalysisSharpRightTurns100Km);

			stream.Write(dto.MarkAnalysisIsOn);
			stream.Write(dto.MinMileageAnalysisIsOn);
			stream.Write(dto.SharpBrakingsAnalysisIsOn);
			stream.Write(dto.SharpAccelerationsAnalysisIsOn);
			stream.Write(dto.SharpLeftTurnsAnalysisIsOn);
			stream.Write(dto.SharpRightTurnsAnalysisIsOn);

			stream.Write(dto.TimestampUtc);
			stream.Write(dto.Scopes);
		}

		/// <summary>
		/// Writes eight values, with Name after the two speeds, mirroring ReadSpeedProfile.
		/// </summary>
		private void Write(SerializationStream stream, SdSpeedProfileMigrationDto data)
		{
			stream.Write(data.Id);
			stream.Write(data.AllowedSpeed);
			stream.Write(data.CriticalSpeed);
			stream.Write(data.Name);
			stream.Write(data.CompanyId);
			stream.Write(data.TimestampUtc);
			stream.Write(data.Scopes);
			stream.Write(data.Geofences);
		}
		
		/// <summary>
		/// The Write method group binds to the private overload taking SdReportProfileMigrationDto.
		/// In the next two methods it binds to the safety-profile and speed-profile overloads in
		/// the same way.
		/// </summary>
		public void Write(SerializationStream stream, IReadOnlyCollection<SdReportProfileMigrationDto> data) {
			stream.WriteNullableCollection(data, Write);
		}

		public void Write(SerializationStream stream, IReadOnlyCollection<SdSafetyProfileMigrationDto> data) {
			stream.WriteNullableCollection(data, Write);
		}

		public void Write(SerializationStream stream, IReadOnlyCollection<SdSpeedProfileMigrationDto> data) {
			stream.WriteNullableCollection(data, Write);
		}
	}
}
