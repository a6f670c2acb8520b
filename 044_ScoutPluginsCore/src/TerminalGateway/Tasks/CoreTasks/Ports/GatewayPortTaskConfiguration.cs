using System;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Ports
{
    /// <summary>
    /// Параметры задачи на работу с портами
    /// </summary>
    public class GatewayPortTaskConfiguration : IGatewayTaskConfiguration
    {
        /// <summary>
        /// Тип операции над каналами
        /// </summary>
        public GatewayPortOperation Operation { get; set; }
        /// <summary>
        /// Идентификатор порта
        /// </summary>
        public Guid? PortId { get; set; }

        /// <summary>
        /// порта задетая задачей
        /// </summary>
        public GatewayPort Port { get; set; }
    }
}
