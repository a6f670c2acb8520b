/*
 * Maps a timestamp to a fuel-consumption season. The mapping goes through one shared instance,
 * created lazily by a thread-safe Lazy on first access of Instance; the private constructor keeps
 * every caller on that instance.
 */
using System;
using Scout.Plugins.Core.Fuel;

namespace Scout.Plugins.Core.Fuel
{
    /// <summary>
    /// Класс для работы с сезонами.
    /// </summary>
    public class FuelConsumptionSeasonManager
    {
        private static readonly Lazy<FuelConsumptionSeasonManager> InstanceFactory =
            new Lazy<FuelConsumptionSeasonManager>(() => new FuelConsumptionSeasonManager());
        /// <summary>
        /// Экземпляр класса.
        /// </summary>
        public static FuelConsumptionSeasonManager Instance
        {
            get { return InstanceFactory.Value; }
        }


        /// <summary>
        /// Конструктор.
        /// </summary>
        private FuelConsumptionSeasonManager() { }

        /// <summary>
        /// Получить сезон.
        /// </summary>
        public FuelConsumptionSeason GetSeason(DateTime timestamp)
        {
            // Only the month is checked, not the day or the time of day. Months 4 through 10 give
            // Summer, so 15 April (month 4) is Summer, while 31 March (3) and 1 November (11) fall
            // through to Winter.
            if (timestamp.Month < 11 && timestamp.Month > 3)
            {
                return FuelConsumptionSeason.Summer;
            }

            return FuelConsumptionSeason.Winter;
        }
    }
}
