/*
 * Reads DiscreteSensorStatistics from a DeserializationStream as a nullable object holding an
 * array of points. Each point is laid out as a virtual flag, a timestamp and a boolean value, in
 * that order.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Discrete
{
    public class DiscreteSensorStatisticsReader : ICustomReader<DiscreteSensorStatistics>
    {
        public DiscreteSensorStatistics Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDiscreteSensorsStatistics);
        }

        private static DiscreteSensorStatistics ReadDiscreteSensorsStatistics(DeserializationStream stream)
        {
            var points = stream.ReadArray(ReadDiscreteSensorsStatisticsPoint);

            var statistics = new DiscreteSensorStatistics
            {
                Points = points,
            };

            return statistics;
        }

        /// <summary>
        /// The stream order here (flag, timestamp, value) differs from the constructor's parameter
        /// order (timestamp, value, flag). Keep the stream order when editing.
        /// </summary>
        private static DiscreteSensorValuePoint ReadDiscreteSensorsStatisticsPoint(DeserializationStream stream)
        {
            var isVirtual = stream.ReadBoolean();
            var timestamp = stream.ReadDateTime();
            var value = stream.ReadBoolean();

            return new DiscreteSensorValuePoint(timestamp, value, isVirtual);
        }
    }
}
