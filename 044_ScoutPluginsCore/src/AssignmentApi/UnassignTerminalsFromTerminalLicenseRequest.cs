/*
 * Names the terminals, by DeviceId, to remove from the terminal license identified by the Guid
 * binding.
 */
using Scout.Infrastructure.Devices;
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.AssignmentApi
{
    public class UnassignTerminalsFromTerminalLicenseRequest
    {
        #region Properties

        public IReadOnlyList<DeviceId> TerminalIds { get; set; }

        public Guid BindingId { get; set; }

        #endregion Properties
    }
}
