/*
 * Decides whether a device type GUID supports automatic firmware update by checking it against a
 * fixed list of seven device identifiers. SupportedDevices builds a fresh array on each read, and
 * IsSupportAutoUpdate scans it from the start with LINQ Contains.
 */
using Scout.Plugins.Core.CoreDevices;
using System;
using System.Linq;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    public static class TerminalAutoUpdateExtensions
    {
        public static Guid[] SupportedDevices
        {
            get
            {
                return new[]
                {
                    ScoutDevices.ScoutMt600,
                    ScoutDevices.ScoutMt700,
                    ScoutDevices.ScoutMt700_285,
                    ScoutDevices.ScoutAt100,
                    ScoutDevices.ScoutMt850Plus,
                    ScoutDevices.ScoutMt800
                    ,ScoutDevices.ScoutMt900
                };
            }
        }

        public static bool IsSupportAutoUpdate(this Guid deviceType)
        {
            return SupportedDevices.Contains(deviceType);
        }
    }
}
