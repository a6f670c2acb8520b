using System.Collections.Generic;

namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// On both paths, DeviceMessagesBySensor is never null.
    /// </summary>
    public class DeviceMessageSensorResponse
    {
        /// <summary>
        /// Результат выполнения запроса
        /// </summary>
        public readonly IReadOnlyDictionary<DeviceSensorIdentity, List<DeviceMessage>> DeviceMessagesBySensor;
        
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
        public DeviceMessageSensorResponse(IReadOnlyDictionary<DeviceSensorIdentity, List<DeviceMessage>> deviceMessages)
        {
            IsSuccess = true;
            // A null success result becomes an empty dictionary, so callers can enumerate it
            // without a check.
            DeviceMessagesBySensor = deviceMessages ?? new Dictionary<DeviceSensorIdentity, List<DeviceMessage>>();
        }

        /// <summary>
        /// Не успешный результат
        /// </summary>
        /// <param name="errorCode">Код ошибки</param>
        /// <param name="errorText">Описание ошибки (опционально)</param>
        public DeviceMessageSensorResponse(DeviceMessagesReadErrorCode errorCode,
            string errorText = null)
        {
            // ErrorCode is set only on this path. On success it stays null.
            ErrorCode = errorCode;
            ErrorText = errorText;
            IsSuccess = false;
            // Failure still carries an empty dictionary instead of null.
            DeviceMessagesBySensor = new Dictionary<DeviceSensorIdentity, List<DeviceMessage>>();
        }
    }
}
