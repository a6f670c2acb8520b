/*
 * Writes Rmwf statistics and their settings to a serialization stream, wrapping each object with
 * WriteNullableClassWithVersion and a byte version of its own. Both entry points cast the incoming
 * interface directly, so an object of the wrong type throws InvalidCastException, while null
 * passes the cast and goes to the nullable wrapper. The statistics body writes mileage, durations,
 * engine times, speeds, fuel figures, the period list, sensor figures and sensor points in a fixed
 * order, and that order is the stream format.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Rmwf.Serialization
{
	/// <summary>
	/// Сериализатор статистики.
	/// </summary>
	internal class RmwfStatisticsWriter : ICustomWriter<IStatistics>, ICustomWriter<IStatisticsSettings>
	{
		#region Поля
		/// <summary>
		/// The statistics layout is labelled version 2 and the settings layout version 3. Any
		/// change to the field order or types below changes the layout that these numbers label.
		/// </summary>
		private static readonly byte RmwfStatisticsVersion = 2;
		private static readonly byte RmwfStatisticsSettingsVersion = 3;
		#endregion

		#region Реализация ICustomWriter<IStatistics>

		/// <summary>
		/// Сериализует все значения статистики.
		/// </summary>
		public void Write(SerializationStream stream, IStatistics statistics)
		{
			var rmwfStatistics = (RmwfStatistics)statistics;

			stream.WriteNullableClassWithVersion(rmwfStatistics, RmwfStatisticsVersion, WriteRmwfStatistics);
		}

		#endregion

		#region Реализация ICustomWriter<IStatisticsSettings>

		/// <summary>
		/// Сериализует настройки расчета статистики.
		/// </summary>
		public void Write(SerializationStream stream, IStatisticsSettings settings)
		{
			var rmwfStatisticsSettings = (RmwfStatisticsSettings)settings;

			stream.WriteNullableClassWithVersion(rmwfStatisticsSettings, RmwfStatisticsSettingsVersion, WriteRmwfStatistivsSettings);
		}

		#endregion

		#region Запись данных

		private void WriteRmwfStatistivsSettings(SerializationStream stream, RmwfStatisticsSettings rmwfStatisticsSettings)
		{
			// ReSharper disable RedundantCast

			stream.Write(rmwfStatisticsSettings.NeedAnalyzeWeekdays);
			stream.Write(rmwfStatisticsSettings.NeedAnalyzeWeekend);
			// The casts pick the stream overload and so fix the width each value takes. SensorType
			// goes out as ushort, and both function types go out as single bytes.
			stream.Write((ushort)rmwfStatisticsSettings.SensorType);
			stream.Write((byte)rmwfStatisticsSettings.FunctionTypeForMove);
			stream.Write((byte)rmwfStatisticsSettings.FunctionTypeForStop);
			// The two display and fill flags close the settings layout, after the two day flags
			// and the three narrowed values.
			stream.Write(rmwfStatisticsSettings.NeedShowLogicSensor);
			stream.Write(rmwfStatisticsSettings.NeedFillMissingValues);

			// ReSharper restore RedundantCast
		}

		/// <summary>
		/// Each nullable value goes through WriteNullable with stream.Write as the value writer,
		/// while the four durations are written directly with Write.
		/// </summary>
		private void WriteRmwfStatistics(SerializationStream stream, RmwfStatistics statistics)
		{
			// ReSharper disable RedundantCast

			stream.WriteNullable<double>(statistics.MovementMileageKm, stream.Write);
			stream.WriteNullable<double>(statistics.BreakMileageKm, stream.Write);
			stream.WriteNullable<double>(statistics.TotalMileageKm, stream.Write);
			// These four durations sit between the mileage values and the engine durations, in
			// this exact order.
			stream.Write(statistics.MovementDuration);
			stream.Write(statistics.ParkingDuration);
			stream.Write(statistics.BreakDuration);
			stream.Write(statistics.TotalDuration);
			stream.WriteNullable(statistics.EngineActiveWorkDuration, stream.Write);
			stream.WriteNullable(statistics.EngineIdleDuration, stream.Write);
			stream.WriteNullable(statistics.EngineOnDuration, stream.Write);
			stream.WriteNullable<double>(statistics.MinimumSpeedKmh, stream.Write);
			stream.WriteNullable<double>(statistics.MaximumSpeedKmh, stream.Write);
			stream.WriteNullable<double>(statistics.AverageSpeedKmh, stream.Write);
			stream.WriteNullable<double>(statistics.FuelConsumptionEstimateL, stream.Write);
			// The period collection sits between the fuel estimate and the average consumption
			// values, so anything that reads this layout must take the periods at this point.
			stream.WriteNullableCollection<RmwfStatisticsPeriod>(statistics.Periods, WriteRmwfStatisticsPeriod);
			stream.WriteNullable(statistics.AverageFuelConsumptionLp100Km, stream.Write);
			stream.WriteNullable(statistics.AverageFuelConsumptionLph, stream.Write);
			stream.WriteNullable(statistics.DefuelingsCount, stream.Write);
			stream.WriteNullable(statistics.DefuelingsVolume, stream.Write);
			stream.WriteNullable(statistics.DefuelingsAndSpentVolume, stream.Write);
			stream.WriteNullable(statistics.FinalVolume, stream.Write);
			stream.WriteNullable(statistics.FuelingsCount, stream.Write);
			stream.WriteNullable(statistics.FuelingsVolume, stream.Write);
			stream.WriteNullable(statistics.FuelSpent, stream.Write);
			stream.WriteNullable(statistics.InitialVolume, stream.Write);
			stream.WriteNullable(statistics.MaxVolume, stream.Write);
			stream.WriteNullable(statistics.MinVolume, stream.Write);
			stream.WriteNullable(statistics.SensorStartValue, stream.Write);
			stream.WriteNullable(statistics.SensorEndValue, stream.Write);
			stream.WriteNullable(statistics.SensorAvgValue, stream.Write);
			stream.WriteNullable(statistics.SensorMedianValue, stream.Write);
			stream.WriteNullable(statistics.SensorMaxValue, stream.Write);
			stream.WriteNullable(statistics.SensorMinValue, stream.Write);
			// Sensor points use WriteArray rather than a nullable writer, writing each point
			// through WriteSensorValuePoint.
			stream.WriteArray(statistics.SensorValues, WriteSensorValuePoint);

			// ReSharper restore RedundantCast
		}

		/// <summary>
		/// Writes one period: its type narrowed to a byte, both period ranges, its nullable
		/// measures, location and address, its geofence list, and finally the fuel levels.
		/// </summary>
		private void WriteRmwfStatisticsPeriod(SerializationStream stream, RmwfStatisticsPeriod period)
		{
			// ReSharper disable RedundantCast

			stream.Write((byte)period.PeriodType);
			stream.Write(period.Period);
			stream.Write(period.PeriodBeforeSeparation);
			stream.WriteNullable(period.MileageKm, stream.Write);
			stream.WriteNullable(period.MaximumSpeedKmh, stream.Write);
			stream.WriteNullable(period.MinimumSpeedKmh, stream.Write);
			stream.WriteNullable(period.AverageSpeedKmh, stream.Write);
			stream.WriteNullable(period.EngineActiveWorkDuration, stream.Write);
			stream.WriteNullable(period.EngineIdleDuration, stream.Write);
			stream.WriteNullable(period.Location, stream.Write);
			stream.Write(period.Address);
			// The geofence list is a nullable collection whose elements are each written with
			// stream.Write.
			stream.WriteNullableCollection(period.Geofences, stream.Write);
			stream.WriteNullable(period.FinalFuelLevelL, stream.Write);
			stream.WriteNullable(period.FuelChangeL, stream.Write);
			stream.WriteNullable(period.InitialFuelLevelL, stream.Write);

			// ReSharper restore RedundantCast
		}

		private void WriteSensorValuePoint(SerializationStream stream, SensorValuePoint point)
		{
			// Each point is written as its timestamp, then its value, then its virtual flag.
			stream.Write(point.Timestamp);
			// The reader takes the value back as a double.
			stream.Write(System.Convert.ToDouble(point.Value));
			stream.Write(point.IsVirtual);
		}
		#endregion
	}
}
