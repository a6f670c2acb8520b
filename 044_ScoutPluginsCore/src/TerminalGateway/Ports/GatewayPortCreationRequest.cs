namespace Scout.Plugins.Core.TerminalGateway.Ports
{
    /// <summary>
    /// Запрос создания нового порта
    /// </summary>
    public class GatewayPortCreationRequest
    {
        /// <summary>
        /// Создает экземпляр класса
        /// </summary>
        /// <param name="gatewayId">Идентификатор шлюза</param>
        /// <param name="settings">Настройки создаваемого порта</param>
        public GatewayPortCreationRequest(int gatewayId, GatewayPortSettings settings)
        {
            // The gateway identifier is not checked here; the caller must pass an existing
            // gateway.
            GatewayId = gatewayId;
            // Settings may be null; nothing here validates them.
            Settings = settings;
        }
        
        /// <summary>
        /// Создает экземпляр класса
        /// </summary>
        public GatewayPortCreationRequest()
        {
        }
        
        /// <summary>
        /// Получает или устанавливает идентификатор шлюза
        /// </summary>
        public int GatewayId { get; set; }

        /// <summary>
        /// Получает или устанавливает настройки создаваемого порта
        /// </summary>
        public GatewayPortSettings Settings { get; set; }
    }
}
