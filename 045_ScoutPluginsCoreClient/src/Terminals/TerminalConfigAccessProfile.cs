/*
 * Holds one terminal id and its config access type. The values are copied in from a
 * TerminalConfigAccessDto or given directly, and GetDto copies them back out into a new dto.
 */
namespace Scout.Plugins.Core.Client.Terminals
{
	using Scout.Plugins.Core.Terminals;

	public class TerminalConfigAccessProfile
	{
		public TerminalConfigAccessProfile(TerminalConfigAccessDto dto)
		{
			TerminalId = dto.TerminalId;
			ConfigAccessType = dto.ConfigAccessType;
		}

		public TerminalConfigAccessProfile(int terminalId, TerminalConfigAccessType configAccessType) {
			this.TerminalId = terminalId;
			this.ConfigAccessType = configAccessType;
		}

		public int TerminalId { get; set; }

		public TerminalConfigAccessType ConfigAccessType { get; set; }

		public TerminalConfigAccessDto GetDto()
		{
			return new TerminalConfigAccessDto {
				TerminalId = this.TerminalId,
				ConfigAccessType = this.ConfigAccessType
			};
		}
	}
}
