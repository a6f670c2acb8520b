/*
 * Writes navigation filtration statistics and their settings to a SerializationStream. Statistics
 * go out as a nullable block that holds an array of points; each point is a timestamp, a
 * navigation value and a nullable validity flag. Settings go out as a nullable block that holds
 * two nullable filter blocks. The IStatistics and IStatisticsSettings overloads convert with `as`,
 * so an object of another type reaches WriteNullableClass as null.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snf
{
    public class NavigationFiltrationStatisticsWriter : ICustomWriter<NavigationFiltrationStatistics>, ICustomWriter<NavigationFiltrationStatisticsSettings>, ICustomWriter<IStatistics>, ICustomWriter<IStatisticsSettings>
    {
        public void Write(SerializationStream stream, NavigationFiltrationStatistics data)
        {
            stream.WriteNullableClass(data, WriteStatistics);
        }

        private static void WriteStatistics(SerializationStream stream, NavigationFiltrationStatistics statistics)
        {
            // A null Points array is written as an empty array, so a reader cannot tell null from
            // empty.
            stream.WriteArray(statistics.Points ?? new NavigationPoint[0], WritePoint);
        }

        private static void WritePoint(SerializationStream stream, NavigationPoint point)
        {
            stream.Write(point.Timestamp);
            stream.Write(point.Navigation);
            stream.WriteNullableBoolean(point.IsNavigationValid);
        }

        /// <summary>
        /// `as` yields null for any other IStatistics type, and that null goes to the public
        /// overload.
        /// </summary>
        void ICustomWriter<IStatistics>.Write(SerializationStream stream, IStatistics data)
        {
            Write(stream, data as NavigationFiltrationStatistics);
        }

        private static void WriteSettings(SerializationStream stream, NavigationFiltrationStatisticsSettings settings)
        {
            // Field order is fixed: the validation filter block first, then the track periods
            // filter block. A reader must consume them in the same order.
            stream.WriteNullableClass(settings.NavigationValidationFilter, WriteNavigationValidationFilter);
            stream.WriteNullableClass(settings.TrackPeriodsFilter, WriteTrackPeriodsFilter);
        }

        private static void WriteNavigationValidationFilter(SerializationStream stream, NavigationValidationFilter validationFilter)
        {
            stream.Write(validationFilter.ExcludeValidPoints);
            stream.Write(validationFilter.ExcludeInvalidPoints);
            stream.Write(validationFilter.ExcludeNotValidatedPoints);
        }

        private static void WriteTrackPeriodsFilter(SerializationStream stream, TrackPeriodsFilter periodsFilter)
        {
            stream.Write(periodsFilter.ExcludeRecoilPoints);
            stream.Write(periodsFilter.ExcludeNotMovePoints);
            // A constant false follows the two flags, so this block always takes three booleans in
            // the stream.
            stream.Write(false);
        }

        public void Write(SerializationStream stream, NavigationFiltrationStatisticsSettings data)
        {
            stream.WriteNullableClass(data, WriteSettings);
        }

        /// <summary>
        /// As with statistics, a settings object of another type becomes null here.
        /// </summary>
        public void Write(SerializationStream stream, IStatisticsSettings data)
        {
            Write(stream, data as NavigationFiltrationStatisticsSettings);
        }
    }
}
