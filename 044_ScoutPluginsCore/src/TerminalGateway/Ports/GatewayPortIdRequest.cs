using System;

namespace Scout.Plugins.Core.TerminalGateway.Ports
{
    /// <summary>
    /// Запрос одного порта
    /// </summary>
    public class GatewayPortIdRequest
    {
        /// <summary>
        /// Создает экземпляр класса
        /// </summary>
        public GatewayPortIdRequest()
        {
        }

        /// <summary>
        /// Создает экземпляр класса
        /// </summary>
        /// <param name="gatewayId">Идентификатор шлюза</param>
        /// <param name="portId">Идентификатор порта</param>
        public GatewayPortIdRequest(int gatewayId, Guid portId)
        {
            // Both identifiers are stored unchecked; an empty Guid is accepted.
            GatewayId = gatewayId;
            // A request addresses one port only within the given gateway.
            PortId = portId;
        }

        /// <summary>
        /// Получает или устанавливает идентификатор шлюза
        /// </summary>
        public int GatewayId { get; set; }

        /// <summary>
        /// Получает или устанавливает идентификатор порта
        /// </summary>
        public Guid PortId { get; set; }
    }
}
