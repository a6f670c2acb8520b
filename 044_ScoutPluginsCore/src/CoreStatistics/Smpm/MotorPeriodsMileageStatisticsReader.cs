namespace Scout.Plugins.Core.CoreStatistics.Smpm
{
	using Infrastructure;
	using Infrastructure.Serialization;

	using Scout.Plugins.Core.CoreStatistics.Smm;

	using Statistics;

	/// <summary>
	/// <see cref="MotorPeriodsMileageStatistics" /> reader.
	/// </summary>
	internal class MotorPeriodsMileageStatisticsReader : ICustomReader<MotorPeriodsMileageStatistics>, ICustomReader<IStatistics>
	{
		/// <summary>
		/// Reads <see cref="IStatistics" /> class.
		/// </summary>
		/// <param name="stream">Stream to read from</param>
		/// <returns>
		/// Read <see cref="IStatistics" />
		/// </returns>
		IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
		{
			// The non-generic interface passes straight to the typed reader.
			return Read(stream);
		}

		/// <summary>
		/// Reads <see cref="MotorPeriodsMileageStatistics" /> class.
		/// </summary>
		/// <param name="stream">Stream to read from</param>
		/// <returns>
		/// Read <see cref="MotorPeriodsMileageStatistics" />
		/// </returns>
		public MotorPeriodsMileageStatistics Read(DeserializationStream stream)
		{
			// A null marker in the stream gives null statistics.
			return stream.ReadNullableClass(ReadStatistics);
		}

		private static MotorPeriodsMileageStatistics ReadStatistics(DeserializationStream stream)
		{
			return new MotorPeriodsMileageStatistics(stream.ReadArray(ReadMotorPeriodMileage));
		}

		private static MotorPeriodMileage ReadMotorPeriodMileage(DeserializationStream stream)
		{
			// The field order, type byte, average, maximum, mileage, minimum, then range, must
			// match MotorPeriodsMileageStatisticsWriter.
			var periodType = (MotorPeriodType)stream.ReadByte();
			// Nullable speeds and mileage are read with their own null markers, so a missing
			// figure comes back null and not 0.
			double? averageSpeedKmh = stream.ReadNullable(stream.ReadDouble);
			double? maximumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
			double? mileageKm = stream.ReadNullable(stream.ReadDouble);
			double? minimumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
			var period = stream.ReadDateTimeRange();
			// The arguments are reordered here from the wire order to the constructor's parameter
			// order.
			var motorPeriodMileage = new MotorPeriodMileage(
				periodType,
				period,
				mileageKm,
				averageSpeedKmh,
				minimumSpeedKmh,
				maximumSpeedKmh);
			return motorPeriodMileage;
		}
	}
}
