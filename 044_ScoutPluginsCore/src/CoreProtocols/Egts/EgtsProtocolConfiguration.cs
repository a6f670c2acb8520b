using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Egts
{
    /// <summary>
    /// Defaults: three attempts, logging off; version 1 data keeps logging off because it lacks
    /// that field.
    /// </summary>
    public class EgtsProtocolConfiguration : IDeviceDataProtocolConfiguration
    {
        public EgtsProtocolConfiguration()
        {
            AttempsCount = 3;
            IsLogEnabled = false;
        }

        public byte AttempsCount { get; set; }
        public bool IsLogEnabled { get; set; }
        // Set by the port editor; the version 2 layout does not store it.
        public bool AcceptUnregisteredTerminals { get; set; }
    }
}
