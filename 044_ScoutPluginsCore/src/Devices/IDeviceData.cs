using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// Объект, описывающий текущее состояние устройства
    /// </summary>
    public interface IDeviceData
    {
        /// <summary>
        /// Идентификатор устройства 
        /// </summary>
        DeviceId DeviceId { get; }

        /// <summary>
        /// Дата и время на устройстве в формате UTC
        /// </summary>
        DateTime TimestampUtc { get; }

        /// <summary>
        /// Информация о текущем местоположении устройства
        /// </summary>
        Navigation? Navigation { get; }

        /// <summary>
        /// Информация от датчиков устройства
        /// </summary>
        IList<DeviceSensorData> Sensors { get; }
    }
}
