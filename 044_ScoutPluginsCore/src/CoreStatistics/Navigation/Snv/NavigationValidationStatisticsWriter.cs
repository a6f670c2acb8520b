/*
 * Writes validation statistics into a serialization stream: the two counts first, then the point
 * array. Each point is written as timestamp, navigation data and nullable validity flag, in the
 * order NavigationValidationStatisticsReader reads them back.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snv
{
    /// <summary>
    /// Представляет класс для сериализации статистики валидации спутниковой навигации.
    /// </summary>
    public class NavigationValidationStatisticsWriter : ICustomWriter<NavigationValidationStatistics>, ICustomWriter<IStatistics>
    {
        public void Write(SerializationStream stream, NavigationValidationStatistics data)
        {
            stream.WriteNullableClass(data, WriteStatistics);
        }

        static void WriteStatistics(SerializationStream stream, NavigationValidationStatistics statistics)
        {
            stream.Write(statistics.ValidPointsCount);
            stream.Write(statistics.InvalidPointsCount);
            // A null Points array is written as an array with zero elements, so the array part is
            // always present in the stream.
            stream.WriteArray(statistics.Points ?? new NavigationPoint[0], WritePoint);
        }

        static void WritePoint(SerializationStream stream, NavigationPoint point)
        {
            stream.Write(point.Timestamp);
            stream.Write(point.Navigation);
            stream.WriteNullableBoolean(point.IsNavigationValid);
        }

        void ICustomWriter<IStatistics>.Write(SerializationStream stream, IStatistics data)
        {
            // An object of another type becomes null after the cast and goes on to the nullable
            // write.
            Write(stream, data as NavigationValidationStatistics);
        }
    }
}
