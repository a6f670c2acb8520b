/*
 * Restores validation statistics from a stream in this order: valid count, invalid count, then the
 * point array. Each point is read as timestamp, navigation data and nullable validity flag, and
 * this order must match NavigationValidationStatisticsWriter field for field.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snv
{
    /// <summary>
    /// Представляет класс для десериализации статистики валидации спутниковой навигации.
    /// </summary>
    public class NavigationValidationStatisticsReader : ICustomReader<NavigationValidationStatistics>, ICustomReader<IStatistics>
    {
        public NavigationValidationStatistics Read(DeserializationStream stream)
        {
            // The statistics object as a whole is read as nullable, mirroring WriteNullableClass
            // in the writer.
            return stream.ReadNullableClass(ReadStatistics);
        }

        static NavigationValidationStatistics ReadStatistics(DeserializationStream stream)
        {
            var validPointsCount = stream.ReadInt32();
            var invalidPointsCount = stream.ReadInt32();
            var points = stream.ReadArray(ReadPoint);

            return new NavigationValidationStatistics
            {
                ValidPointsCount = validPointsCount,
                InvalidPointsCount = invalidPointsCount,
                Points = points
            };
        }

        static NavigationPoint ReadPoint(DeserializationStream stream)
        {
            var timestamp = stream.ReadDateTime();
            var navigation = stream.ReadNavigation();
            var isNavigationValid = stream.ReadNullableBoolean();

            return new NavigationPoint(timestamp, navigation, isNavigationValid);
        }

        /// <summary>
        /// The interface entry point forwards to the typed reader, so both paths decode the same
        /// bytes in the same way.
        /// </summary>
        IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }
    }
}
