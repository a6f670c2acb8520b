using System;

namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// Помощник работы с идентификатором пакетов
    /// </summary>
    public static class DeviceMessageIdHelper
    {
        /// <summary>
        /// Получить время сообщение в UTC из его идентификаторов
        /// </summary>
        /// <param name="hourDelta">Смещение в часах с начала времен</param>
        /// <param name="messageTimeCrc">Смещение в миллисекундах с начала меняты</param>
        public static DateTime GetMessageTimeUtc(int hourDelta, int messageTimeCrc)
        {
            // The low 8 bits are dropped, leaving the millisecond part. For example, 4096 >> 8 =
            // 16 ms, so hourDelta 1 gives 0001-01-01 01:00:00.016. A negative value stays negative
            // after the arithmetic shift.
            var miliSeconds = messageTimeCrc >> 8;
            // The count starts from DateTime.MinValue. A result below it or above MaxValue throws
            // ArgumentOutOfRangeException.
            var dt = DateTime.MinValue;
            dt = dt.AddHours(hourDelta);
            dt = dt.AddMilliseconds(miliSeconds);
            return dt;
        }
    }
}
