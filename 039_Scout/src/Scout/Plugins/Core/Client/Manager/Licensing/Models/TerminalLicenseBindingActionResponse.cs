/*
 * Immutable result of a terminal license binding action, echoing the binding Guid, license name
 * and device of the request, plus optional error text and code.
 */
using System;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    public class TerminalLicenseBindingActionResponse
    {
        public Guid BindingId { get; private set; }
        public string LicenseName { get; private set; }
        public DeviceId DeviceId { get; private set; }
        public string ErrorText { get; private set; }
        /// <summary>
        /// Nullable, so a response can be built with no error code at all.
        /// </summary>
        public BindingActionErrorCode? ErrorCode { get; private set; }

        /// <summary>
        /// Note the parameter order: deviceId comes before licenseName here, unlike the request
        /// constructor.
        /// </summary>
        public TerminalLicenseBindingActionResponse(Guid bindingId, DeviceId deviceId, string licenseName, string errorText, BindingActionErrorCode? errorCode)
        {
            BindingId = bindingId;
            LicenseName = licenseName;
            DeviceId = deviceId;
            ErrorText = errorText;
            ErrorCode = errorCode;
        }
    }
}
