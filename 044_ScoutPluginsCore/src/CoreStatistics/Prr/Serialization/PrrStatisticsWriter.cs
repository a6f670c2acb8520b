/*
 * Writes Prr statistics, their settings and their record types to a serialization stream, each
 * prefixed with an Int32 version that PrrStatisticsReader checks. The settings and statistics
 * entry points cast with "as", so an object of another type is passed on as null. Statistics are
 * written in format version 2: both record collections, with each element written through the
 * versioned record writers, and then the has-data flag.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using System;

namespace Scout.Plugins.Core.CoreStatistics.Prr.Serialization
{
	/// <summary>
	/// Сериализатор статистики.
	/// </summary>
	internal sealed class PrrStatisticsWriter : ICustomWriter<PrrStatisticOnRoad>, ICustomWriter<PrrStatisticOnUnit>, ICustomWriter<IStatisticsSettings>, ICustomWriter<IStatistics>
	{
		#region Поля
        /// <summary>
        /// Each constant must have a matching case in PrrStatisticsReader, otherwise reading the
        /// data throws SerializationException.
        /// </summary>
        private const Int32 PrrStatisticsOnRoadVersion = 1;
        private const Int32 PrrStatisticsOnUnitVersion = 1;
		private const Int32 PrrStatisticsSettingsVersion = 1;
		private const Int32 PrrStatisticsVersion = 2;
		#endregion

		#region Реализация ICustomWriter<PrrStatisticsOnRoad>, ICustomWriter<IStatistics>
		public void Write(SerializationStream stream, PrrStatisticOnRoad data)
		{
			stream.Write(PrrStatisticsOnRoadVersion);
			stream.WriteNullableClass(data, WritePrrStatisticOnRoad);
		}

		public void Write(SerializationStream stream, PrrStatisticOnUnit data)
		{
			stream.Write(PrrStatisticsOnUnitVersion);
			stream.WriteNullableClass(data, WritePrrStatisticOnUnit);
		}
		#endregion

		#region Реализация ICustomWriter<IStatisticsSettings>

		/// <summary>
		/// Сериализует настройки расчета статистики.
		/// </summary>
		public void Write(SerializationStream stream, IStatisticsSettings data)
		{
			stream.Write(PrrStatisticsSettingsVersion);
			stream.WriteNullableClass(data as PrrStatisticsSettings, WritePrrStatisticsSettings);
		}

		#endregion

		/// <summary>
		/// Сериализует все значения статистики.
		/// </summary>
		public void Write(SerializationStream stream, IStatistics data)
		{
			stream.Write(PrrStatisticsVersion);
			stream.WriteNullableClass(data as PrrStatistics, WritePrrStatistics);
		}

		#region Запись данных

		/// <summary>
		/// The field order here defines the stream layout that ReadPrrStatisticsOnRoadV1 reads
		/// back.
		/// </summary>
		private void WritePrrStatisticOnRoad(SerializationStream stream, PrrStatisticOnRoad data)
		{
			stream.Write(data.RoadName);
			stream.Write(data.BeginDate);
			stream.Write(data.EndDate);
			stream.Write(data.UnitId);
			stream.Write(data.Mileage);
			stream.Write(data.Cost);
			stream.Write(data.GeofenceId);
		}

		private void WritePrrStatisticOnUnit(SerializationStream stream, PrrStatisticOnUnit data)
		{
			stream.Write(data.UnitId);
			stream.Write(data.MileageOnPaymentRoad);
			stream.Write(data.MileageOnRemainingRoad);
			stream.Write(data.Mileage);
			stream.Write(data.PersentMileageOnPaymentRoad);
			stream.Write(data.PersentMileageOnRemainingRoad);
			stream.Write(data.Cost);
		}

		/// <summary>
		/// GeoZones is written last as a nullable array, one id and visit time per element.
		/// </summary>
		private void WritePrrStatisticsSettings(SerializationStream stream, PrrStatisticsSettings data)
		{
			stream.Write(data.MinTimeBetweenGeozonesVisit);
			stream.Write(data.Cost);

			stream.WriteNullableArray(data.GeoZones, WritePrrStatisticsGeozoneRequest);
		}

		private void WritePrrStatisticsGeozoneRequest(SerializationStream stream, PrrStatisticsGeozoneRequest data)
		{
			stream.Write(data.GeoZoneId);
			stream.Write(data.MinVisitTime);
		}

		private void WritePrrStatistics(SerializationStream stream, PrrStatistics data)
		{
            // The Write method group resolves by element type to the record overloads above, so
            // each element is written with its own version prefix.
            stream.WriteNullableCollection(data.PrrStatisticOnRoad, Write);
            stream.WriteNullableCollection(data.PrrStatisticOnUnit, Write);

			// The flag goes after both collections, which is where the version 2 reader expects
			// it.
			stream.Write(data.HasData);
		}
		#endregion
	}
}
