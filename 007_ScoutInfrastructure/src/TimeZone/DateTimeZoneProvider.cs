using NodaTime;
using NodaTime.TimeZones;

namespace Scout.Infrastructure.TimeZone
{
    /// <summary>
    /// Static holder. The private constructor blocks instances, and both members point at the TZDB
    /// data shipped with NodaTime.
    /// </summary>
    public class DateTimeZoneProvider
    {
        private DateTimeZoneProvider() { }

        /// <summary>
        /// Проактивный провайдер.
        /// </summary>
        public static IDateTimeZoneProvider Instance
        {
            get { return _provider; }
        }

        /// <summary>
        /// Инстанс источника актуальных базы часовых поясов.
        /// </summary>
        public static TzdbDateTimeZoneSource Source
        {
            get { return _source; }
        }

        static DateTimeZoneProvider()
        {
            // Both are set once in the static constructor, so every caller shares the same
            // provider and source.
            _provider = DateTimeZoneProviders.Tzdb;
            _source = TzdbDateTimeZoneSource.Default;
        }

        // проактивный провайдер использоуется для конвертации времени
        private static readonly TzdbDateTimeZoneSource _source;
        private static readonly IDateTimeZoneProvider _provider;
    }
}
