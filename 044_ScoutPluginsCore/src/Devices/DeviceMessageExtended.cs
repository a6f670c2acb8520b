using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// Расширенная модель телеметрии устройства
    /// </summary>
    public class DeviceMessageExtended
    {
        /// <summary>
        /// Значение телеметрии
        /// </summary>
        public readonly DeviceMessage Message;

        /// <summary>
        /// Признак видимости
        /// </summary>
        public bool IsVisible;

        /// <summary>
        /// Смещение часов с начала времен
        /// </summary>
        public int HourDelta;

        /// <summary>
        /// CRC времени в миллисекундах
        /// </summary>
        public int MessageTimeCrc;

        /// <summary>
        /// Visibility and the id pair are mutable fields; only Message is fixed.
        /// </summary>
        public DeviceMessageExtended(DeviceMessage message, bool isVisible, int hourDelta, int messageTimeCrc)
        {
            Message = message;
            IsVisible = isVisible;
            HourDelta = hourDelta;
            MessageTimeCrc = messageTimeCrc;
        }
    }
}
