/*
 * Per-terminal firmware auto-update mode, set through the properties or the two-argument
 * constructor. The parameterless constructor leaves TerminalId at 0 and the mode at its default
 * value.
 */
namespace Scout.Plugins.Core.Terminals
{
    public class TerminalAutoUpdateFirmwareDto
    {
        public TerminalAutoUpdateFirmwareDto()
        {
        }

        public TerminalAutoUpdateFirmwareDto(int terminalId, OptionMode autoUpdateFirmwareMode)
        {
            TerminalId = terminalId;
            AutoUpdateFirmwareMode = autoUpdateFirmwareMode;
        }

        public int TerminalId { get; set; }

        public OptionMode AutoUpdateFirmwareMode { get; set; }

        /// <summary>
        /// Copies both properties into a new instance, so edits to the copy leave the original
        /// unchanged.
        /// </summary>
        public TerminalAutoUpdateFirmwareDto Clone()
        {
            var terminalAutoUpdateFirmwareDto = new TerminalAutoUpdateFirmwareDto
            {
                TerminalId = TerminalId,
                AutoUpdateFirmwareMode = AutoUpdateFirmwareMode
            };
            return terminalAutoUpdateFirmwareDto;
        }
    }
}
