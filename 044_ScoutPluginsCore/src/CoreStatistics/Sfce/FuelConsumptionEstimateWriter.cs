/*
 * Serializes FuelConsumptionEstimateStatistics as a nullable object whose body is thirteen
 * nullable fields in a fixed sequence. The sequence is mileage, movement fuel and rate, then
 * active-work duration, estimate and rate, then idle duration, estimate and rate, then
 * additional-consumption duration, estimate and rate, and finally the total.
 * FuelConsumptionEstimateReader reads the same sequence back, so any change to order or field
 * types must be made in both classes.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sfce
{
    public class FuelConsumptionEstimateWriter : ICustomWriter<FuelConsumptionEstimateStatistics>, ICustomWriter<IStatistics>
    {
        public void Write(SerializationStream stream, FuelConsumptionEstimateStatistics data)
        {
            stream.WriteNullableClass(data, WriteStatistics);
        }

        /// <summary>
        /// Each property goes through WriteNullable with the stream.Write overload matching its
        /// type (double or TimeSpan), so a missing value is recorded independently of its
        /// neighbours.
        /// </summary>
        private static void WriteStatistics(SerializationStream stream, FuelConsumptionEstimateStatistics statistics)
        {
            stream.WriteNullable(statistics.MileageKm, stream.Write);
            stream.WriteNullable(statistics.MovementEstimateL, stream.Write);
            stream.WriteNullable(statistics.MovementRateLPer100Km, stream.Write);
            stream.WriteNullable(statistics.EngineActiveWorkDuration, stream.Write);

            stream.WriteNullable(statistics.EngineActiveWorkEstimateL, stream.Write);
            stream.WriteNullable(statistics.EngineActiveWorkRateLPerHour, stream.Write);

            stream.WriteNullable(statistics.EngineIdleDuration, stream.Write);
            stream.WriteNullable(statistics.EngineIdleEstimateL, stream.Write);
            stream.WriteNullable(statistics.EngineIdleRateLPerHour, stream.Write);

            stream.WriteNullable(statistics.AdditionalConsumptionDuration, stream.Write);
            stream.WriteNullable(statistics.AdditionalConsumptionEstimateL, stream.Write);
            stream.WriteNullable(statistics.AdditionalConsumptionRateLPerHour, stream.Write);

            stream.WriteNullable(statistics.TotalConsumptionEstimateL, stream.Write);
        }

        /// <summary>
        /// The as cast turns any IStatistics that is not a FuelConsumptionEstimateStatistics into
        /// null before it reaches Write.
        /// </summary>
        void ICustomWriter<IStatistics>.Write(SerializationStream stream, IStatistics data)
        {
            Write(stream, data as FuelConsumptionEstimateStatistics);
        }
    }
}
