namespace Scout.Plugins.Core.CoreStatistics.Smpm
{
	using Infrastructure.Serialization;

	using Statistics;

	/// <summary>
	/// <see cref="MotorPeriodsMileageStatistics" /> writer.
	/// </summary>
	internal class MotorPeriodsMileageStatisticsWriter : ICustomWriter<MotorPeriodsMileageStatistics>, ICustomWriter<IStatistics>
	{
		/// <summary>
		/// Writes <see cref="IStatistics" /> class.
		/// </summary>
		/// <param name="stream">Stream to write to</param>
		/// <param name="data">Data to be written into the <see cref="SerializationStream" /></param>
		void ICustomWriter<IStatistics>.Write(SerializationStream stream, IStatistics data)
		{
			// Anything other than MotorPeriodsMileageStatistics turns into null here and is
			// written as a null marker.
			this.Write(stream, data as MotorPeriodsMileageStatistics);
		}

		/// <summary>
		/// Writes <see cref="MotorPeriodsMileageStatistics" /> class.
		/// </summary>
		/// <param name="stream">Stream to write to</param>
		/// <param name="data">Data to be written into the <see cref="SerializationStream" /></param>
		public void Write(SerializationStream stream, MotorPeriodsMileageStatistics data)
		{
			stream.WriteNullableClass(data, WriteStatistics);
		}

		private static void WriteStatistics(SerializationStream stream, MotorPeriodsMileageStatistics statistics)
		{
			// A null period array is written as empty, so the reader never returns null
			// MotorPeriods for a non-null object.
			stream.WriteArray(statistics.MotorPeriods ?? (new MotorPeriodMileage[0]), WriteMotorPeriodMileage);
		}

		private static void WriteMotorPeriodMileage(SerializationStream stream, MotorPeriodMileage motorPeriodMileage)
		{
			// The field order is the wire format and must match
			// MotorPeriodsMileageStatisticsReader.
			stream.Write((byte)motorPeriodMileage.PeriodType);
			stream.WriteNullable(motorPeriodMileage.AverageSpeedKmh, stream.Write);
			stream.WriteNullable(motorPeriodMileage.MaximumSpeedKmh, stream.Write);
			stream.WriteNullable(motorPeriodMileage.MileageKm, stream.Write);
			stream.WriteNullable(motorPeriodMileage.MinimumSpeedKmh, stream.Write);
			stream.Write(motorPeriodMileage.Period);
		}
	}
}
