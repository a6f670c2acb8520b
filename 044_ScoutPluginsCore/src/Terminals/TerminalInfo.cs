/*
 * Terminal lookup result read by TerminalConfigurationReader; UnitId is null when the stream's
 * optional unit id is absent.
 */
using Scout.Infrastructure.Devices;
using System;

namespace Scout.Plugins.Core.Terminals
{
    public class TerminalInfo
    {
        public int TerminalId { get; set; }
        public Nullable<int> UnitId { get; set; }
        public DeviceId DeviceId { get; set; }        
        public int CompanyId { get; set; }
    }
}
