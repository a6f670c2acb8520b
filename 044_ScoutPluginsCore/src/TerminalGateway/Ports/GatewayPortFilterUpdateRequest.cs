using System;

namespace Scout.Plugins.Core.TerminalGateway.Ports
{
    /// <summary>
    /// Запрос обновления фильтрации данных
    /// </summary>
    public class GatewayPortFilterUpdateRequest
    {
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
