/*
 * Merges fuel flow statistics computed over several chunks into one result. Aggregate groups
 * per-sensor entries by SensorNumber in a dictionary, folds each chunk's entry into a running
 * total with AggregateStatisticsSensor, and folds each chunk's Summary into a separate summary
 * sensor. Value points are concatenated per sensor in a second dictionary, but only when the
 * constructor flag is set, and are attached to the totals once all chunks are processed. Each
 * summed figure is passed through the CoreFuelCalculator after every addition.
 */
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Calculation.Fuel;
using Scout.Plugins.Core.CoreStatistics.Ss.Analog;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.CoreStatistics.Sff
{
    /// <summary>
    /// Aggregation of fuel flow statistics
    /// </summary>
    public class FuelFlowStatisticsAggregator : IStatisticsAggregator
    {
        /// <summary>
        /// Set once in the constructor; it decides both whether points are collected and whether
        /// per-sensor entries appear in the result at all.
        /// </summary>
        private readonly bool _needAgreggateSensorPoints;
        private readonly IFuelCalculator _fuelCalculator = new CoreFuelCalculator();

        public FuelFlowStatisticsAggregator(bool needAggregateSensorPoints = true)
        {
            _needAgreggateSensorPoints = needAggregateSensorPoints;
        }

        public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
        {
            // Null or empty input gives null.
            if (statisticsChunks == null || statisticsChunks.Count == 0)
                return null;

            // A single chunk is returned as is, without copying or normalizing; if it is not a
            // FuelFlowStatistics the cast gives null.
            if (statisticsChunks.Count == 1)
                return statisticsChunks[0] as FuelFlowStatistics;

            // Keyed by SensorNumber, so entries with the same number from different chunks merge
            // into one total.
            var sensors = new Dictionary<int, FuelFlowStatisticsSensor>();
            var points = new Dictionary<int, List<AnalogSensorValuePoint>>();
            var summarySensor = new FuelFlowStatisticsSensor();

            foreach (var statistics in statisticsChunks)
            {
                var typedStatistics = statistics as FuelFlowStatistics;
                // Null chunks and chunks of another statistics type are skipped.
                if (typedStatistics == null)
                    continue;

                foreach (var sensor in typedStatistics.Sensors ?? new FuelFlowStatisticsSensor[0])
                {
                    if (sensor == null)
                        continue;

                    FuelFlowStatisticsSensor sensorSummary;
                    if (!sensors.TryGetValue(sensor.SensorNumber, out sensorSummary) || sensorSummary == null)
                    {
                        // The first entry seen for a sensor number supplies its title; later
                        // titles for that number are ignored.
                        sensorSummary = new FuelFlowStatisticsSensor
                        {
                            SensorNumber = sensor.SensorNumber,
                            SensorTitle = sensor.SensorTitle
                        };
                        sensors[sensor.SensorNumber] = sensorSummary;
                    }

                    if(_needAgreggateSensorPoints)
                    {
                        List<AnalogSensorValuePoint> sensorPoints;
                        if (!points.TryGetValue(sensor.SensorNumber, out sensorPoints) || sensorPoints == null)
                        {
                            sensorPoints = new List<AnalogSensorValuePoint>();
                            points[sensor.SensorNumber] = sensorPoints;
                        }

                        // Points are appended in the order the chunks appear in the list, with no
                        // sorting or de-duplication.
                        if (sensor.Points != null && sensor.Points.Length > 0)
                        {
                            sensorPoints.AddRange(sensor.Points);
                        }
                    }

                    AggregateStatisticsSensor(sensorSummary, sensor, _fuelCalculator);
                }

                AggregateStatisticsSensor(summarySensor, typedStatistics.Summary, _fuelCalculator);
            }

            // When points are not aggregated, the result carries an empty sensor array and only
            // the summary holds totals; the per-sensor totals built above are not returned.
            FuelFlowStatisticsSensor[] resultSensors = new FuelFlowStatisticsSensor[0];
            if (_needAgreggateSensorPoints)
            {
                // Sensor order in the result follows the dictionary's enumeration of its values,
                // not the order of the chunks.
                var arrayOfSensors = new List<FuelFlowStatisticsSensor>(sensors.Values);
                foreach (var sensor in arrayOfSensors)
                {
                    List<AnalogSensorValuePoint> sensorPoints;
                    if (sensor == null || !points.TryGetValue(sensor.SensorNumber, out sensorPoints) || sensorPoints == null)
                        continue;

                    sensor.Points = sensorPoints.ToArray();
                }

                resultSensors = arrayOfSensors.ToArray();
            }

            return new FuelFlowStatistics
            {
                Sensors = resultSensors,
                Summary = summarySensor
            };
        }

        /// <summary>
        /// Adds each nullable total of sensor into sensorSummary. A field is touched only when the
        /// source has a value; it starts from 0 if the target is still null, and the sum is then
        /// normalized. For example, MovementConsumptionL values of 2.5, null and 1.0 from three
        /// chunks give 2.5 and then 3.5, normalized at each step. If every chunk has null, the
        /// target stays null. The per-100-km and per-hour rates are not combined here.
        /// </summary>
        private void AggregateStatisticsSensor(FuelFlowStatisticsSensor sensorSummary, FuelFlowStatisticsSensor sensor,
            IFuelCalculator fuelCalculator)
        {
            // A null Summary in a chunk, or a null target, contributes nothing.
            if (sensorSummary == null || sensor == null)
                return;

            if (sensor.MovementConsumptionL.HasValue)
            {
                if (!sensorSummary.MovementConsumptionL.HasValue)
                    sensorSummary.MovementConsumptionL = 0;

                sensorSummary.MovementConsumptionL = fuelCalculator.NormalizeFuelVolumeL(sensorSummary.MovementConsumptionL +
                                                                                   sensor.MovementConsumptionL);
            }

            if (sensor.EngineActiveWorkConsumptionL.HasValue)
            {
                if (!sensorSummary.EngineActiveWorkConsumptionL.HasValue)
                    sensorSummary.EngineActiveWorkConsumptionL = 0;

                sensorSummary.EngineActiveWorkConsumptionL = fuelCalculator.NormalizeFuelVolumeL(
                    sensorSummary.EngineActiveWorkConsumptionL + sensor.EngineActiveWorkConsumptionL);
            }

            if (sensor.EngineIdleConsumptionL.HasValue)
            {
                if (!sensorSummary.EngineIdleConsumptionL.HasValue)
                    sensorSummary.EngineIdleConsumptionL = 0;

                sensorSummary.EngineIdleConsumptionL = fuelCalculator.NormalizeFuelVolumeL(sensorSummary.EngineIdleConsumptionL +
                                                                                     sensor.EngineIdleConsumptionL);
            }

            if (sensor.TotalConsumptionVolumeL.HasValue)
            {
                if (!sensorSummary.TotalConsumptionVolumeL.HasValue)
                    sensorSummary.TotalConsumptionVolumeL = 0;

                sensorSummary.TotalConsumptionVolumeL = fuelCalculator.NormalizeFuelVolumeL(
                    sensorSummary.TotalConsumptionVolumeL + sensor.TotalConsumptionVolumeL);
            }

            // Weight is normalized with the mass routine, not the volume routine used for the
            // other four fields.
            if (sensor.TotalConsumptionWeightKg.HasValue)
            {
                if (!sensorSummary.TotalConsumptionWeightKg.HasValue)
                    sensorSummary.TotalConsumptionWeightKg = 0;

                sensorSummary.TotalConsumptionWeightKg = fuelCalculator.NormalizeFuelMassKg(sensorSummary.TotalConsumptionWeightKg +
                                                                                      sensor.TotalConsumptionWeightKg);
            }
        }
    }
}
