/*
 * Per-terminal configurator access type, built through the two-argument constructor or through the
 * parameterless one plus the setters.
 */
namespace Scout.Plugins.Core.Terminals
{
    public class TerminalConfigAccessDto
    {
        public TerminalConfigAccessDto(int terminalId, TerminalConfigAccessType configAccessType)
        {
            TerminalId = terminalId;
            ConfigAccessType = configAccessType;
        }

        public TerminalConfigAccessDto()
        {
        }

        public int TerminalId { get; set; }
        public TerminalConfigAccessType ConfigAccessType { get; set; }

        /// <summary>
        /// Returns a new instance with both properties copied, so the copy can be changed
        /// independently.
        /// </summary>
        public TerminalConfigAccessDto Clone()
        {
            return new TerminalConfigAccessDto
            {
                TerminalId = TerminalId,
                ConfigAccessType = ConfigAccessType
            };
        }
    }
}
