/*
 * Holds an array of per-terminal configurator access settings; it is null until assigned.
 */
namespace Scout.Plugins.Core.Terminals
{
    public class TerminalConfigAccessCollection
    {
        public TerminalConfigAccessDto[] TerminalConfigAccessDtos { get; set; }
    }
}
