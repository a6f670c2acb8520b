/*
 * Pairs the number of terminals that have the selected versions with the total number of
 * terminals. The constructor checks both once, so that 0 ≤ selected ≤ all always holds. Percentage
 * is not stored; StatisticsCalculator.Percentage derives it from the two counts on every read.
 */
using System;

using Scout.Plugins.Core.Client.Manager.Statistics.Helpers;

namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    /// <summary>
    /// Класс предоставляет точные значения выбранных версий, которые есть у терминалов
    /// </summary>
    public class TerminalVersionStatistics
    {
        private readonly int _selectedVersionCount;

        private readonly int _allVersionsCount;

        public TerminalVersionStatistics(int selectedVersionCount, int allVersionsCount)
        {
            if (selectedVersionCount < 0)
            {
                throw new ArgumentOutOfRangeException("selectedVersionCount");
            }

            if (allVersionsCount < 0)
            {
                throw new ArgumentOutOfRangeException("allVersionsCount");
            }

            // This runs after the sign checks, so (5, 3) throws ArgumentException, while (-1, 3)
            // throws ArgumentOutOfRangeException naming the first parameter.
            if (selectedVersionCount > allVersionsCount)
            {
                throw new ArgumentException(string.Format("Param {0} must be <= than param {1}", "selectedVersionCount", "allVersionsCount"));
            }

            _selectedVersionCount = selectedVersionCount;

            _allVersionsCount = allVersionsCount;
        }

        /// <summary>
        /// Возвращает количество терминалов со всеми выбранными версиями
        /// </summary>
        public int SelectedVersionCount
        {
            get { return _selectedVersionCount; }
        }

        /// <summary>
        /// Возвращает количество всех терминалов
        /// </summary>
        public int AllVersionsCount
        {
            get { return _allVersionsCount; }
        }

        /// <summary>
        /// Возвращает процент выбранных версий
        /// </summary>
        public double Percentage 
        { 
            get 
            { 
                // The value is recomputed on each access, not cached. What it returns when
                // AllVersionsCount is 0 depends on StatisticsCalculator.
                return StatisticsCalculator.Percentage(SelectedVersionCount, AllVersionsCount); 
            } 
        }
    }
}
