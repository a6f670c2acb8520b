/*
 * Holds three ScoutData flags as readonly fields that only the constructor sets, so an instance
 * cannot change after creation. A reader must therefore supply all three values at once, using
 * false for any that an older layout lacks.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutData
{
    public class ScoutDataProtocolConfiguration : IDeviceDataProtocolConfiguration
    {
        public readonly bool UseTerminalAutoCreation;
        public readonly bool AcceptUnregisteredTerminals;
        public readonly bool FilterUnknownDataPacks;

        public ScoutDataProtocolConfiguration(bool useTerminalAutoCreation, bool acceptUnregisteredTerminals, bool filterUnknownDataPacks)
        {
            UseTerminalAutoCreation = useTerminalAutoCreation;
            AcceptUnregisteredTerminals = acceptUnregisteredTerminals;
            FilterUnknownDataPacks = filterUnknownDataPacks;
        }
    }
}
