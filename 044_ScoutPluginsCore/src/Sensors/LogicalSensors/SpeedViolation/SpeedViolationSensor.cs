/*
 * Renders the speed-violation package stored Base64-encoded in the linked digital sensor's raw
 * value. The inherited Deserialize decodes it through SpeedViolationReader; the two violation
 * flags are described through GetDescription, and the thresholds are scaled to km/h.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.SpeedViolation.Serialization;
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.SpeedViolation
{
    /// <summary>
    /// Сенсор нарушения скоростного режима.
    /// </summary>
    public class SpeedViolationSensor :
        DigitalBase64WrapperSensor<SpeedViolationPackage, SpeedViolationReader>
    {
        /// <inheritdoc />
        public override SensorType SensorType => SensorType.SpeedViolation;

        /// <inheritdoc />
        public override string GetDisplayText(ScoutString? data)
        {
            // A missing value renders as an empty string, without decoding.
            if (data == null)
            {
                return string.Empty;
            }

            try
            {
                var speedViolationData = this.Deserialize(data);
                // Deserialize yields null when no serializer instance is available.
                if (speedViolationData == null)
                {
                    return "Unknown speed violation data format";
                }

                // Both flags share one description table, and the thresholds are raw tenths, so a
                // raw 900 shows as 90 km/h.
                return $"Идентификатор геозоны: {speedViolationData.GeofenceUid}, " +
                       $"Признак нарушения первого порога: {GetDescription(speedViolationData.SpeedViolation1)}" +
                       $", Признак нарушения второго порога: " +
                       $"{GetDescription(speedViolationData.SpeedViolation2)}, " +
                       $"Порог скорости 1: {speedViolationData.SpeedThreshold1 * 0.1} км/ч, " +
                       $"Порог скорости 2: {speedViolationData.SpeedThreshold2 * 0.1} км/ч, " +
                       $"Время обсчета геозоны: {speedViolationData.ProcessingTime} мс";
            }
            catch (Exception)
            {
                // Any exception, including a version mismatch, gives fixed text.
                return "Unknown speed violation data.";
            }
        }

        /// <summary>
        /// Получить описание сработки нарушения скоростного режима.
        /// </summary>
        /// <param name="speedViolation">Признак сработки нарушения скоростного режима.</param>
        /// <returns>Описание причины сработки нарушения скоростного режима.</returns>
        private static string GetDescription(byte speedViolation)
        {
            // Here 1 means the violation was recorded and 2 means the minimum-duration timeout
            // expired. These meanings differ from the debug sensor's table, and unknown values are
            // shown as their number.
            switch (speedViolation)
            {
                case 0:
                    return "Нет нарушения";
                case 1:
                    return "Нарушение зафиксировано";
                case 2:
                    return "Истек тайм-аут минимальной длительности";
                default:
                    return $"Неизвестное значение {speedViolation}";
            }
        }
    }
}
