using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.TerminalGateway.Ports
{
    /// <summary>
    /// Pассширенная конфигурация порта
    /// </summary>
    public class GatewayPortSettings 
    {
        /// <summary>
        /// The terminals array is kept as given, not copied; null is allowed.
        /// </summary>
        public GatewayPortSettings(GatewayPort port, DeviceId[] assignedTerminals)
        {
            Port = port;
            AssignedTerminals = assignedTerminals;
        }

        /// <summary>
        /// Parameterless constructor used when properties are set afterwards.
        /// </summary>
        public GatewayPortSettings()
        {
        }

        /// <summary>
        /// Получает конфигурацию порта
        /// </summary>
        public GatewayPort Port { get; set; }

        /// <summary>
        /// Получает список терминалов, назначенных на шлюз
        /// </summary>
        public DeviceId[] AssignedTerminals { get; set; }
    }
}
