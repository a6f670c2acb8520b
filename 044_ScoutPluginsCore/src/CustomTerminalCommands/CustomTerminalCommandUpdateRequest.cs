/*
 * Immutable request to change an existing custom terminal command, identified by DomainId. It has
 * the same five fields as the DTO, and the writer and reader serialize them in that same order.
 */
namespace Scout.Plugins.Core.CustomTerminalCommands
{
    public sealed class CustomTerminalCommandUpdateRequest
    {
        public readonly int DomainId;
        public readonly string Name;
        public readonly string Command;
        public readonly string Description;
        public readonly int TerminalId;

        public CustomTerminalCommandUpdateRequest(int domainId, string name, string command, string description,
            int terminalId)
        {
            DomainId = domainId;
            Name = name;
            Command = command;
            Description = description;
            TerminalId = terminalId;
        }
    }
}
