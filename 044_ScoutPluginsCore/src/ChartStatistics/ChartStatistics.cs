using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.CoreStatistics.Navigation;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.Sensors;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.ChartStatistics
{
    /// <summary>
    /// Результат выполнения запроса статистики для графиков
    /// </summary>
    public sealed class ChartStatistics
    {
        /// <summary>
        /// Инициализирует новый экземпляр типа
        /// </summary>
        /// <param name="navigationPoints">Результат запроса статистики по навигационным точкам</param>
        /// <param name="trackPeriods">Результат запроса статистики по периодам движения и стоянки</param>
        /// <param name="sensorStatistics">Результат запроса статистики по сенсорам</param>
        public ChartStatistics(IReadOnlyCollection<NavigationPoint> navigationPoints, IReadOnlyCollection<ChartTrackPeriod> trackPeriods, IReadOnlyCollection<ChartSensorPoints> sensorStatistics)
        {
            // Null collections are replaced with empty ones, so readers never see null in these
            // three fields.
            NavigationPoints = navigationPoints ?? new ReadOnlyList<NavigationPoint>();
            TrackPeriods = trackPeriods ?? new ReadOnlyList<ChartTrackPeriod>();
            SensorStatistics = sensorStatistics ?? new ReadOnlyList<ChartSensorPoints>();
        }

        /// <summary>
        /// Результат запроса статистики по навигационным точкам
        /// </summary>
        public readonly IReadOnlyCollection<NavigationPoint> NavigationPoints;

        /// <summary>
        /// Результат запроса статистики по периодам движения и стоянки
        /// </summary>
        public readonly IReadOnlyCollection<ChartTrackPeriod> TrackPeriods;

        /// <summary>
        /// Результат запроса статистики по сенсорам
        /// </summary>
        public readonly IReadOnlyCollection<ChartSensorPoints> SensorStatistics;
    }

    /// <summary>
    /// Результат запроса статистики для сенсоров
    /// </summary>
    public sealed class ChartSensorPoints
    {
        /// <summary>
        /// Инициализирует новый экземпляр типа
        /// </summary>
        /// <param name="sensorDefinition">Определение сенсора</param>
        /// <param name="points">Точки</param>
        public ChartSensorPoints(SensorDefinition sensorDefinition, IReadOnlyCollection<ChartPoint> points)
        {
            SensorDefinition = sensorDefinition;
            // A null points collection becomes empty. SensorDefinition is stored as given.
            Points = points ?? new ReadOnlyList<ChartPoint>();
        }

        /// <summary>
        /// Определение сенсора
        /// </summary>
        public readonly SensorDefinition SensorDefinition;

        /// <summary>
        /// Точки
        /// </summary>
        public readonly IReadOnlyCollection<ChartPoint> Points;
    }

    /// <summary>
    /// Структура, описывающая результат запроса статистики
    /// </summary>
    /// <remarks>в текущей реализации используется значение только одного сенсора<seealso cref="ChartSensorPoints"/></remarks>
    public struct ChartPoint
    {
        /// <summary>
        /// Инициализирует новый экземпляр типа
        /// </summary>
        /// <param name="timestamp">время</param>
        /// <param name="value">значение</param>
        public ChartPoint(DateTime timestamp, double value)
        {
            Timestamp = timestamp;
            Value = value;
        }
        
        /// <summary>
        /// Момент времени
        /// </summary>
        public readonly DateTime Timestamp;

        /// <summary>
        /// Значение сенсора в данный момент
        /// </summary>
        public readonly double Value;
    }

    /// <summary>
    /// Период движения или стоянки
    /// </summary>
    public struct ChartTrackPeriod
    {
        /// <summary>
        /// Инициализирует новый экземпляр типа
        /// </summary>
        /// <param name="period">Часть периода запроса между соседними точками с критериями stp</param>
        /// <param name="periodType">Тип периода</param>
        public ChartTrackPeriod(DateTimeRange period, TrackPeriodType periodType)
        {
            // Period and type are stored without checks against the request period.
            Period = period;
            PeriodType = periodType;
        }
    
        /// <summary>
        /// Часть периода запроса между соседними точками с критериями stp
        /// </summary>
        public readonly DateTimeRange Period;

        /// <summary>
        /// Тип периода
        /// </summary>
        public readonly TrackPeriodType PeriodType;
    }
}
