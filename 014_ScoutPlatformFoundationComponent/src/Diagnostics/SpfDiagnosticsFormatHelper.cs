namespace Scout.Platform.Foundation.Components.Diagnostics
{
    using System;

    /// <summary>
    /// Парсинг данных для вывода на отладку
    /// </summary>
    public static class SpfDiagnosticsFormatHelper
    {
        /// <summary>
        /// Псевдонимы размерности количества байт
        /// </summary>
        private static readonly string[] ByteSizeSuffixes = { "байт", "Кб", "Мб", "Гб", "Тб", "Пб", "Эб", "Зб", "Йб" };

        /// <summary>
        /// Предпочтительные множители по умлочанию.
        /// </summary>
        private static readonly string[] ObjectCountSuffixes = { "", "тыс.", "млн.", "млрд.", "трлн.", "квдрлн." };

        /// <summary>
        /// Конвертировать количество байтов в строку в соответсвии с положеными приставками.
        /// </summary>
        /// <param name="bytesCount">Количество байтов</param>
        /// <returns>Конвертированное значение.</returns>
        public static string ByteCountToStringWithSuffix(double bytesCount,
            bool allowNegative = true, uint floatingPointDigits = 2)
        {
            // Negative values are signed once and recursion runs on the absolute value with
            // allowNegative false, so it goes at most one level deep.
            if ((Math.Sign(bytesCount) == -1) && allowNegative)
            {
                return "-" + ByteCountToStringWithSuffix(Math.Abs(bytesCount), false, floatingPointDigits);
            }

            // Values below 0.01 print as zero; this also catches zero before Math.Log returns
            // negative infinity.
            if (bytesCount < 0.01)
            {
                return "0 байт";
            }

            // Example: 1536 gives index 1 and remainder 1.5, printed as "1.50 Кб" (separator
            // depends on culture).
            var index = (int)Math.Log(bytesCount, 1024);
            // The division is done in double, so only the scaled value is converted to decimal.
            var remainder = (decimal)(bytesCount / Math.Pow(1024, index));

            if (index < ByteSizeSuffixes.Length)
            {
                var suffix = ByteSizeSuffixes[index];
                // Whole byte counts print without decimals; for example 512 shows as "512 байт".
                if (index == 0
                    && (remainder % 1) < (decimal) 0.0000001) // Остаток по байтам считать не имеет смысла
                {
                    floatingPointDigits = 0;
                }

                // The n format follows the current culture for digit grouping and the decimal
                // separator.
                return string.Format("{0:n" + floatingPointDigits + "} {1}", remainder, suffix);
            }

            return "∞ байт";
        }


        /// <summary>
        /// Конвертировать значение в строку в соответсвии с положеными приставками.
        /// </summary>
        /// <param name="count">Значение</param>
        /// <returns>Конвертированное значение.</returns>
        public static string CountToStringWithSuffix(double count,
            bool allowNegative = true, uint floatingPointDigits = 2)
        {
            if ((Math.Sign(count) == -1) && allowNegative)
            {
                return "-" + CountToStringWithSuffix(Math.Abs(count), false, floatingPointDigits);
            }

            if (count < 0.01)
            {
                return "0";
            }

            // Example: 2500000 gives index 2 and remainder 2.5, printed as "2.50 млн.".
            var index = (int)Math.Log(count, 1000);
            var remainder = (decimal)(count / Math.Pow(1000, index));

            if (index < ObjectCountSuffixes.Length)
            {
                var suffix = ObjectCountSuffixes[index];
                if (index == 0
                    && (remainder % 1) < (decimal)0.0000001) // Остаток по байтам считать не имеет смысла
                {
                    floatingPointDigits = 0;
                }

                // At index 0 the suffix is empty, so the result ends with a trailing space.
                return string.Format("{0:n" + floatingPointDigits + "} {1}", remainder, suffix);
            }

            return "∞";
        }

        /// <summary>
        /// Форматирование даты и времени: 00.00:00:00 или 00:00:00
        /// </summary>
        /// <returns>Конвертированное значение.</returns>
        public static string FormatTimeSpanDays(TimeSpan dataValue)
        {
            // Exactly one day is not more than one, so it prints as 24:00:00; a negative span also
            // takes the hours format.
            if (dataValue.TotalDays > 1)
            {
                // Example: 1 day 2 h 3 min 4 s prints as 01.02:03:04; the day count grows past two
                // digits when needed.
                return $"{(int) Math.Floor(dataValue.TotalDays):00}.{dataValue.Hours:00}:{dataValue.Minutes:00}:{dataValue.Seconds:00}";
            }
            return $"{(int) Math.Floor(dataValue.TotalHours):00}:{dataValue.Minutes:00}:{dataValue.Seconds:00}";
        }
    }
}
