namespace Scout.Plugins.Core.TerminalGateway.Ports
{
    /// <summary>
    /// Runtime view of a port: its settings plus state, as read and written by the port reader and
    /// writer.
    /// </summary>
    public class GatewayPortInfo 
    {
        /// <summary>
        /// Получает или устанавливает настройки порта
        /// </summary>
        public GatewayPortSettings Settings { get; set; }

        /// <summary>
        /// Получает или устанавливает состояние порта
        /// </summary>
        public GatewayPortState PortState { get; set; }

        /// <summary>
        /// Получает или устанавливает описание состояния порта
        /// </summary>
        public string PortStateDescription { get; set; }

        /// <summary>
        /// Получает или устанавливает флаг, определяющий, запущен ли порт
        /// </summary>
        public bool IsStarted { get; set; }
    }
}
