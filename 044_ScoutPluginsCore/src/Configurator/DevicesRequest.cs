/*
 * Device ids, a change date and a session, shared by the configuration, state, task and SMS task
 * queries.
 */
using System;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Configurator
{
    public class DevicesRequest
    {
        public DeviceId[] DeviceIds { get; set; }

        public DateTime ChangeDate { get; set; }

        public string SessionId { get; set; }
    }
}
