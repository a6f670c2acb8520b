using System;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Ports
{
    /// <summary>
    /// Параметры состояния задачи на работу с портами
    /// </summary>
    public class GatewayPortTaskStateConfiguration : IGatewayTaskStateConfiguration
    {
        /// <summary>
        /// Идентификатор порта
        /// </summary>
        public Guid PortId { get; set; }
    }
}
