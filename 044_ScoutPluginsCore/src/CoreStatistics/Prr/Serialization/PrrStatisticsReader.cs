/*
 * Reads Prr statistics, their settings and their record types back from a deserialization stream,
 * mirroring PrrStatisticsWriter. Each entry point first reads an Int32 version and picks the
 * matching body reader; any other version throws SerializationException. The body is then read
 * through ReadNullableClass. Statistics accept version 1, stored as arrays with no flag, and
 * version 2, stored as collections followed by a has-data flag. The record readers double as
 * element readers, so each road and unit record in a list carries its own version prefix.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreStatistics.Prr.Serialization
{
	internal sealed class PrrStatisticsReader : ICustomReader<PrrStatisticOnRoad>, ICustomReader<PrrStatisticOnUnit>, ICustomReader<IStatisticsSettings>, ICustomReader<IStatistics>
	{
		#region Реализация ICustomReader<PrrStatisticsOnRoad>, ICustomReader<IStatistics>
		PrrStatisticOnRoad ICustomReader<PrrStatisticOnRoad>.Read(DeserializationStream stream)
		{
			// This matches the PrrStatisticsOnRoadVersion constant the writer puts first; only 1
			// is recognised here.
			int version = stream.ReadInt32();
			switch (version)
			{
				case 1:
					return stream.ReadNullableClass(ReadPrrStatisticsOnRoadV1);
				default:
					throw new System.Runtime.Serialization.SerializationException("ICustomReader<PrrStatisticsOnRoad>.Read");
			}
		}

		PrrStatisticOnUnit ICustomReader<PrrStatisticOnUnit>.Read(DeserializationStream stream)
		{
			int version = stream.ReadInt32();
			switch (version)
			{
				case 1:
					return stream.ReadNullableClass(ReadPrrStatisticsOnUnitV1);
				default:
					throw new System.Runtime.Serialization.SerializationException("ICustomReader<PrrStatisticOnUnit>.Read");
			}
		}

		#endregion

		#region Реализация ICustomReader<IStatisticsSettings>
		IStatisticsSettings ICustomReader<IStatisticsSettings>.Read(DeserializationStream stream)
		{
			int version = stream.ReadInt32();
			switch (version)
			{
				case 1:
					return stream.ReadNullableClass(ReadPrrStatisticsSettingsV1);
				default:
					throw new System.Runtime.Serialization.SerializationException("ICustomReader<IStatisticsSettings>.Read");
			}
		}

		IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
		{
			int version = stream.ReadInt32();
			switch (version)
			{
				// Version 2 is the format the writer currently produces, and version 1 is still
				// accepted for older streams.
				case 2:
					return stream.ReadNullableClass(ReadPrrStatisticsV2);
				case 1:
					return stream.ReadNullableClass(ReadPrrStatisticsV1);
				default:
					throw new System.Runtime.Serialization.SerializationException("ICustomReader<IStatistics>.Read");
			}
		}

		/// <summary>
		/// Fields are read in exactly the order WritePrrStatisticOnRoad writes them, ending with
		/// GeofenceId. Changing either side alone shifts every value after the change.
		/// </summary>
		private static PrrStatisticOnRoad ReadPrrStatisticsOnRoadV1(DeserializationStream stream)
		{
			string roadName = stream.ReadString();
			DateTime beginDate = stream.ReadDateTime();
			DateTime endDate = stream.ReadDateTime();
			int unitId = stream.ReadInt32();
			double mileage = stream.ReadDouble();
			double cost = stream.ReadDouble();
			int geofenceId = stream.ReadInt32();

			return new PrrStatisticOnRoad
			{
				RoadName = roadName,
				BeginDate = beginDate,
				EndDate = endDate,
				UnitId = unitId,
				Mileage = mileage,
				Cost = cost,
				GeofenceId = geofenceId
			};
		}

		/// <summary>
		/// The read order mirrors WritePrrStatisticOnUnit: the id, then six doubles, with Cost
		/// last.
		/// </summary>
		private static PrrStatisticOnUnit ReadPrrStatisticsOnUnitV1(DeserializationStream stream)
		{
			int unitId = stream.ReadInt32();
			double mileageOnPaymentRoad = stream.ReadDouble();
			double mileageOnRemainingRoad = stream.ReadDouble();
			double mileage = stream.ReadDouble();
			double persentMileageOnPaymentRoad = stream.ReadDouble();
			double persentMileageOnRemainingRoad = stream.ReadDouble();
			double cost = stream.ReadDouble();

			return new PrrStatisticOnUnit
			{
				UnitId = unitId,
				MileageOnPaymentRoad = mileageOnPaymentRoad,
				MileageOnRemainingRoad = mileageOnRemainingRoad,
				Mileage = mileage,
				PersentMileageOnPaymentRoad = persentMileageOnPaymentRoad,
				PersentMileageOnRemainingRoad = persentMileageOnRemainingRoad,
				Cost = cost
			};
		}

		private PrrStatisticsSettings ReadPrrStatisticsSettingsV1(DeserializationStream stream)
		{
			TimeSpan minTimeBetweenGeozonesVisit = stream.ReadTimeSpan();
			double cost = stream.ReadDouble();
			// A null array in the stream gives null GeoZones, which settings equality treats as
			// equal only to another null.
			PrrStatisticsGeozoneRequest[] geoZones = stream.ReadNullableArray(ReadPrrStatisticsGeozoneRequestV1);

			return new PrrStatisticsSettings
			{
				MinTimeBetweenGeozonesVisit = minTimeBetweenGeozonesVisit,
				Cost = cost,
				GeoZones = geoZones
			};
		}

		private static PrrStatisticsGeozoneRequest ReadPrrStatisticsGeozoneRequestV1(DeserializationStream stream)
		{
			int geoZoneId = stream.ReadInt32();
			TimeSpan minVisitTime = stream.ReadTimeSpan();

			return new PrrStatisticsGeozoneRequest
			{
				GeoZoneId = geoZoneId,
				MinVisitTime = minVisitTime
			};
		}

		private PrrStatistics ReadPrrStatisticsV1(DeserializationStream stream)
		{
			// Elements are read through the versioned record readers above, so each array item
			// starts with its own version number.
			var prrStatisticsOnRoad = stream.ReadNullableArray(((ICustomReader<PrrStatisticOnRoad>)this).Read);
			var prrStatisticsOnUnit = stream.ReadNullableArray( ((ICustomReader<PrrStatisticOnUnit>)this).Read);

			// Version 1 stored no has-data flag, so the result is always marked as having data,
			// and a missing array becomes an empty read-only list.
			var list = prrStatisticsOnRoad ?? (new PrrStatisticOnRoad[0]);

			return new PrrStatistics(new ReadOnlyList<PrrStatisticOnRoad>(list), 
				new ReadOnlyList<PrrStatisticOnUnit>(prrStatisticsOnUnit ?? new PrrStatisticOnUnit[0]), true);
		}

		private PrrStatistics ReadPrrStatisticsV2(DeserializationStream stream)
		{
			// Unlike version 1, a collection read as null is passed on as null rather than
			// replaced with an empty list.
			var prrStatisticsOnRoad = stream.ReadNullableCollection(((ICustomReader<PrrStatisticOnRoad>)this).Read);
			var prrStatisticsOnUnit = stream.ReadNullableCollection(((ICustomReader<PrrStatisticOnUnit>) this).Read);

			// The flag comes after both collections, matching the order in WritePrrStatistics.
			var hasData = stream.ReadBoolean();

			return new PrrStatistics(prrStatisticsOnRoad,
				prrStatisticsOnUnit, hasData);
		}

		#endregion
	}
}
