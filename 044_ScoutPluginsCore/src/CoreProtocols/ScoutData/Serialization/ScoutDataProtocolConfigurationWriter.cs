/*
 * Writes a ScoutData configuration as version 3 followed by its three flags, which is the layout
 * ReadProtocolConfigurationV3 expects.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutData.Serialization
{
    public class ScoutDataProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration>
    {
        /// <summary>
        /// Must match a version the reader handles; adding a field means raising this value and
        /// adding a matching reader branch.
        /// </summary>
        private const byte WriterVersion = 3;

        public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
        {
            var config = data as ScoutDataProtocolConfiguration;
            // A null or foreign config is written as a null marker so the reader stays aligned.
            stream.WriteNullableClassWithVersion(config, WriterVersion, WriteProtocolConfiguration);
        }

        private static void WriteProtocolConfiguration(SerializationStream stream, ScoutDataProtocolConfiguration data)
        {
            // The order matters: auto-creation, then unregistered terminals, then unknown data
            // pack filtering.
            stream.Write(data.UseTerminalAutoCreation);
            stream.Write(data.AcceptUnregisteredTerminals);
            stream.Write(data.FilterUnknownDataPacks);
        }
    }
}
