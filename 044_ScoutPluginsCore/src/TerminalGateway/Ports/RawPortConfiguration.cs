using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.TerminalGateway.Ports
{
    /// <summary>
    /// Непроизводительная конфигурация КП. Используется при отсутствии обработчика.
    /// </summary>
    public class RawPortConfiguration : IDeviceDataProviderConfiguration 
    {
        /// <summary>
        /// Данные
        /// </summary>
        public byte[] Data { get; set; }
    }
}
