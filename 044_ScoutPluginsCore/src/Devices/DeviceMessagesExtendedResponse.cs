using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// Ответ на запрос телеметрии
    /// </summary>
    public class DeviceMessagesExtendedResponse
    {
        /// <summary>
        /// Результат выполнения запроса
        /// </summary>
        public readonly IReadOnlyList<DeviceMessageExtended> DeviceMessages;
        public readonly bool IsSuccess;

        /// <summary>
        /// Код ошибки, если результат не успешен
        /// </summary>
        public readonly DeviceMessagesReadErrorCode? ErrorCode;

        /// <summary>
        /// Описание ошибки, если есть
        /// </summary>
        public readonly string ErrorText;

        /// <summary>
        /// Успешный результат
        /// </summary>
        /// <param name="deviceMessages">Телеметрия</param>
        public DeviceMessagesExtendedResponse(IReadOnlyList<DeviceMessageExtended> deviceMessages)
        {
            IsSuccess = true;
            // A null success list becomes an empty list. The same applies on failure, so
            // DeviceMessages is never null.
            DeviceMessages = deviceMessages ?? new ReadOnlyList<DeviceMessageExtended>();
        }

        /// <summary>
        /// Не успешный результат
        /// </summary>
        /// <param name="errorCode">Код ошибки</param>
        /// <param name="errorText">Описание ошибки (опционально)</param>
        public DeviceMessagesExtendedResponse(DeviceMessagesReadErrorCode errorCode,
            string errorText = null)
        {
            // ErrorCode has a value only for failures.
            ErrorCode = errorCode;
            ErrorText = errorText;
            IsSuccess = false;
            DeviceMessages = new ReadOnlyList<DeviceMessageExtended>();
        }
    }
}
