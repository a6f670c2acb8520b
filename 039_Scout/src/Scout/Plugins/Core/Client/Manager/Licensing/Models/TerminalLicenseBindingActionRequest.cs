/*
 * Immutable request describing one binding action (ActionType) for a named license on a terminal
 * identified by DeviceId, tagged with a binding Guid; all values are fixed by the constructor.
 */
using System;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    public class TerminalLicenseBindingActionRequest
    {
        public Guid BindingId { get; private set; }
        public string LicenseName { get; private set; }
        public DeviceId DeviceId { get; private set; }
        public BindingActionType ActionType { get; private set; }

        /// <summary>
        /// Parameters are assigned by name, so the differing assignment order below has no effect
        /// on the result.
        /// </summary>
        public TerminalLicenseBindingActionRequest(Guid bindingId, string licenseName, DeviceId deviceId, BindingActionType actionType)
        {
            BindingId = bindingId;
            DeviceId = deviceId;
            LicenseName = licenseName;
            ActionType = actionType;
        }
    }
}
