/*
 * Rebuilds filtration statistics and their settings from a deserialization stream. One object
 * serves requests for the concrete types and for the IStatistics and IStatisticsSettings
 * interfaces, and the explicit implementations forward to shared static readers. Every value is
 * read in a fixed order, so that order must match the order in which the data was written; a
 * change on either side misaligns every field that follows.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snf
{
    /// <summary>
    /// Представляет класс для десериализации статистики фильтрации проверки спутниковой навигации.
    /// </summary>
    public class NavigationFiltrationStatisticsReader :
        ICustomReader<NavigationFiltrationStatistics>,
        ICustomReader<NavigationFiltrationStatisticsSettings>,
        ICustomReader<IStatistics>,
        ICustomReader<IStatisticsSettings>
    {
        public NavigationFiltrationStatistics Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStatistics);
        }

        static NavigationFiltrationStatistics ReadStatistics(DeserializationStream stream)
        {
            var points = stream.ReadArray(ReadPoint);

            return new NavigationFiltrationStatistics
            {
                Points = points
            };
        }

        /// <summary>
        /// A point is read as timestamp, then navigation data, then the nullable validity flag,
        /// where null means validation was not run.
        /// </summary>
        static NavigationPoint ReadPoint(DeserializationStream stream)
        {
            var timestamp = stream.ReadDateTime();
            var navigation = stream.ReadNavigation();
            var isNavigationValid = stream.ReadNullableBoolean();

            return new NavigationPoint(timestamp, navigation, isNavigationValid);
        }

        IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }

        static NavigationFiltrationStatisticsSettings ReadSettings(DeserializationStream stream)
        {
            // Both filters are read as nullable objects, so either one can be absent from the
            // restored settings, and the validation filter always comes first.
            var navigationValidationFilter = stream.ReadNullableClass(ReadNavigationValidationFilter);
            var trackPeriodsFilter = stream.ReadNullableClass(ReadTrackPeriodsFilter);

            return new NavigationFiltrationStatisticsSettings
            {
                NavigationValidationFilter = navigationValidationFilter,
                TrackPeriodsFilter = trackPeriodsFilter
            };
        }

        static NavigationValidationFilter ReadNavigationValidationFilter(DeserializationStream stream)
        {
            var excludeValidPoints = stream.ReadBoolean();
            var excludeInvalidPoints = stream.ReadBoolean();
            var excludeNotValidatedPoints = stream.ReadBoolean();

            return new NavigationValidationFilter
            {
                ExcludeValidPoints = excludeValidPoints,
                ExcludeInvalidPoints = excludeInvalidPoints,
                ExcludeNotValidatedPoints = excludeNotValidatedPoints
            };
        }

        static TrackPeriodsFilter ReadTrackPeriodsFilter(DeserializationStream stream)
        {
            var excludeRecoilPoints = stream.ReadBoolean();
            var excludeNotMovePoints = stream.ReadBoolean();
            // A third flag is read and discarded: it still takes space in the stream, and dropping
            // this read would shift every field after it.
            stream.ReadBoolean();

            return new TrackPeriodsFilter
            {
                ExcludeRecoilPoints = excludeRecoilPoints,
                ExcludeNotMovePoints = excludeNotMovePoints
            };
        }

        /// <summary>
        /// Both settings entry points use the same ReadSettings path, so the concrete and the
        /// interface requests decode the same bytes into equal settings.
        /// </summary>
        NavigationFiltrationStatisticsSettings ICustomReader<NavigationFiltrationStatisticsSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettings);
        }

        IStatisticsSettings ICustomReader<IStatisticsSettings>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSettings);
        }
    }
}
