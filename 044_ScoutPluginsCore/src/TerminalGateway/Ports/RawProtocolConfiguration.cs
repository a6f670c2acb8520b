using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.TerminalGateway.Ports
{
    /// <summary>
    /// Непроизводительная конфигурация протокола. Используется при отсутствии обработчика.
    /// </summary>
    public class RawProtocolConfiguration : IDeviceDataProtocolConfiguration 
    {
        /// <summary>
        /// Данные
        /// </summary>
        public byte[] Data { get; set; }
    }
}
