/*
 * Immutable record of one custom terminal command. It pairs a domain id with name, command text,
 * description and terminal id, all fixed at construction.
 */
namespace Scout.Plugins.Core.CustomTerminalCommands
{
    public sealed class CustomTerminalCommandDto
    {
        public readonly int DomainId;
        public readonly string Name;
        public readonly string Command;
        public readonly string Description;
        public readonly int TerminalId;

        public CustomTerminalCommandDto(int domainId, string name, string command, string description, int terminalId)
        {
            DomainId = domainId;
            Name = name;
            Command = command;
            Description = description;
            TerminalId = terminalId;
        }
    }
}
