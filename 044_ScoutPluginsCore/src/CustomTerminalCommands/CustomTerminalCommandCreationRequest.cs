/*
 * Immutable request to create a custom terminal command. It carries name, command text,
 * description and terminal id, and, unlike the DTO and update request, no domain id.
 */
namespace Scout.Plugins.Core.CustomTerminalCommands
{
    public sealed class CustomTerminalCommandCreationRequest
    {
        public readonly string Name;
        public readonly string Command;
        public readonly string Description;
        public readonly int TerminalId;

        public CustomTerminalCommandCreationRequest(string name, string command, string description, int terminalId)
        {
            Name = name;
            Command = command;
            Description = description;
            TerminalId = terminalId;
        }
    }
}
