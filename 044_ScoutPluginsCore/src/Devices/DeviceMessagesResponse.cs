/*
 * Result of reading device messages: either success with a list, or failure with an error code and
 * optional text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Devices
{
    public class DeviceMessagesResponse
    {
        public readonly IReadOnlyList<DeviceMessage> DeviceMessages;
        public readonly bool IsSuccess;
        public readonly DeviceMessagesReadErrorCode? ErrorCode;
        public readonly string ErrorText;

        public DeviceMessagesResponse(IReadOnlyList<DeviceMessage> deviceMessages)
        {
            IsSuccess = true;
            // A null list becomes an empty one, so DeviceMessages is not null on success either.
            DeviceMessages = deviceMessages ?? new ReadOnlyList<DeviceMessage>();
        }

        public DeviceMessagesResponse(DeviceMessagesReadErrorCode errorCode, string errorText = null)
        {
            ErrorCode = errorCode;
            ErrorText = errorText;
            IsSuccess = false;
            // Failures carry an empty list rather than null, so callers can enumerate it without
            // checking IsSuccess first.
            DeviceMessages = new ReadOnlyList<DeviceMessage>();
        }
    }
}
