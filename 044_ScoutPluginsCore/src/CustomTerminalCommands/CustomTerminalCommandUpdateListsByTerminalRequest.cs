/*
 * Request naming a source terminal id, an array of destination terminal ids and an
 * OverwriteCommands flag. The array reference is stored as passed, so later changes the caller
 * makes to it are visible here.
 */
namespace Scout.Plugins.Core.CustomTerminalCommands
{
    public sealed class CustomTerminalCommandUpdateListsByTerminalRequest
    {
        public readonly int TerminalSourceId;
        public readonly int[] TerminalsDestinationsIds;
        public readonly bool OverwriteCommands;

        public CustomTerminalCommandUpdateListsByTerminalRequest(int terminalSourceId,
            int[] terminalsDestinationsIds, bool overwriteCommands)
        {
            TerminalSourceId = terminalSourceId;
            TerminalsDestinationsIds = terminalsDestinationsIds;
            OverwriteCommands = overwriteCommands;
        }
    }
}
