/*
 * Plain data holder for one gateway's runtime state: terminal counts, started flag, memory,
 * timing, and its ports and translations. Every property can be freely set.
 */
using System;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.Translations;

namespace Scout.Plugins.Core.TerminalGateway
{
    public class GatewayInfo
    {
        public uint TotalTerminals { get; set; }
        public uint ActiveTerminals { get; set; }
        public bool? IsStarted { get; set; }
        public ulong MemoryUsed { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public TimeSpan UpTime { get; set; }
        public GatewayPortInfo[] Ports { get; set; }
        public GatewayTranslationInfo[] Translations { get; set; }
        /// <summary>
        /// Has no matching member in GatewayInfoDto.
        /// </summary>
        public bool EnableAutoUpdateFirmware { get; set; }
    }
}
