using System;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Tracks
{
    public class Track
    {
        /// <summary>
        ///     ID юнита.
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        ///     Диапазон запрошенного трека.
        /// </summary>
        public DateTimeRange RequestPeriod { get; set; }

        /// <summary>
        ///     Указывает, что трек не содержит ни одной точки.
        /// </summary>
        public bool IsEmpty { get; set; }

        /// <summary>
        /// Periods and Points may be null or empty. Check IsEmpty instead of relying on them.
        /// </summary>
        public Scout.Plugins.Core.CoreStatistics.Stp.TrackPeriod[] Periods { get; set; }

        public TrackPoint[] Points { get; set; }

        /// <summary>
        /// Пробег в <b>километрах</b>.
        /// </summary>
        public double? MileageKm { get; set; }

        /// <summary>
        /// Длительность движения
        /// </summary>
        public TimeSpan MovementDuration { get; set; }

        /// <summary>
        /// Длительность парковки
        /// </summary>
        public TimeSpan ParkingDuration { get; set; }

        /// <summary>
        /// Длительность остановок (двигатель включен)
        /// </summary>
        public TimeSpan BreakDuration { get; set; }

        /// <summary>
        /// Длительность работы двигателя за выбранный период.
        /// </summary>
        public TimeSpan TotalDuration { get; set; }
    }
}
