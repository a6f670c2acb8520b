/*
 * Holds an array of per-terminal firmware auto-update settings; it is null until assigned.
 */
namespace Scout.Plugins.Core.Terminals
{
    public class TerminalAutoUpdateFirmwareCollection
    {
        public TerminalAutoUpdateFirmwareDto[] TerminalAutoUpdateFirmwareDtos { get; set; }
    }
}
