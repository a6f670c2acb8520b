using System;
using System.Collections.Generic;

using Scout.Infrastructure;
using Scout.Infrastructure.Geo;

using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.Statistics;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreStatistics.Rmwf
{
    /// <summary>
    /// Представляет статистику отчета "Режим работы, места стоянок"
    /// </summary>
    public class RmwfStatistics : IStatistics
    {
        /// <summary>
        /// A new instance starts with an empty period list rather than null, so callers can
        /// enumerate Periods before any data is assigned.
        /// </summary>
        public RmwfStatistics()
        {
            // Only this constructor sets the empty list; a reader that assigns Periods later
            // replaces it with whatever the stream held, which may be null.
            Periods = new ReadOnlyList<RmwfStatisticsPeriod>();
        }

        /// <summary>
        /// Периоды движения/остановок
        /// </summary>
        public IReadOnlyList<RmwfStatisticsPeriod> Periods { get; set; }

        /// <summary>
        /// Длительность движения
        /// </summary>
        public TimeSpan MovementDuration { get; set; }

        /// <summary>
        /// Длительность стоянок
        /// </summary>
        public TimeSpan ParkingDuration { get; set; }

        /// <summary>
        /// Длительность остановок
        /// </summary>
        public TimeSpan BreakDuration { get; set; }

        /// <summary>
        /// Общая длительность
        /// </summary>
        public TimeSpan TotalDuration { get; set; }

        /// <summary>
        /// Общая время работы двигателя
        /// </summary>
        public TimeSpan? EngineOnDuration { get; set; }

        /// <summary>
        /// Время работы двигателя на холостом ходу
        /// </summary>
        public TimeSpan? EngineIdleDuration { get; set; }

        /// <summary>
        /// Время работы двигателя под нагрузкой
        /// </summary>
        public TimeSpan? EngineActiveWorkDuration { get; set; }

        /// <summary>
        /// Минимальная скорость в периоде
        /// </summary>
        public double? MinimumSpeedKmh { get; set; }

        /// <summary>
        /// Максимальная скорость в периоде
        /// </summary>
        public double? MaximumSpeedKmh { get; set; }

        /// <summary>
        /// Средняя скорость
        /// </summary>
        public double? AverageSpeedKmh { get; set; }

        /// <summary>
        /// Пробег во время движения в километрах
        /// </summary>
        public double? MovementMileageKm { get; set; }

        /// <summary>
        /// Пробег во время остановок в километрах
        /// </summary>
        public double? BreakMileageKm { get; set; }
        
        /// <summary>
        /// Общий пробег в километрах
        /// </summary>
        public double? TotalMileageKm { get; set; }

        /// <summary>
        /// Расчетный расход топлива за поездку в литрах
        /// </summary>
        public double? FuelConsumptionEstimateL { get; set; }

        /// <summary>
        /// Средний расход топлива в литрах на 100 километров
        /// </summary>
        public double? AverageFuelConsumptionLp100Km { get; set; }

        /// <summary>
        /// Средний расход топлива в литрах в час
        /// </summary>
        public double? AverageFuelConsumptionLph { get; set; }

        /// <summary>
        /// Количество сливов
        /// </summary>
        public int? DefuelingsCount { get; set; }

        /// <summary>
        /// Объем топлива, слитого из бака в литрах
        /// </summary>
        public double? DefuelingsVolume { get; set; }

        /// <summary>
        /// Объем топлива, слитого из бака и потраченного в литрах (Заправлено+Остаток в баке(начало) - Остаток в баке(конец))
        /// </summary>
        public double? DefuelingsAndSpentVolume { get; set; }

        /// <summary>
        /// Объем топлива в баке в конце периода в литрах
        /// </summary>
        public double? FinalVolume { get; set; }

        /// <summary>
        /// Количество заправок
        /// </summary>
        public int? FuelingsCount { get; set; }

        /// <summary>
        /// Объем заправленного в бак топлива в литрах
        /// </summary>
        public double? FuelingsVolume { get; set; }

        /// <summary>
        /// Объем потраченного топлива в литрах
        /// </summary>
        public double? FuelSpent { get; set; }

        /// <summary>
        /// Объем топлива в баке в начале периода в литрах
        /// </summary>
        public double? InitialVolume { get; set; }

        /// <summary>
        /// Максимальный объем топлива в баке в литрах
        /// </summary>
        public double? MaxVolume { get; set; }

        /// <summary>
        /// Минимальный объем топлива в баке в литрах
        /// </summary>
        public double? MinVolume { get; set; }

        #region Statistics for sensor

        /// <summary>
        /// Начальное значение парметра работы датчика
        /// </summary>
        public double? SensorStartValue { get; set; }

        /// <summary>
        /// Конечное значение парметра работы датчика
        /// </summary>
        public double? SensorEndValue { get; set; }
        
        /// <summary>
        /// Среднее значение парметра работы датчика
        /// </summary>
        public double? SensorAvgValue { get; set; }
        
        /// <summary>
        /// Медианное значение парметра работы датчика 
        /// </summary>
        public double? SensorMedianValue { get; set; }
        
        /// <summary>
        /// Минимальное значение парметра работы датчика 
        /// </summary>
        public double? SensorMinValue { get; set; }
        
        /// <summary>
        /// Максимальное значение парметра работы датчика
        /// </summary>
        public double? SensorMaxValue { get; set; }

        /// <summary>
        /// Показания с датчика
        /// </summary>
        public SensorValuePoint[] SensorValues { get; set; }

        #endregion
    }

    /// <summary>
    /// Представляет период статистики отчета "Режим работы, места стоянок"
    /// </summary>
    public class RmwfStatisticsPeriod
    {
        /// <summary>
        /// Parameterless constructor for object initializers in the reader; PeriodBeforeSeparation
        /// stays at its default unless set explicitly.
        /// </summary>
        public RmwfStatisticsPeriod() { }
        /// <summary>
        /// Creates a period of the given type; both Period and PeriodBeforeSeparation start as the
        /// same range.
        /// </summary>
        public RmwfStatisticsPeriod(RmwfPeriodType periodType, DateTimeRange period)
        {
            PeriodType = periodType;
            Period = period;
            // Copying Period here keeps PeriodBeforeSeparation meaningful for periods that are
            // never split; code that later narrows Period leaves this value as the unsplit range.
            PeriodBeforeSeparation = Period;
        }

        /// <summary>
        /// Тип периода
        /// </summary>
        public RmwfPeriodType PeriodType { get; set; }

        /// <summary>
        /// Время начала и окончания периода
        /// </summary>
        public DateTimeRange Period { get; set; }
        /// <summary>
        /// Range of the period before it was split. Version 1 data carries no such field, so
        /// periods read from it leave this at the type's default value.
        /// </summary>
        public DateTimeRange PeriodBeforeSeparation { get; set; }
        
        /// <summary>
        /// Пробег во время периода в километрах
        /// </summary>
        public double? MileageKm { get; set; }

        /// <summary>
        /// Средняя скорость в периоде в километрах в час
        /// </summary>
        public double? AverageSpeedKmh { get; set; }

        /// <summary>
        /// Минимальная скорость в периоде в километрах в час
        /// </summary>
        public double? MinimumSpeedKmh { get; set; }

        /// <summary>
        /// Максимальная скорость в периоде в километрах в час
        /// </summary>
        public double? MaximumSpeedKmh { get; set; }

        /// <summary>
        /// Адрес, по которому был зафиксирован период остановки
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Геозоны, в которых был зафиксирован период остановки
        /// </summary>
        public IReadOnlyList<string> Geofences { get; set; }

        /// <summary>
        /// Координаты, по которым был зафиксирован период остановки
        /// </summary>
        public Location? Location { get; set;}

        /// <summary>
        /// Время работы двигателя на холостом ходу
        /// </summary>
        public TimeSpan? EngineIdleDuration { get; set; }
        
        /// <summary>
        /// Время работы двигателя под нагрузкой
        /// </summary>
        public TimeSpan? EngineActiveWorkDuration { get; set; }

        /// <summary>
        /// Оставшееся количество топлива в баке в конце периода в литрах
        /// </summary>
        public double? FinalFuelLevelL { get; set; }

        /// <summary>
        /// Изначальное количество топлива в баке в начале периода в литрах
        /// </summary>
        public double? InitialFuelLevelL { get; set; }

        /// <summary>
        /// Количество заправленного или слитого топлива (если отрицательное) в литрах
        /// </summary>
        public double? FuelChangeL { get; set; }

        /// <summary>
        /// Значение измерения с датчика
        /// </summary>
        public double? SensorMeasurement { get;  set; }
    }
}
