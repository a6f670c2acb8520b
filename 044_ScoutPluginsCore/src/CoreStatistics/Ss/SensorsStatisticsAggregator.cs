/*
 * Merges several SensorsStatistics chunks into one by grouping sensor entries on their
 * SensorValueDefinition and joining each group's points. Aggregate builds a dictionary from each
 * definition to the entries found across chunks, in chunk order. It then calls AggregateSensor
 * once per key to concatenate the point arrays. Points are copied as they are, without sorting or
 * removing duplicates, so each merged series keeps chunk order.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.CoreStatistics.Ss
{
    public class SensorsStatisticsAggregator : IStatisticsAggregator
    {
        public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
        {
            if (statisticsChunks == null)
                return null;

            if (statisticsChunks.Count == 0)
                return null;

            // A single chunk is returned unchanged, or as null if it is not a SensorsStatistics;
            // no grouping or copying happens.
            if (statisticsChunks.Count == 1)
                return statisticsChunks[0] as SensorsStatistics;

            var sensorsStatistics = new Dictionary<SensorValueDefinition, List<SensorStatistics>>();
            foreach (var statisticsChunk in statisticsChunks)
            {
                // Null chunks and chunks of other statistics types become null through the as cast
                // and are skipped.
                var sensors = statisticsChunk as SensorsStatistics;
                if (sensors == null)
                    continue;

                var sensorDefinitions = sensors.Sensors ?? new SensorStatistics[0];
                foreach (var sensor in sensorDefinitions)
                {
                    if (sensor == null)
                        continue;

                    List<SensorStatistics> pointsList;
                    // Grouping relies on SensorValueDefinition equality, so entries that differ
                    // only in format or value type stay in separate groups.
                    if (!sensorsStatistics.TryGetValue(sensor.Sensor, out pointsList))
                    {
                        pointsList = new List<SensorStatistics>(statisticsChunks.Count);
                        sensorsStatistics[sensor.Sensor] = pointsList;
                    }

                    pointsList.Add(sensor);
                }
            }

            // The order of the output follows the dictionary's enumeration of its keys.
            var statistics = new List<SensorStatistics>(sensorsStatistics.Count);
            foreach (var sensorsStatistic in sensorsStatistics)
            {
                statistics.Add(AggregateSensor(sensorsStatistic.Key, sensorsStatistic.Value));
            }

            return new SensorsStatistics(statistics.ToArray());
        }

        private SensorStatistics AggregateSensor(SensorValueDefinition sensorDefinition, IList<SensorStatistics> statistics)
        {
            if (statistics == null)
                return null;

            if (statistics.Count == 0)
                return null;

            // A group with a single entry is returned as that same object, even if its Points is
            // null.
            if (statistics.Count == 1)
                return statistics[0];

            // The first pass drops entries with null or empty point arrays and sums the remaining
            // lengths. This lets the second pass copy into one exactly sized array. For example, 3
            // and 2 points give a 5-element array with the first chunk's points at indexes 0 to 2.
            var size = 0;
            var filteredStatistics = new List<SensorStatistics>();
            foreach (var sensorStatistics in statistics)
            {
                if (sensorStatistics?.Points == null || sensorStatistics.Points.Length == 0)
                    continue;
                filteredStatistics.Add(sensorStatistics);

                size += sensorStatistics.Points.Length;
            }

            var points = new SensorValuePoint[size];
            var count = 0;
            foreach (var sensorStatistics in filteredStatistics)
            {
                Array.Copy(sensorStatistics.Points, 0, points, count, sensorStatistics.Points.Length);
                count += sensorStatistics.Points.Length;
            }

            return new SensorStatistics
            {
                Sensor = sensorDefinition,
                Points = points
            };
        }
    }
}
