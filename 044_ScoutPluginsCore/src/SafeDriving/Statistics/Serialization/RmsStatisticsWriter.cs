/*
 * Serializes RMS statistics and their settings, starting each with the current version byte and
 * writing fields in the exact order RmsStatisticsReader expects.
 */
namespace Scout.Plugins.Core.SafeDriving.Statistics.Serialization
{
	using Scout.Infrastructure.Serialization;
	using Scout.Plugins.Core.Statistics;

	public class RmsStatisticsWriter : ICustomWriter<IStatistics>,
	                                   ICustomWriter<IStatisticsSettings>
	{
		/// <summary>
		/// Written at the start of both statistics and settings records. Changing it requires
		/// matching branches in ReadSettings and ReadStatistics.
		/// </summary>
		public const byte Version = 5;

		public void Write(SerializationStream stream, IStatistics data)
		{
			// The as cast turns any IStatistics that is not an RmsStatistics into null before it
			// reaches WriteNullableClass.
			stream.WriteNullableClass(data as RmsStatistics, WriteStatistics);
		}

		public void Write(SerializationStream stream, IStatisticsSettings data)
		{
			stream.WriteNullableClass(data as RmsStatisticsSettings, WriteStatisticsSettings);
		}

		private static void WriteStatistics(SerializationStream stream, RmsStatistics data)
		{
			stream.Write(Version); //version
			stream.Write(data.HasData);
			stream.WriteNullableClass(data.Summary, WriteStatisticsProfile);
			// A null profile list or speed range list is written as an empty array instead.
			stream.WriteNullableArray(data.Profiles    ?? new RmsStatisticsProfile[0], WriteStatisticsProfile);
			stream.WriteNullableArray(data.SpeedRanges ?? new RmsStatisticsSpeedRange[0], WriteRmsStatisticsSpeedRange);
		}

		private static void WriteRmsStatisticsSpeedRange(SerializationStream stream, RmsStatisticsSpeedRange data)
		{
			stream.Write(data.Duration);
			stream.Write(data.MinSpeed);
			stream.Write(data.MaxSpeed);
		}

		private static void WriteStatisticsProfile(SerializationStream stream, RmsStatisticsProfile data)
		{
			stream.WriteNullableClass(data.SpeedProfile, WriteSpeedProfile);
			stream.Write(data.Duration);
			stream.Write(data.MileageKm);
			stream.Write(data.MaxSpeedKmh);
			stream.WriteNullableArray(data.Defiances ?? new RmsStatisticsDefiance[0], WriteDefiance);
		}
		
		private static void WriteDefiance(SerializationStream stream, RmsStatisticsDefiance data)
		{
			stream.Write(data.DefianceId);
			// The type is stored as a single byte, so an enum value must be between 0 and 255 to
			// come back unchanged.
			stream.Write((byte) data.DefianceType);
			stream.Write(data.Period);
			stream.WriteNullable(data.Location,      stream.Write);
			stream.WriteNullableClass(data.Geozone,  WriteGeozone);
			stream.WriteNullableClass(data.SpeedProfile, WriteSpeedProfile);
			stream.WriteNullable(data.MaxValue, stream.Write);
			// Always written, so every defiance in this format has the address-bearing layout that
			// ReadDefianceV3 reads.
			stream.Write(data.Address);
		}

		private static void WriteGeozone(SerializationStream stream, RmsGeozoneInfo data)
		{
			stream.Write(data.GeozoneId);
			stream.Write(data.Name);
		}

		private static void WriteSpeedProfile(SerializationStream stream, RmsSpeedProfileInfo data)
		{
			stream.Write(data.Id);
			stream.Write(data.Name);
		}

		private static void WriteStatisticsSettings(SerializationStream stream, RmsStatisticsSettings data)
		{
			stream.Write(Version);
			stream.WriteNullable(data.ReportProfileId, stream.Write);
			stream.Write(data.DrivingSafetyProfileId);
			stream.WriteCollection(data.SpeedProfilesIds, stream.Write);
			stream.Write(data.UnitId);
			// This trailing flag is what separates current-version settings from version 4
			// settings, which end before it.
			stream.Write(data.UseExclusionPeriods);
		}
	}
}
