/*
 * Per-terminal outcome holding the ids that succeeded and the ids that failed. Result is true
 * exactly when the failure array is empty; for example, success [3] and failure [] gives true.
 */
namespace Scout.Plugins.Core.CustomTerminalCommands
{
    public sealed class CustomTerminalCommandUpdateListsByTerminalResponse
    {
        public readonly int[] SuccessTerminalsIds;
        public readonly int[] FailureTerminalsIds;

        public bool Result => FailureTerminalsIds.Length == 0;

        public CustomTerminalCommandUpdateListsByTerminalResponse(int[] successTerminalsIds,
            int[] failureTerminalsIds)
        {
            SuccessTerminalsIds = successTerminalsIds;
            FailureTerminalsIds = failureTerminalsIds;
        }
    }
}
