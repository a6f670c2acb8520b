/*
 * Short terminal summary holding the terminal id, the device id and the scope ids.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Terminals
{
    public class TerminalPreviewDto
    {
        public int TerminalId { get; set; }
        public DeviceId DeviceId { get; set; }
        public int[] ScopesId { get; set; }
    }
}
