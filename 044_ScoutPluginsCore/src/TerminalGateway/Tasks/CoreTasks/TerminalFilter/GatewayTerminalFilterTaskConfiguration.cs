namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.TerminalFilter
{
    /// <summary>
    /// Параметры задачи для терминального фильтра
    /// </summary>
    public class GatewayTerminalFilterTaskConfiguration : IGatewayTaskConfiguration
    {
        /// <summary>
        /// Тип операции над фильтром
        /// </summary>
        public GatewayTerminalFilterOperation Operation { get; set; }
    }
}
