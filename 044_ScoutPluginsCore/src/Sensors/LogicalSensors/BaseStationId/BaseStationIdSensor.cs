/*
 * Turns the raw string of the linked digital sensor into display text. The inherited Deserialize
 * decodes it from Base64 through BaseStationIdReader, and the three fields are formatted into one
 * line.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.LogicalSensors.BaseStationId;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using System;
using System.Linq;


namespace Scout.Plugins.Core.Sensors.LogicalSensors.BaseStationId
{
    /// <summary>
    /// Сенсор идентификатора базовой станции
    /// </summary>
    public class BaseStationIdSensor : DigitalBase64WrapperSensor<BaseStationIdPackage, BaseStationIdReader>
    {
        /// <inheritdoc />
        public override SensorType SensorType => SensorType.BaseStationId;

        /// <inheritdoc />
        public override string GetDisplayText(ScoutString? data)
        {
            // A missing value renders as an empty string, before any decoding.
            if (data == null)
            {
                return string.Empty;
            }

            try
            {
                var baseStationId = this.Deserialize(data);
                // Deserialize yields null when no serializer instance is available.
                if (baseStationId == null)
                {
                    return "Unknown base station identifier data format";
                }

                // Each network-identifier byte is printed as two lowercase hex digits, so bytes 1,
                // 2 and 171 give "0102ab".
                return $"Идентификатор ячейки БС: {baseStationId.CellIdentifier}, " +
                    $"Идентификатор локальной зоны БВ: {baseStationId.LocalAreaCode}, " +
                    $"Идентификатор сети оператора: {string.Concat(baseStationId.NetworkIdentifier.Select(x => x.ToString("x2")))}";
            }
            catch (Exception)
            {
                // Any failure, including a version mismatch, falls back to fixed text.
                return "Unknown base station identifier data.";
            }
        }
    }
}
