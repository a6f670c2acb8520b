namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.TerminalFilter
{
    /// <summary>
    /// Параметры состояния задачи на работу с терминальным фильтром
    /// </summary>
    public class GatewayTerminalFilterTaskStateConfiguration : IGatewayTaskStateConfiguration
    {
    }
}
