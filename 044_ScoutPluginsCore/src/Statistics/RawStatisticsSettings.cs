using System;
using System.Linq;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Непроизводительные параметры статистики. Используется при отсутствии обработчика.
    /// </summary>
    public class RawStatisticsSettings : IStatisticsSettings 
    {
        /// <summary>
        /// Данные
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Сравнивает настройки статистики
        /// </summary>
        public bool Equals(IStatisticsSettings other)
        {
            // Settings of any other type never compare equal.
            var rawSettings = other as RawStatisticsSettings;
            if (rawSettings == null)
                return false;
            // Two null arrays are equal; null against non-null is not.
            if (Data == null || rawSettings.Data == null)
                return Data == rawSettings.Data;
            // Arrays are compared byte by byte, not by reference.
            return Data.SequenceEqual(rawSettings.Data);
        }
    }
}
