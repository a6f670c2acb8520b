/*
 * Renders the debug speed-violation package stored Base64-encoded in the linked digital sensor's
 * raw value. The inherited Deserialize decodes it through SpeedViolationDebugReader, and the
 * fields are joined into one line; speed and thresholds are scaled to km/h, and the coordinates
 * get a hemisphere label.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.SpeedViolation.Serialization;
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.SpeedViolation
{
    /// <summary>
    /// Сенсор нарушения скоростного режима для отладочных целей.
    /// </summary>
    public class SpeedViolationDebugSensor :
        DigitalBase64WrapperSensor<SpeedViolationDebugPackage, SpeedViolationDebugReader>
    {
        /// <inheritdoc />
        public override SensorType SensorType => SensorType.SpeedViolationDebug;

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
                    return "Unknown speed violation debug data format";
                }

                // Speed values are raw tenths, so a raw 655 shows as 65.5 km/h, with the decimal
                // separator of the current culture. Coordinates print as an absolute value, with
                // the hemisphere chosen by sign.
                return $"Идентификатор геозоны: {speedViolationData.GeofenceUid}, " +
                       $"Признак нарушения: {GetSpeedViolationDescription(speedViolationData.SpeedViolation)}, " +
                       $"Скорость: {speedViolationData.Speed * 0.1} км/ч, " +
                       $"Порог скорости 1: {speedViolationData.SpeedThreshold1 * 0.1} км/ч, " +
                       $"Порог скорости 2: {speedViolationData.SpeedThreshold2 * 0.1} км/ч, " +
                       $"Широта: {Math.Abs(speedViolationData.Latitude)} {(speedViolationData.Latitude > 0 ? "СШ" : "ЮШ")} " +
                       $"Долгота: {Math.Abs(speedViolationData.Longitude)} {(speedViolationData.Longitude > 0 ? "ВД" : "ЗД")} " +
                       $"Время обсчета геозоны: {speedViolationData.ProcessingTime} мс";
            }
            catch (Exception)
            {
                // Any exception, including a version mismatch, gives fixed text.
                return "Unknown speed violation debug data.";
            }
        }

        /// <summary>
        /// Получить описание сработки нарушения скоростного режима.
        /// </summary>
        /// <param name="speedViolation">Признак сработки нарушения скоростного режима.</param>
        /// <returns>Описание причины сработки нарушения скоростного режима.</returns>
        private static string GetSpeedViolationDescription(byte speedViolation)
        {
            // The flag 0 means no violation, 1 the first threshold exceeded and 2 the second. Any
            // other value is shown as its number.
            switch (speedViolation)
            {
                case 0:
                    return "Нет нарушения";
                case 1:
                    return "Превышен первый порог";
                case 2:
                    return "Превышен второй порог";
                default:
                    return $"Неизвестное значение {speedViolation}";
            }
        }
    }
}
