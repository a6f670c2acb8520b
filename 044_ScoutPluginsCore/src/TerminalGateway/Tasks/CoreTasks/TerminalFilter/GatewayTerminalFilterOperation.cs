/*
 * Holds the single terminal filter operation, Update, valued 1; no member is 0.
 */
namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.TerminalFilter
{
    public enum GatewayTerminalFilterOperation : byte
    {
        Update = 1                
    }
}
