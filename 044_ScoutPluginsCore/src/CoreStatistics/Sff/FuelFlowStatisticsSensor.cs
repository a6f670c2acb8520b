using System;

using Scout.Plugins.Core.CoreStatistics.Ss.Analog;

namespace Scout.Plugins.Core.CoreStatistics.Sff
{
    /// <summary>
    /// Статистика потока топлива для конкретного датчика.
    /// </summary>
    public class FuelFlowStatisticsSensor
    {
        #region Свойства

        /// <summary>
        /// Номер датчика.
        /// </summary>
        public int SensorNumber { get; set; }

        /// <summary>
        /// Заголовок датчика.
        /// </summary>
        public string SensorTitle { get; set; }

        /// <summary>
        /// Расход, л
        /// </summary>
        public double? MovementConsumptionL { get; set; }

        /// <summary>
        /// Расход, л/100км
        /// </summary>
        public double? MovementConsumptionLPer100Km { get; set; }

        /// <summary>
        /// Расход, л
        /// </summary>
        public double? EngineActiveWorkConsumptionL { get; set; }

        /// <summary>
        /// Расход, л/час
        /// </summary>
        public double? EngineActiveWorkConsumptionLPerHour { get; set; }

        /// <summary>
        /// Расход, л
        /// </summary>
        public double? EngineIdleConsumptionL { get; set; }

        /// <summary>
        /// Расход, л/час
        /// </summary>
        public double? EngineIdleConsumptionLPerHour { get; set; }

        /// <summary>
        /// Расход топлива в объеме, литры.
        /// </summary>
        public double? TotalConsumptionVolumeL { get; set; }

        /// <summary>
        /// Расход топлива в массе, килограмы.
        /// </summary>
        public double? TotalConsumptionWeightKg { get; set; }

        /// <summary>
        /// Точки потока топлива
        /// </summary>
        public AnalogSensorValuePoint[] Points { get; set; }

        #endregion

        /// <summary>
        /// Метод клонирования.
        /// </summary>
        /// <param name="clonePoints">Флаг, показывающий нужно ли клонировать точки датчиков.</param>
        public FuelFlowStatisticsSensor Clone(bool clonePoints)
        {
            // Only the listed statistics fields are copied; Points stays null unless clonePoints
            // is set and the source has points.
            var sensor = new FuelFlowStatisticsSensor();

            sensor.SensorNumber = SensorNumber;
            sensor.SensorTitle = SensorTitle;
            sensor.MovementConsumptionL = MovementConsumptionL;
            sensor.MovementConsumptionLPer100Km = MovementConsumptionLPer100Km;
            sensor.EngineActiveWorkConsumptionL = EngineActiveWorkConsumptionL;
            sensor.EngineActiveWorkConsumptionLPerHour = EngineActiveWorkConsumptionLPerHour;
            sensor.EngineIdleConsumptionL = EngineIdleConsumptionL;
            sensor.EngineIdleConsumptionLPerHour = EngineIdleConsumptionLPerHour;
            sensor.TotalConsumptionVolumeL = TotalConsumptionVolumeL;
            sensor.TotalConsumptionWeightKg = TotalConsumptionWeightKg;

            // With clonePoints false, or no source points, the clone has no Points array at all
            // rather than an empty one.
            if (clonePoints && Points != null)
            {
                // A fresh array of the same length, so resizing or replacing entries in one object
                // leaves the other unchanged.
                sensor.Points = new AnalogSensorValuePoint[Points.Length];
                // CopyTo copies element references, so the clone and the source share the same
                // AnalogSensorValuePoint instances.
                Points.CopyTo(sensor.Points, 0);
            }

            return sensor;
        }
    }
}
