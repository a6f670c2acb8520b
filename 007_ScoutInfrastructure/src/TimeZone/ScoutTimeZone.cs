using System;
using NodaTime;

namespace Scout.Infrastructure.TimeZone
{
    /// <summary>
    /// Таймзона в терминах ТЗ - т.е. именовнная сущность, для которой п.Олсона однозначно определяет список правил синхронизации.
    /// </summary>
    public class ScoutTimeZone
    {
        private NodaTime.DateTimeZone _zone;

        private static ScoutTimeZone _defaultTimeZone;

        public string OlsonId
        {
            get { return _zone?.Id; }
        }

        /// <summary>
        /// The first result is cached for the whole process, so a later change of the system zone
        /// is not picked up. There is no lock, so concurrent first calls may each build an
        /// instance.
        /// </summary>
        public static ScoutTimeZone GetSystemDefault()
        {
            if (_defaultTimeZone != null)
            {
                return _defaultTimeZone;
            }

            var systemDefault = DateTimeZoneProvider.Instance.GetSystemDefault();
            _defaultTimeZone = new ScoutTimeZone { _zone = systemDefault };
            return _defaultTimeZone;
        }

        // не доступен, чтобы запретить инстанцирование без указания п.Олсена
        private ScoutTimeZone()
        {
        }

        /// <summary>
        /// Unlike GetTimeZone, an unknown id throws ArgumentException here instead of yielding
        /// null.
        /// </summary>
        public ScoutTimeZone(string olsonId)
        {
            _zone = DateTimeZoneProvider.Instance.GetZoneOrNull(olsonId);
            if (_zone == null)
            {
                throw new ArgumentException("olsonId");
            }
        }

        /// <summary>
        /// Попытка получить экземпляр ScoutTimeZone.
        /// </summary>
        /// <param name="olsonId">Олсен ID, по которому происходит поиск.</param>
        /// <returns>Найденный инстанс - если по указанному Id ничего не нашлось, то null!</returns>
        public static ScoutTimeZone GetTimeZone(string olsonId)
        {
            if (string.IsNullOrEmpty(olsonId))
            {
                return null;
            }

            var zone = DateTimeZoneProvider.Instance.GetZoneOrNull(olsonId);
            if (zone == null)
            {
                return null;
            }

            return new ScoutTimeZone { _zone = zone };
        }

        public TimeSpan GetUtcOffset(DateTime utcTime)
        {
            // Instant.FromDateTimeUtc requires DateTimeKind.Utc and throws ArgumentException
            // otherwise. The returned offset includes daylight saving at that instant.
            var instant = Instant.FromDateTimeUtc(utcTime);
            var zonedDateTime = instant.InZone(_zone);
            return zonedDateTime.Offset.ToTimeSpan();
        }

        /// <summary>
        /// Получение локального времени в Обсерваторию, по мировому времени (здесь Обсерватория).
        /// </summary>
        /// <param name="utcTime">Мировое время.</param>
        /// <returns>Локальное время в Обсерватории.</returns>
        public DateTime ConvertToLocal(DateTime utcTime)
        {
            // Forces the Utc kind so FromDateTimeUtc accepts any input. The ticks are taken as UTC
            // without shifting.
            utcTime = DateTime.SpecifyKind(utcTime, DateTimeKind.Utc);
            var instant = Instant.FromDateTimeUtc(utcTime);
            var zonedDateTime = instant.InZone(_zone);
            var result = zonedDateTime.ToDateTimeUnspecified();
            // Marked Local although it is this zone's wall time, which need not be the machine's.
            return DateTime.SpecifyKind(result, DateTimeKind.Local);
        }

        /// <summary>
        /// Получение времени в формате UTC, по локальному времени Обсерватории.
        /// </summary>
        /// <param name="localTime">Локальное время в Обсерватории.</param>
        /// <returns>Мировое время.</returns>
        public DateTime ConvertToUtc(DateTime localTime)
        {
            try
            {
                // The Kind of localTime is ignored. AtLeniently resolves ambiguous and skipped
                // local times to one instant instead of throwing.
                var zoned = _zone.AtLeniently(LocalDateTime.FromDateTime(localTime));
                return zoned.ToDateTimeUtc();
            }
            catch (SkippedTimeException)
            {
                // а в этот час вообще ничего нет, тогда нам долго не думая надо передвинуть на ближайшую границу _до_ какого-то подходящего времени
                return ConvertToUtc(localTime.AddHours(1));
            }
        }

        public override string ToString()
        {
            return OlsonId ?? "Unknown timezone";
        }
    }
}
