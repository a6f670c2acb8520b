using System;

using Scout.Plugins.Core.CoreReports.Rmwf;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Rmwf
{
    /// <summary>
    /// Представляет настройки статистики для отчета "Режим работы, места стоянок"
    /// </summary>
    public sealed class RmwfStatisticsSettings : IStatisticsSettings, IEquatable<IStatisticsSettings>, IEquatable<RmwfStatisticsSettings>
    {
        /// <param name="needAnalyzeWeekdays">Необходим ли анализ данных за дни недели (Будни)</param>
        /// <param name="needAnalyzeWeekend">Необходим ли анализ данных за дни выходных (Праздники и выходные)</param>
        public RmwfStatisticsSettings(bool needAnalyzeWeekdays, bool needAnalyzeWeekend)
        {
            // Both day filters are fixed at construction and have private setters, so they cannot
            // change after the settings object is built.
            NeedAnalyzeWeekdays = needAnalyzeWeekdays;
            NeedAnalyzeWeekend = needAnalyzeWeekend;
        }

        /// <summary>
        /// Получает значение, необходим ли анализ данных за дни недели (Будни)
        /// </summary>
        public bool NeedAnalyzeWeekdays { get; private set; }

        /// <summary>
        /// Получает значение, необходим ли анализ данных за дни выходных (Праздники и выходные)
        /// </summary>
        public bool NeedAnalyzeWeekend { get; private set; }

        /// <summary>
        /// Определяет, данные с какого датчика будут показываться в отчете
        /// </summary>
        public SensorType SensorType { get; set; }

        /// <summary>
        /// Определяет тип функции, используя показания с датчика, по которым будет определяться движение
        /// </summary>
        public FunctionType FunctionTypeForMove { get; set; }

        /// <summary>
        /// Определяет тип функции, используя показания с датчика, по которым будут определяться остановки
        /// </summary>
        public FunctionType FunctionTypeForStop { get; set; }

        /// <summary>
        /// Определяет необходимость в отображении логического датчика 
        /// </summary>
        public bool NeedShowLogicSensor { get; set; }

        /// <summary>
        /// Заменять пустые значения последним не пустым значением вместо эксраполяции
        /// </summary>
        public bool NeedFillMissingValues { get; set; }

        #region Implementation of IEquatable

        /// <summary>
        /// Settings of any other concrete type are never equal, because the cast yields null and
        /// the typed overload returns false for null.
        /// </summary>
        public bool Equals(IStatisticsSettings other)
        {
            return Equals(other as RmwfStatisticsSettings);
        }
        
        /// <summary>
        /// Compares every setting field by value. A field added to the class must also be compared
        /// here, or two settings that differ in it will count as equal.
        /// </summary>
        public bool Equals(RmwfStatisticsSettings other)
        {
            // A null argument is never equal, including one produced by the failed cast in the
            // overload above.
            if (other == null)
                return false;
            // The same instance is equal to itself without comparing fields.
            if (ReferenceEquals(this, other))
                return true;
            if (!NeedAnalyzeWeekdays.Equals(other.NeedAnalyzeWeekdays))
                return false;
            if (!NeedAnalyzeWeekend.Equals(other.NeedAnalyzeWeekend))
                return false;
            if (!SensorType.Equals(other.SensorType))
                return false;
            if (!FunctionTypeForMove.Equals(other.FunctionTypeForMove))
                return false;
            if (!FunctionTypeForStop.Equals(other.FunctionTypeForStop))
                return false;
            if (!NeedShowLogicSensor.Equals(other.NeedShowLogicSensor))
                return false;
            if (!NeedFillMissingValues.Equals(other.NeedFillMissingValues))
                    return false;

            // All seven fields matched.
            return true;
        }

        #endregion
    }
}
