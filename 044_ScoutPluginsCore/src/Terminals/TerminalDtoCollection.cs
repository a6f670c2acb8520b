/*
 * Holds an array of terminal descriptions; it is null until assigned.
 */
namespace Scout.Plugins.Core.Terminals
{
    public class TerminalDtoCollection
    {
        public TerminalDto[] Terminals { get; set; }
    }
}
