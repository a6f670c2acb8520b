/*
 * Reads a ScoutData configuration from a versioned nullable wrapper and uses the version byte to
 * pick one of three layouts, each adding one boolean to the layout before it.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutData.Serialization
{
    public class ScoutDataProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration>
    {
        public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadProtocolConfigurationWithVersion);
        }

        /// <summary>
        /// Versions are checked newest first, and each branch reads only as many booleans as that
        /// layout wrote.
        /// </summary>
        private static ScoutDataProtocolConfiguration ReadProtocolConfigurationWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 3)
                return ReadProtocolConfigurationV3(stream);
            if (version == 2)
                return ReadProtocolConfigurationV2(stream);
            if (version == 1)
                return ReadProtocolConfigurationV1(stream);

            // An unknown version returns null rather than throwing.
            return null;
        }

        private static ScoutDataProtocolConfiguration ReadProtocolConfigurationV1(DeserializationStream stream)
        {
            // Version 1 stores only the auto-creation flag; the other two flags become false.
            return new ScoutDataProtocolConfiguration(stream.ReadBoolean(), false, false);
        }

        private static ScoutDataProtocolConfiguration ReadProtocolConfigurationV2(DeserializationStream stream)
        {
            var useTerminalAutoCreation = stream.ReadBoolean();
            var acceptUnregisteredTerminals = stream.ReadBoolean();
            // Example: a version 2 body of true then false gives the flags (true, false, false).
            return new ScoutDataProtocolConfiguration(useTerminalAutoCreation, acceptUnregisteredTerminals, false);
        }

        private static ScoutDataProtocolConfiguration ReadProtocolConfigurationV3(DeserializationStream stream)
        {
            // Reads in the same order as the writer, which always writes version 3.
            var useTerminalAutoCreation = stream.ReadBoolean();
            var acceptUnregisteredTerminals = stream.ReadBoolean();
            var filterUnknownDataPacks = stream.ReadBoolean();
            return new ScoutDataProtocolConfiguration(useTerminalAutoCreation, acceptUnregisteredTerminals, filterUnknownDataPacks);
        }
    }
}
