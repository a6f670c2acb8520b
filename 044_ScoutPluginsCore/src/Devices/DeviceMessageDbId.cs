namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// Идентификатор телеметрии в базе
    /// В старой прошивке времени было только в часах. В новой - добавили миллисекунды
    /// </summary>
    public class DeviceMessageDbId
    {
        /// <summary>
        /// Смещение времени в часах
        /// </summary>
        public readonly int HourDelta;

        /// <summary>
        /// CRC времени сообщения
        /// </summary>
        public readonly int MessageTimeCrc;

        /// <summary>
        /// The pair locates a message. DeviceMessageIdHelper.GetMessageTimeUtc turns it back into a
        /// time.
        /// </summary>
        public DeviceMessageDbId(int hourDelta, int messageTimeCrc)
        {
            HourDelta = hourDelta;
            MessageTimeCrc = messageTimeCrc;
        }
    }
}
