using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// Модель для изменения видимости текущей телеметрии
    /// </summary>
    public class ChangeTelemetryVisibilityRequest
    {
        /// <summary>
        /// Идентификатор устройства
        /// </summary>
        public readonly DeviceId DeviceId;

        /// <summary>
        /// Список идентификаторов пакетов,для которых необхлдимо изменить видимость
        /// </summary>
        public readonly DeviceMessageDbId[] MessageIds;

        /// <summary>
        /// Значение видимости (True - отобразить)
        /// </summary>
        public readonly bool VisibilityValue;

        /// <summary>
        /// The arguments are stored as given. A null or empty id array is not rejected here.
        /// </summary>
        public ChangeTelemetryVisibilityRequest(DeviceId deviceId, DeviceMessageDbId[] messageIds, bool visibilityValue)
        {
            DeviceId = deviceId;
            MessageIds = messageIds;
            VisibilityValue = visibilityValue;
        }
    }
}
