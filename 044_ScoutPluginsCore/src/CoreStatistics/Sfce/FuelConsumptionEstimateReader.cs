/*
 * Deserializes fuel-consumption estimate statistics from a DeserializationStream by reading
 * thirteen nullable fields in a fixed order and copying them into a
 * FuelConsumptionEstimateStatistics. The public Read handles the nullable outer object and passes
 * the body to ReadStatistics. The explicit IStatistics implementation lets
 * FuelConsumptionEstimateSerializer hand out the same reader wherever a general statistics reader
 * is needed. The field order must stay identical to the order FuelConsumptionEstimateWriter writes
 * them.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sfce
{
    public class FuelConsumptionEstimateReader : ICustomReader<FuelConsumptionEstimateStatistics>, ICustomReader<IStatistics>
    {
        public FuelConsumptionEstimateStatistics Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStatistics);
        }

        /// <summary>
        /// Each field is read through ReadNullable, so each value can be absent independently of
        /// the others. Reading in any sequence other than the writer's would assign values to the
        /// wrong properties from that point on.
        /// </summary>
        private static FuelConsumptionEstimateStatistics ReadStatistics(DeserializationStream stream)
        {
            var movementDistance = stream.ReadNullable(stream.ReadDouble);
            var movementFuel = stream.ReadNullable(stream.ReadDouble);
            var movementFuelRate = stream.ReadNullable(stream.ReadDouble);
            var moveTime = stream.ReadNullable(stream.ReadTimeSpan);

            var motionStateFuel = stream.ReadNullable(stream.ReadDouble);
            var motionStateFuelRate = stream.ReadNullable(stream.ReadDouble);

            var idleTime = stream.ReadNullable(stream.ReadTimeSpan);
            var idleFuel = stream.ReadNullable(stream.ReadDouble);
            var idleFuelRate = stream.ReadNullable(stream.ReadDouble);

            var additionalConsumptionDuration = stream.ReadNullable(stream.ReadTimeSpan);
            var additionalConsumptionEstimate = stream.ReadNullable(stream.ReadDouble);
            var additionalConsumptionRateLPerHour = stream.ReadNullable(stream.ReadDouble);

            var totalFuel = stream.ReadNullable(stream.ReadDouble);

            // Local names differ from the property names they fill: movementDistance becomes
            // MileageKm, moveTime becomes EngineActiveWorkDuration, and motionStateFuel becomes
            // EngineActiveWorkEstimateL. This mapping is what ties each stream slot to its
            // property.
            var statistics = new FuelConsumptionEstimateStatistics
            {
                MileageKm = movementDistance,
                MovementEstimateL = movementFuel,
                MovementRateLPer100Km = movementFuelRate,
                EngineActiveWorkDuration = moveTime,
                EngineActiveWorkEstimateL = motionStateFuel,
                EngineActiveWorkRateLPerHour = motionStateFuelRate,
                EngineIdleDuration = idleTime,
                EngineIdleEstimateL = idleFuel,
                EngineIdleRateLPerHour = idleFuelRate,
                AdditionalConsumptionDuration = additionalConsumptionDuration,
                AdditionalConsumptionEstimateL = additionalConsumptionEstimate,
                AdditionalConsumptionRateLPerHour = additionalConsumptionRateLPerHour,
                TotalConsumptionEstimateL = totalFuel
            };

            return statistics;
        }

        /// <summary>
        /// Returns the same typed result as the public Read, upcast to IStatistics.
        /// </summary>
        IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }
    }
}
