/*
 * Deserializes RMS statistics and their settings from a DeserializationStream in the field order
 * that RmsStatisticsWriter produces. Each top-level record starts with a version byte that selects
 * its layout. Settings accept version 4 and the writer's current version, and statistics accept
 * versions 1 to 5. Reading statistics goes from the totals down to the per-profile entries, their
 * defiances and the speed ranges. Geozone and speed profile records use shared helpers. The stream
 * carries no field names, so every field must be read in exactly the order it was written.
 */
namespace Scout.Plugins.Core.SafeDriving.Statistics.Serialization
{
	#region

	using System;
	using System.Runtime.Serialization;
	using Scout.Infrastructure.Geo;
	using Scout.Infrastructure.Serialization;
	using Scout.Plugins.Core.SafeDriving.Reports.Rmsd;
	using Scout.Plugins.Core.Statistics;

	#endregion

	public class RmsStatisticsReader : ICustomReader<IStatistics>,
	                                   ICustomReader<IStatisticsSettings>
	{
		/// <summary>
		/// Passes ReadStatistics to ReadNullableClass, the counterpart of the writer's
		/// WriteNullableClass call.
		/// </summary>
		IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadStatistics);
		}

		IStatisticsSettings ICustomReader<IStatisticsSettings>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadSettings);
		}

		private static RmsStatisticsSettings ReadSettings(DeserializationStream stream)
		{
			// The version byte comes first, and it decides whether a trailing exclusion-periods
			// flag follows.
			var version = stream.ReadByte();

			if (version == 4)
			{
				var reportProfileId              = stream.ReadNullable(stream.ReadInt32);
				var drivingSafetyProfileId       = stream.ReadInt32();
				var speedProfilesIds             = stream.ReadCollection(stream.ReadInt32);
				var unitId                       = stream.ReadInt32();
				// Version 4 records carry no exclusion-periods flag, so the flag is set to false.
				var settings = new RmsStatisticsSettings(reportProfileId, drivingSafetyProfileId, speedProfilesIds, unitId, false);
				return settings;
			}

			// This check is tied to the writer's constant. If Version is raised, records stored as
			// 5 no longer match here and reach the exception unless a branch is added for them.
			if (version == RmsStatisticsWriter.Version)
			{
				var reportProfileId              = stream.ReadNullable(stream.ReadInt32);
				var drivingSafetyProfileId       = stream.ReadInt32();
				var speedProfilesIds             = stream.ReadCollection(stream.ReadInt32);
				var unitId                       = stream.ReadInt32();
				var useExclusionPeriods          = stream.ReadBoolean();
				var settings = new RmsStatisticsSettings(reportProfileId, drivingSafetyProfileId, speedProfilesIds, unitId, useExclusionPeriods);
				return settings;
			}

			// Any other version, such as 3 or 6, ends here, with the version number in the
			// message.
			throw new SerializationException($"Version: {version}.");
		}

		private static RmsStatistics ReadStatistics(DeserializationStream stream)
		{
			// Statistics versions are checked against literal numbers, so raising the writer's
			// Version to 6 also means adding 6 here.
			var version = stream.ReadByte();

			// Versions 1 and 2 use defiances without an address string.
			if (version == 1 || version == 2)
				return ReadStatisticsV1(stream);
			// Versions 3 to 5 share one layout, in which each defiance ends with an address
			// string.
			if(version == 3 || version == 4 || version == 5)
				return ReadStatisticsV3(stream);

			throw new SerializationException();
		}

		private static RmsStatistics ReadStatisticsV1(DeserializationStream stream)
		{
			var hasData    = stream.ReadBoolean();
			var summary    = stream.ReadNullableClass(ReadStatisticsProfile);
			var profiles   = stream.ReadNullableArray(ReadStatisticsProfile);
			var maxBuilds  = stream.ReadNullableArray(ReadStatisticsBuildRange);
			var statistics = new RmsStatistics
				{
					HasData     = hasData,
					Summary     = summary,
					Profiles    = profiles,
					SpeedRanges = maxBuilds,
				};
			return statistics;
		}

		/// <summary>
		/// Reads the same sequence as ReadStatisticsV1. Only the profile reader differs, and that
		/// profile reader in turn uses the defiance reader that reads addresses.
		/// </summary>
		private static RmsStatistics ReadStatisticsV3(DeserializationStream stream)
		{
			var hasData    = stream.ReadBoolean();
			var summary    = stream.ReadNullableClass(ReadStatisticsProfileV3);
			var profiles   = stream.ReadNullableArray(ReadStatisticsProfileV3);
			var maxBuilds  = stream.ReadNullableArray(ReadStatisticsBuildRange);
			var statistics = new RmsStatistics
				{
					HasData     = hasData,
					Summary     = summary,
					Profiles    = profiles,
					SpeedRanges = maxBuilds,
				};
			return statistics;
		}

		/// <summary>
		/// Reads duration, then minimum speed, then maximum speed, which is the order
		/// WriteRmsStatisticsSpeedRange writes them. The order of the object initializer does not
		/// matter.
		/// </summary>
		private static RmsStatisticsSpeedRange ReadStatisticsBuildRange(DeserializationStream stream)
		{
			var duration = stream.ReadTimeSpan();
			var minSpeed = stream.ReadDouble();
			var maxSpeed = stream.ReadDouble();
			var range    = new RmsStatisticsSpeedRange
				{
					Duration = duration,
					MaxSpeed = maxSpeed,
					MinSpeed = minSpeed,
				};
			return range;

		}

		/// <summary>
		/// Profile record for versions 1 and 2: optional speed profile, duration, mileage in km,
		/// maximum speed in km/h, then defiances.
		/// </summary>
		private static RmsStatisticsProfile ReadStatisticsProfile(DeserializationStream stream)
		{
			var speedProfile  = stream.ReadNullableClass(ReadSpeedProfile);
			var duration      = stream.ReadTimeSpan();
			var mileage       = stream.ReadDouble();
			var maxSpeed      = stream.ReadDouble();
			var defiances     = stream.ReadNullableArray(ReadDefiance);
			var statistics    = new RmsStatisticsProfile
				{
					SpeedProfile = speedProfile,
					Duration     = duration,
					MileageKm    = mileage,
					MaxSpeedKmh  = maxSpeed,
					Defiances    = defiances,
				};
			return statistics;
		}

		private static RmsStatisticsProfile ReadStatisticsProfileV3(DeserializationStream stream)
		{
			var speedProfile  = stream.ReadNullableClass(ReadSpeedProfile);
			var duration      = stream.ReadTimeSpan();
			var mileage       = stream.ReadDouble();
			var maxSpeed      = stream.ReadDouble();
			var defiances     = stream.ReadNullableArray(ReadDefianceV3);
			var statistics    = new RmsStatisticsProfile
				{
					SpeedProfile = speedProfile,
					Duration     = duration,
					MileageKm    = mileage,
					MaxSpeedKmh  = maxSpeed,
					Defiances    = defiances,
				};
			return statistics;
		}

		private static RmsStatisticsDefiance ReadDefiance(DeserializationStream stream)
		{
			var defianceId      = stream.ReadGuid();
			var defianceTypeNum = stream.ReadByte();
			// The type is stored as one byte. Enum.ToObject does not validate, so a byte outside
			// the defined members becomes an undefined RmsdDefianceType value instead of an error.
			var defianceType    = (RmsdDefianceType) Enum.ToObject(typeof(RmsdDefianceType), defianceTypeNum);
			var period          = stream.ReadDateTimeRange();
			// Location and maximum value are nullable value types read with ReadNullable. Geozone
			// and speed profile are class records read with ReadNullableClass.
			var location        = stream.ReadNullable(stream.ReadLocation);
			var geozone         = stream.ReadNullableClass(ReadGeozone);
			var speedProfile    = stream.ReadNullableClass(ReadSpeedProfile);
			var maxValue        = stream.ReadNullable(stream.ReadDouble);
			var defiance        = new RmsStatisticsDefiance
				{
					DefianceId   = defianceId,
					DefianceType = defianceType,
					Period       = period,
					Location     = location,
					Geozone      = geozone,
					SpeedProfile = speedProfile,
					MaxValue     = maxValue,
				};
			return defiance;
		}

		private static RmsStatisticsDefiance ReadDefianceV3(DeserializationStream stream)
		{
			var defianceId      = stream.ReadGuid();
			var defianceTypeNum = stream.ReadByte();
			var defianceType    = (RmsdDefianceType) Enum.ToObject(typeof(RmsdDefianceType), defianceTypeNum);
			var period          = stream.ReadDateTimeRange();
			var location        = stream.ReadNullable(stream.ReadLocation);
			var geozone         = stream.ReadNullableClass(ReadGeozone);
			var speedProfile    = stream.ReadNullableClass(ReadSpeedProfile);
			var maxValue        = stream.ReadNullable(stream.ReadDouble);
			// This is the only field beyond those in ReadDefiance. The writer always emits it, so
			// records in the current layout cannot be read with ReadDefiance.
			var address         = stream.ReadString();
			var defiance        = new RmsStatisticsDefiance
				{
					DefianceId   = defianceId,
					DefianceType = defianceType,
					Period       = period,
					Location     = location,
					Geozone      = geozone,
					SpeedProfile = speedProfile,
					MaxValue     = maxValue,
					Address      = address,
				};
			return defiance;
		}

		/// <summary>
		/// Geozone record: integer id, then name, the same order WriteGeozone uses.
		/// </summary>
		private static RmsGeozoneInfo ReadGeozone(DeserializationStream stream)
		{
			var geozoneId = stream.ReadInt32();
			var name      = stream.ReadString();
			var geozone   = new RmsGeozoneInfo
				{
					GeozoneId = geozoneId,
					Name      = name,
				};
			return geozone;
		}

		/// <summary>
		/// Used by both the profile readers and the defiance readers. Reads id, then name, matching
		/// WriteSpeedProfile.
		/// </summary>
		private static RmsSpeedProfileInfo ReadSpeedProfile(DeserializationStream stream)
		{
			var id          = stream.ReadInt32();
			var name        = stream.ReadString();
			var speedProfile = new RmsSpeedProfileInfo
				{
					Id   = id,
					Name = name,
				};
			return speedProfile;
		}
	}
}
